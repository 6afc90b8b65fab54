/*
 * Two game modes: Campaign and PVP.
 */
namespace Quanenex
{
    public enum GameMode
    {
        Campaign,
        PVP
    }
}
