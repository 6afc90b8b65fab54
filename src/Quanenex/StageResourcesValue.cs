/*
 * ScriptableObject asset describing one stage: IDs linking it to the next stage and chapter, enemy
 * info, per-type population limits for both sides, attack and defend percentages, reward ranges,
 * PvP settings and the enemy's cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quanenex
{

    [Serializable]
    public class EnemyCardClass
    {
        public string CharacterID;

        public int level;
    }

    public class StageResourcesValue : ScriptableObject
    {
        [Header("Values")]
        public string StageID;

        public string ChapterID;

        public string NextStageID;

        public string NextChapterID;

        /// <summary>
        /// Marks the stage with no next stage to follow.
        /// </summary>
        public bool isLastStage;

        public GameMode Mode;

        public string EnemyName;

        public int EnemyLevel;

        public int EnemyPower;

        public MapType Background;

        [Header("Population Player")]
        public int PlayerMaxMiner;

        public int PlayerMaxFighter;

        public int PlayerMaxRanger;

        public int PlayerMaxGiant;

        public int PlayerMaxArmored;

        [Header("Population Enemy")]
        public int MaxPopulation;

        public int MaxPopulationEnemy;

        public float EnemyMaxMiner;

        public float EnemyMaxFighter;

        public float EnemyMaxRanger;

        public float EnemyMaxGiant;

        public float EnemyMaxArmored;

        [Header("Command Percentage")]
        public float AttackPercentage;

        public float DefendPercentage;

        [Header("Reward")]
        public string RewardCardID;

        public int minFrame;

        public int maxFrame;

        public int minBattlePoint;

        public int maxBattlePoint;

        public int XP;

        public int Gems;

        [Header("PVP Stats")]
        public bool pvp;

        public int enemyTrophy;

        public int minXP;

        public int maxXP;

        public int minTrophy;

        public int maxTrophy;

        [Header("EnemyCard")]
        public List<EnemyCardClass> Card = new List<EnemyCardClass>();
    }
}
