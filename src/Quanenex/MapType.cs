/*
 * Three map kinds: Forest, Desert and Snow.
 */
namespace Quanenex
{
    public enum MapType
    {
        Forest,
        Desert,
        Snow
    }
}
