/*
 * An empty BaseClass subclass that adds no fields or behaviour.
 */
namespace Quanenex
{
    public class GPlayServiceController : BaseClass
    {
    }
}
