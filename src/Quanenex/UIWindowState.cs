/*
 * Two states of a UI window: standing still or moving.
 */
namespace Quanenex
{
    public enum UIWindowState
    {
        Standby,
        Moving
    }
}
