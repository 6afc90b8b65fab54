/*
 * Names five UI windows, from the main menu to gameplay.
 */
namespace Quanenex
{
    public enum UIWindowPosition
    {
        MainMenu,
        Setting,
        Help,
        Credit,
        GamePlay
    }
}
