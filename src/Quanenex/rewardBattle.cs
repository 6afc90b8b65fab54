/*
 * Reward of one battle, filled by StageManager.GenerateReward; Trophy may be negative.
 */
namespace Quanenex
{
    [System.Serializable]
    public class rewardBattle
    {
        public string CharacterID;
        public int Frame;
        public int BattlePoint;
        public int Xp;
        public int Trophy;
    }
}
