namespace Quanenex
{
    /// <summary>
    /// The player's gold in a battle.
    /// </summary>
    public class BattleInventory : BaseClass
    {
        public int gold;

        public void AddGold(int amount)
        {
            gold += amount;
        }

        public void DecreaseGold(int amount)
        {
            gold -= amount;
        }
    }
}
