/*
 * Runs the enemy side each frame once DoStart has built one card entry per enemy card and zeroed
 * the role counters. SpawnByShare buys at most one unit per frame: it takes the first card whose
 * role stays within its share of the stage's enemy population and whose cost fits the gold, then
 * pushes that card's ID onto BM.Spawn.EnemySpawnStack. CommandByPopulation then compares the
 * population counted so far with the stage's attack and defend thresholds and switches the enemy
 * order through BM.Commander.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// The enemy side: spends its gold on the first card whose role is under its share of the
    /// population, and commands its units by the size of its army.
    /// </summary>
    public class EnemyAI : BaseClass
    {
        /// <summary>
        /// Enemy budget; SpawnByShare takes each bought card's cost from it, and nothing in this
        /// class adds to it.
        /// </summary>
        public int gold;
        /// <summary>
        /// Population bought per role, summed by Population; addSpawned raises these and DoStart
        /// zeroes them.
        /// </summary>
        public int spawnedMiner;
        public int spawnedFighter;
        public int spawnedRanger;
        public int spawnedGiant;
        public int spawnedArmored;

        /// <summary>
        /// Kept in BM.Spawn.enemyCard order, which is also the buying priority in SpawnByShare.
        /// </summary>
        public List<EnemyCardSets> cardSets = new List<EnemyCardSets>();
        /// <summary>
        /// Keeps Update idle until DoStart has filled cardSets.
        /// </summary>
        bool isStarted;

        public void DoStart()
        {
            spawnedMiner = 0;
            spawnedFighter = 0;
            spawnedRanger = 0;
            spawnedGiant = 0;
            spawnedArmored = 0;

            // Cleared first so that calling DoStart again does not add each card a second time.
            cardSets.Clear();
            for (int i = 0; i < BM.Spawn.enemyCard.Count; i++)
            {
                EnemyCardSets card = new EnemyCardSets();
                card.CharacterID = BM.Spawn.enemyCard[i];
                card.Cooldown = GM.Resources.getCooldown(card.CharacterID);
                card.job = GM.Resources.getCharacterJob(card.CharacterID);
                cardSets.Add(card);
            }
            isStarted = true;
        }

        void Update()
        {
            if (!isStarted)
                return;
            SpawnByShare();
            CommandByPopulation();
        }

        int Population
        {
            get { return spawnedMiner + spawnedFighter + spawnedRanger + spawnedGiant + spawnedArmored; }
        }

        /// <summary>
        /// Share for a role, later multiplied by the maximum enemy population; PVP stages take it
        /// from pvpData. Pilot and any other role get 0, so such a card is bought only when its
        /// population requirement is not positive.
        /// </summary>
        float getShare(CharacterType job)
        {
            StageResourcesValue stage = GM.Stages.currentStage;
            bool pvp = stage.pvp;
            switch (job)
            {
                case CharacterType.Miner: return pvp ? GM.Stages.pvpData.EnemyMaxMiner : stage.EnemyMaxMiner;
                case CharacterType.Fighter: return pvp ? GM.Stages.pvpData.EnemyMaxFighter : stage.EnemyMaxFighter;
                case CharacterType.Ranger: return pvp ? GM.Stages.pvpData.EnemyMaxRanger : stage.EnemyMaxRanger;
                case CharacterType.Giant: return pvp ? GM.Stages.pvpData.EnemyMaxGiant : stage.EnemyMaxGiant;
                case CharacterType.Armored: return pvp ? GM.Stages.pvpData.EnemyMaxArmored : stage.EnemyMaxArmored;
            }
            return 0;
        }

        /// <summary>
        /// Roles without a counter, such as Pilot, count as 0.
        /// </summary>
        int getSpawned(CharacterType job)
        {
            switch (job)
            {
                case CharacterType.Miner: return spawnedMiner;
                case CharacterType.Fighter: return spawnedFighter;
                case CharacterType.Ranger: return spawnedRanger;
                case CharacterType.Giant: return spawnedGiant;
                case CharacterType.Armored: return spawnedArmored;
            }
            return 0;
        }

        /// <summary>
        /// A role without a counter adds nothing.
        /// </summary>
        void addSpawned(CharacterType job, int population)
        {
            if (job == CharacterType.Miner) spawnedMiner += population;
            if (job == CharacterType.Fighter) spawnedFighter += population;
            if (job == CharacterType.Ranger) spawnedRanger += population;
            if (job == CharacterType.Giant) spawnedGiant += population;
            if (job == CharacterType.Armored) spawnedArmored += population;
        }

        void SpawnByShare()
        {
            int maxPopulation = GM.Stages.currentStage.MaxPopulationEnemy;
            for (int i = 0; i < cardSets.Count; i++)
            {
                string id = cardSets[i].CharacterID;
                int population = GM.Resources.getCharacterPopulationReq(id);
                int cost = GM.Resources.GetCharacterGoldUsage(id);
                // Example: max population 20 and fighter share 0.25 give a cap of 5; with 4
                // fighters and a card needing 2, 6 exceeds 5, so the next card is tried.
                if (getSpawned(cardSets[i].job) + population <= getShare(cardSets[i].job) * maxPopulation && gold >= cost)
                {
                    gold -= cost;
                    addSpawned(cardSets[i].job, population);
                    BM.Spawn.EnemySpawnStack.Add(id);
                    // Returning after one purchase limits buying to a single unit per frame and
                    // lets earlier cards win.
                    return;
                }
            }
        }

        /// <summary>
        /// Between the two thresholds the current order stays. Example: max 20, attack 0.6 and
        /// defend 0.3 give order 1 at 12 or more and order 2 at 6 or less; 7 to 11 changes nothing.
        /// If the attack threshold is reached, the defend check is not made.
        /// </summary>
        void CommandByPopulation()
        {
            StageResourcesValue stage = GM.Stages.currentStage;
            if (Population >= stage.AttackPercentage * stage.MaxPopulationEnemy)
            {
                // Checking enemyState first means the order is skipped while it is already Attack.
                if (BM.Commander.enemyState != CommandStateCondition.Attack)
                    BM.Commander.setCommandEnemy(1);
            }
            else if (Population <= stage.DefendPercentage * stage.MaxPopulationEnemy)
            {
                if (BM.Commander.enemyState != CommandStateCondition.Defend)
                    BM.Commander.setCommandEnemy(2);
            }
        }
    }
}
