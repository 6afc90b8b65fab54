/*
 * Declares PlayerUI, a subclass of BaseClass that adds no members.
 */
namespace Quanenex
{
    public class PlayerUI : BaseClass
    {
    }
}
