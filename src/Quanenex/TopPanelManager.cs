/*
 * Declares TopPanelManager, a subclass of BaseClass that adds no members.
 */
namespace Quanenex
{
    public class TopPanelManager : BaseClass
    {
    }
}
