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
        /// Grants each chapter reward stacked by a won chapter (the card with its frames, the battle
        /// points and the gems), adds them to the popup's prize, then empties the stack.
        /// </summary>
        public void addChapterPrize(chestPrize prize)
        {
            SaveData data = GM.Data.SaveData;
            foreach (ChapterReward reward in data.chapterPrize)
            {
                cardReward card = new cardReward();
                card.frame = reward.frameAmount;
                card.icon = GM.Resources.GetCharacterIcon(reward.CardID);
                card.isNew = !GM.Resources.isAlreadyHave(reward.CardID);
                prize.cards.Add(card);
                GM.Resources.AddCardToData(reward.CardID, reward.frameAmount);
                addBP(reward.battlePointAmount);
                addGems(reward.gemAmount);
                prize.bp = true;
                prize.bpAmount += reward.battlePointAmount;
                prize.gem = true;
                prize.gemAmount += reward.gemAmount;
            }
            data.chapterPrize.Clear();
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
