using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// The stage being played and the result of the last battle. winBattle and Reward are kept in
    /// the save, because the reward is granted once the MENU scene is loaded again.
    /// </summary>
    public class StageManager : BaseClass
    {
        public StageResourcesValue currentStage;
        public PVPEnemyData pvpData = new PVPEnemyData();

        public bool winBattle
        {
            get { return GM.Data.SaveData.winBattle; }
            set { GM.Data.SaveData.winBattle = value; }
        }

        public rewardBattle Reward
        {
            get { return GM.Data.SaveData.stagePrize; }
            set { GM.Data.SaveData.stagePrize = value; }
        }

        public void setCurrentStage(StageResourcesValue stage)
        {
            currentStage = stage;
        }

        public void unlockStage()
        {
            if (!string.IsNullOrEmpty(currentStage.NextStageID))
                GM.Resources.addStage(currentStage.NextStageID);
        }

        public void unlockChapter()
        {
            if (!string.IsNullOrEmpty(currentStage.NextChapterID))
                GM.Resources.addChapter(currentStage.NextChapterID);
        }

        /// <summary>
        /// A win gives the stage's card, frames and battle points; a loss gives none. XP and
        /// trophies are drawn on a pvp stage, and a lost pvp battle takes trophies.
        /// </summary>
        public void GenerateReward(bool win)
        {
            rewardBattle reward = new rewardBattle();
            reward.CharacterID = "empty";
            if (win)
            {
                if (!string.IsNullOrEmpty(currentStage.RewardCardID))
                    reward.CharacterID = currentStage.RewardCardID;
                reward.Frame = Random.Range(currentStage.minFrame, currentStage.maxFrame + 1);
                reward.BattlePoint = Random.Range(currentStage.minBattlePoint, currentStage.maxBattlePoint + 1);
                reward.Xp = currentStage.XP;
            }
            if (currentStage.pvp)
            {
                reward.Xp = Random.Range(currentStage.minXP, currentStage.maxXP + 1);
                reward.Trophy = Random.Range(currentStage.minTrophy, currentStage.maxTrophy + 1);
                if (!win)
                    reward.Trophy = -reward.Trophy;
            }
            Reward = reward;
        }
    }
}
