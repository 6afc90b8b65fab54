/*
 * Two values, BP and Gems, the same pair of balances InventoryManager keeps.
 */
namespace Quanenex
{
    public enum JenisMataUang
    {
        BP,
        Gems
    }
}
