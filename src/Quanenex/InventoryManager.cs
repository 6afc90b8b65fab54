using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// The player's battle points, gems and experience, kept in the save.
    /// </summary>
    public class InventoryManager : BaseClass
    {
        public long BattlePoint
        {
            get { return GM.Data.SaveData.BattlePoint; }
        }

        public long Gems
        {
            get { return GM.Data.SaveData.Gems; }
        }

        public void addBP(long value)
        {
            GM.Data.SaveData.BattlePoint += value;
        }

        public void decreaseBP(long value)
        {
            GM.Data.SaveData.BattlePoint -= value;
        }

        public void addGems(long value)
        {
            GM.Data.SaveData.Gems += value;
        }

        public void decreaseGems(long value)
        {
            GM.Data.SaveData.Gems -= value;
        }

        /// <summary>
        /// Levels up while the experience reaches the next level's requirement and a next level
        /// exists; each new level adds its bonus battle points and gems.
        /// </summary>
        public void addExp(float value)
        {
            SaveData data = GM.Data.SaveData;
            data.Exp += value;
            while (data.Level < GM.Resources.PlayerLevelResource.PlayerLevels.Count &&
                   data.Exp >= GM.Resources.GetPlayerNextExp((int)data.Level))
            {
                data.Exp -= GM.Resources.GetPlayerNextExp((int)data.Level);
                data.Level += 1;
                addBP(GM.Resources.GetPlayerBonusBattlePoint((int)data.Level));
                addGems(GM.Resources.GetPlayerBonusGem((int)data.Level));
            }
        }
    }
}
