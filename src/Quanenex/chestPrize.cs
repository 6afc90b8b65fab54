/*
 * A chest's contents: a list of card rewards, plus flag-and-amount pairs for gem, bp, xp and
 * trophy.
 */
using System.Collections.Generic;

namespace Quanenex
{
    [System.Serializable]
    public class chestPrize
    {
        public List<cardReward> cards = new List<cardReward>();
        public bool gem;
        public int gemAmount;
        public bool bp;
        public int bpAmount;
        public bool xp;
        public int xpAmount;
        public bool trophy;
        public int trophyAmount;
    }
}
