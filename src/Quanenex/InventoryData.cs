/*
 * Defines the serializable classes that make up the save file. SaveData holds the owned and used
 * cards, fountain stats, stage and chapter progress, level and experience, and currencies with
 * their running histories. It also holds the mute settings, pending battle and chapter rewards,
 * free-reward flags with their last activation times, saved tutorial state, language and PvP data.
 * CloudSaveManager converts it to and from JSON with JsonUtility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quanenex {
    [Serializable]
    public class SavedCard {
        public string characterID;
        public int level;
        public int fragment;
        public int frameBuyTimes;

        /// <summary>
        /// Neither constructor sets frameBuyTimes, so it starts at 0. The two-argument form below
        /// also leaves level at 0.
        /// </summary>
        public SavedCard (string charid, int level, int fragment) {
            this.characterID = charid;
            this.level = level;
            this.fragment = fragment;
        }

        public SavedCard (string charid, int fragment) {
            this.characterID = charid;
            this.fragment = fragment;
        }

    }

    [Serializable]
    public class fountainData {
        public float Health;
        public float Damage;
        public float CoinPerSecond;

        public fountainData (float health, float damage, float cps) {
            Health = health;
            Damage = damage;
            CoinPerSecond = cps;
        }
    }

    [Serializable]
    public class ChapterReward {
        public string CardID;
        public int frameAmount;
        public int gemAmount;
        public int battlePointAmount;
    }

    [Serializable]
    public class PVPData {
        /// <summary>
        /// Initialized so that a newly constructed PvP record has an empty card list.
        /// </summary>
        public List<PVPCard> pvpCard = new List<PVPCard> ();
        public long trophy;
        public long level;
    }

    [Serializable]
    public class PVPCard {
        public string CharacterID;
        public int level;

        public PVPCard (string _id, int _lvl) {
            CharacterID = _id;
            level = _lvl;
        }
    }
    /// <summary>
    /// Main Save Data Container Class
    /// </summary>
    [Serializable]
    public class SaveData {

        public string userID;
        public string uniqueID;

        public List<SavedCard> myCard = new List<SavedCard> ();
        public List<string> usedCard = new List<string> ();
        public fountainData Fountain;
        public List<string> unlockedStage = new List<string> ();
        public List<string> unlockedChapter = new List<string> ();

        public long Level;
        public float Exp;

        public long Gems;
        public long GemsHistory;

        public long BattlePoint;
        public long BattlePointHistory;

        public bool bgmMute;
        public bool sfxMute;

        public bool winBattle;
        public rewardBattle stagePrize;

        /// <summary>
        /// Unlike the other lists, this one has no initializer, so it is null on a freshly
        /// constructed save.
        /// </summary>
        public List<ChapterReward> chapterPrize;

        public bool FreeGemsTutorial;
        public DateTime LastFreeGemsActive;

        public bool FreeBPTutorial;
        public DateTime LastFreeBPActive;

        public bool FreeChestTutorial;
        public DateTime LastFreeChestsActive;

        public string SavedTutorial;

        /// <summary>
        /// A fresh save starts with language 1.
        /// </summary>
        public int languageID = 1;

        public PVPData pvpData = new PVPData ();

    }
}
