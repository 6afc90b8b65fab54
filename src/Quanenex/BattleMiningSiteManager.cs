/*
 * Looks up a mining site by index in the player's list or the enemy's list, then either plays its
 * particle effect or writes the mined amount on its gold label.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quanenex
{
    public class BattleMiningSiteManager : BaseClass
    {
        public List<MiningSite> teamMiningPos = new List<MiningSite>();
        public List<MiningSite> enemyMiningPos = new List<MiningSite>();

        public void showMiningParticle(int id, bool isHero)
        {
            MiningSite site = isHero ? teamMiningPos[id] : enemyMiningPos[id];
            site.particle.Play(true);
        }

        /// <summary>
        /// The label reads a plus sign and the amount, so an amount of 25 shows "+25".
        /// </summary>
        public void showGoldMiner(int id, bool isHero, int amount)
        {
            MiningSite site = isHero ? teamMiningPos[id] : enemyMiningPos[id];
            site.goldLabel.text = "+" + amount;
        }
    }
}
