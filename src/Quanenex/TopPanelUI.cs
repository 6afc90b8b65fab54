/*
 * Declares TopPanelUI, a subclass of BaseClass that adds no members.
 */
namespace Quanenex
{
    public class TopPanelUI : BaseClass
    {
    }
}
