/*
 * Connects configured assets with the player's save. Character stats come from CharacterPrefab,
 * costs and bonuses come from the level tables, and card, stage, chapter and reward state is read
 * and changed on GM.Data.SaveData. Prefab lookups scan CharacterPrefab, match on
 * CharacterBehavior.GetStats().ID and fall back to a fixed default when nothing matches. Inventory
 * lookups use the first myCard entry with the given characterID. Most table lookups keep the last
 * row whose position does not exceed the requested level, so requests past the table end clamp to
 * its last row.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace Quanenex
{
    public class ResourceManager : BaseClass
    {
        public ChapterResources Chapters;
        public CharacterUpgradeList CharacterUpgradeResource;
        public BeliFrameResourceList CharacterFrameResource;
        public PlayerResourceList PlayerLevelResource;

        /// <summary>
        /// Every entry must carry a CharacterBehavior, since each lookup calls GetComponent on it
        /// and then GetStats without a null check.
        /// </summary>
        [SerializeField]
        public List<GameObject> CharacterPrefab = new List<GameObject>();

        public List<GameObject> PVPEnemyPrefab = new List<GameObject>();

        /// <summary>
        /// Returns the first prefab whose stats ID equals id, or null when none matches;
        /// GetCharacterPVP does the same over PVPEnemyPrefab.
        /// </summary>
        public GameObject GetCharacter(string id)
        {
            return CharacterPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
        }

        public GameObject GetCharacterPVP(string id)
        {
            return PVPEnemyPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
        }

        /// <summary>
        /// Appends id to MinerIndex only when a prefab with that ID exists and its type is Miner.
        /// The list is not checked for an existing copy, so repeated calls add duplicates.
        /// </summary>
        public void GetMinerName(string id, List<string> MinerIndex)
        {
            CharacterType type = CharacterType.Pilot;
            var thedata = CharacterPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
            if (thedata != null)
            {
                type = thedata.GetComponent<CharacterBehavior>().GetStats().Type;
                if (type == CharacterType.Miner)
                {
                    MinerIndex.Add(id);
                }
            }
        }

        /// <summary>
        /// Never returns null: an unknown ID yields a fresh CharacterStatsValue made with
        /// ScriptableObject.CreateInstance, holding its default values.
        /// </summary>
        public CharacterStatsValue GetCharacterStats(string id)
        {
            CharacterStatsValue retVal = null;
            var thedata = CharacterPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
            if (thedata != null)
            {
                retVal = thedata.GetComponent<CharacterBehavior>().GetStats();
            }
            else
            {
                retVal = ScriptableObject.CreateInstance<CharacterStatsValue>();
            }
            return retVal;
        }
        public Sprite GetCharacterIcon(string id)
        {
            var thedata = CharacterPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
            Sprite s = null;
            if (thedata != null)
            {
                s = thedata.GetComponent<CharacterBehavior>().GetStats().Icon;
            }
            return s;
        }

        /// <summary>
        /// True when any myCard entry has this characterID; an empty card list gives false.
        /// </summary>
        public bool isAlreadyHave(string id)
        {
            bool isAlreayHave = false;
            for (int i = 0; i < GM.Data.SaveData.myCard.Count; i++)
            {
                if (GM.Data.SaveData.myCard[i].characterID == id)
                {
                    isAlreayHave = true;
                    break;
                }
            }

            return isAlreayHave;
        }

        /// <summary>
        /// Same rule as GetMinerName, but it collects Fighter types.
        /// </summary>
        public void GetFighterName(string id, List<string> FighterIndex)
        {
            CharacterType type = CharacterType.Pilot;
            var thedata = CharacterPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
            if (thedata != null)
            {
                type = thedata.GetComponent<CharacterBehavior>().GetStats().Type;
                if (type == CharacterType.Fighter)
                {
                    FighterIndex.Add(id);
                }
            }


        }

        /// <summary>
        /// Unknown IDs give defaults chosen per method: 0 coins here, 0 cooldown, Miner for the job
        /// and a population requirement of 1.
        /// </summary>
        public int GetCharacterGoldUsage(string id)
        {
            int retVal = 0;
            var thedata = CharacterPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
            if (thedata != null)
            {
                retVal = thedata.GetComponent<CharacterBehavior>().GetStats().CoinUsage;
            }
            return retVal;
        }
        public float getCooldown(string id)
        {
            float cd = 0.0f;
            var thedata = CharacterPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
            if (thedata != null)
            {
                cd = thedata.GetComponent<CharacterBehavior>().GetStats().Cooldowns;
            }
            return cd;
        }
        public CharacterType getCharacterJob(string id)
        {
            CharacterType type = CharacterType.Miner;
            var thedata = CharacterPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
            if (thedata != null)
            {
                type = thedata.GetComponent<CharacterBehavior>().GetStats().Type;
            }
            return type;
        }

        public int getCharacterPopulationReq(string id)
        {
            int populationReq = 1;
            var thedata = CharacterPrefab.Find(c => c.GetComponent<CharacterBehavior>().GetStats().ID == id);
            if (thedata != null)
            {
                populationReq = thedata.GetComponent<CharacterBehavior>().GetStats().Population;
            }
            return populationReq;
        }

        //MY INVENTORY FRAME
        public int getCharacterInventoryLevel(string id)
        {
            // Returns level 1 for cards not in myCard, the same level a newly added card gets in
            // AddCardToData.
            int level = 1;
            for(int i=0;i<GM.Data.SaveData.myCard.Count;i++)
            {
                if (GM.Data.SaveData.myCard[i].characterID == id)
                {
                    level = GM.Data.SaveData.myCard[i].level;
                    break;
                }
            }

            return level;
        }

        /// <summary>
        /// Adds one fragment to the matching card and raises frameBuyTimes by one only while it is
        /// below 10, which caps the counter there. At 9 a call gives 10; later calls still add
        /// fragments but leave the count at 10.
        /// </summary>
        public void addCharacterInventoryFrameBuyTimes(string id)
        {
            
            for (int i = 0; i < GM.Data.SaveData.myCard.Count; i++)
            {
                if(GM.Data.SaveData.myCard[i].characterID == id)
                {
                    GM.Data.SaveData.myCard[i].fragment += 1;
                    if (GM.Data.SaveData.myCard[i].frameBuyTimes < 10)
                    {
                        GM.Data.SaveData.myCard[i].frameBuyTimes += 1;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Subtracts amount from the first matching card's fragment with no lower bound, so taking
        /// 5 from 3 leaves -2. An unknown ID changes nothing.
        /// </summary>
        public void decreaseCharacterInventoryFrame(string id,int amount)
        {

            for (int i = 0; i < GM.Data.SaveData.myCard.Count; i++)
            {
                if (GM.Data.SaveData.myCard[i].characterID == id)
                {
                    GM.Data.SaveData.myCard[i].fragment -= amount;
                    break;
                }
            }

        }

        /// <summary>
        /// An unknown card reports 1, and getFrameCost turns that value into the first PembelianKe
        /// row's cost.
        /// </summary>
        public int getCharacterInventoryFrameBuyTimes(string id)
        {
            int buytimes = 1;
            for (int i = 0; i < GM.Data.SaveData.myCard.Count; i++)
            {
                if (GM.Data.SaveData.myCard[i].characterID == id)
                {
                    buytimes = GM.Data.SaveData.myCard[i].frameBuyTimes;
                    break;
                }
            }

            return buytimes;
        }
        public int getCharacterFrameInventory(string id)
        {
            int frame = 1;
            for (int i = 0; i < GM.Data.SaveData.myCard.Count; i++)
            {
                if (GM.Data.SaveData.myCard[i].characterID == id)
                {
                    frame = GM.Data.SaveData.myCard[i].fragment;
                    break;
                }
            }

            return frame;
        }

        /// <summary>
        /// When no chapter matches, UI.MapUI.openedStages keeps whatever list it held before.
        /// </summary>
        public void getChapterStages(string _chapterID)
        {
            var thedata = Chapters.Chapters.Find(c => c.chapterID == _chapterID);
            if (thedata != null)
            {
                UI.MapUI.openedStages = thedata.Stages;
            }
        }
        /// <summary>
        /// Searches by chapterID and returns null when none matches; addChapterRewardStack must not
        /// receive that null.
        /// </summary>
        public ChapterData getChapter(string chapterID)
        {
            ChapterData c = null;
            for (int i = 0; i < Chapters.Chapters.Count; i++)
            {
                if (Chapters.Chapters[i].chapterID == chapterID)
                {
                    c = Chapters.Chapters[i];
                    break;
                }
            }
            return c;

        }

        /// <summary>
        /// Adds stageID only if no equal string is present, so each stage appears once however
        /// often it is unlocked. addChapter follows the same rule for chapters.
        /// </summary>
        public void addStage(string stageID)
        {
            for (int i = 0; i < GM.Data.SaveData.unlockedStage.Count; i++)
            {
                if (GM.Data.SaveData.unlockedStage[i].Equals(stageID))
                {
                    return;
                }
            }
            GM.Data.SaveData.unlockedStage.Add(stageID);
        }
        /// <summary>
        /// True when chapterID is absent from unlockedChapter, including when that list is empty;
        /// it does not add the chapter.
        /// </summary>
        public bool checkIsChapterNew(string chapterID)
        {
            bool condition = true;
            for (int i = 0; i < GM.Data.SaveData.unlockedChapter.Count; i++)
            {
                if (GM.Data.SaveData.unlockedChapter[i].Equals(chapterID))
                {
                    condition = false;
                    break;
                }
            }

            return condition;
        }

        /// <summary>
        /// The chapter must exist, since c is used without a null check. Each amount comes from the
        /// int overload of Random.Range, which excludes the upper bound: minBP 10 and maxBP 20 give
        /// 10 to 19, and equal bounds give that bound. Every call appends a new entry, so rewards
        /// from repeated calls stack in chapterPrize.
        /// </summary>
        public void addChapterRewardStack(string _ChapterID)
        {
            ChapterData c = GM.Resources.getChapter(_ChapterID);
            string _RewardCardID = c.chapterRewardID;
            int _RewardCardFrame = UnityEngine.Random.Range(c.minFrame, c.maxFrame);
            int _BattlePointAmount = UnityEngine.Random.Range(c.minBP, c.maxBP);
            int _GemAmount = UnityEngine.Random.Range(c.minGem, c.maxGem);
                ChapterReward chapterReward = new ChapterReward();
                chapterReward.CardID = _RewardCardID;
                chapterReward.frameAmount = _RewardCardFrame;
                chapterReward.battlePointAmount = _BattlePointAmount;
                chapterReward.gemAmount = _GemAmount;
                GM.Data.SaveData.chapterPrize.Add(chapterReward);
        }

        public void addChapter(string chapterID)
        {
            for (int i = 0; i < GM.Data.SaveData.unlockedChapter.Count; i++)
            {
                if (GM.Data.SaveData.unlockedChapter[i].Equals(chapterID))
                {
                    return;
                }
            }

            GM.Data.SaveData.unlockedChapter.Add(chapterID);
        }

        /// <summary>
        /// Collects the stats of every player-side prefab with the given rank, then draws
        /// totalCharacter of them without replacement by removing each pick from the pool, so no
        /// character is returned twice. With 5 candidates and totalCharacter 3, the result holds 3
        /// distinct entries in random order. totalCharacter must not exceed the candidate count: an
        /// empty pool makes Random.Range(0, 0) return 0, and thedata[0] then fails.
        /// </summary>
        public List<CharacterStatsValue> GetCharacterByRank(CharacterRank rank, int totalCharacter)
        {
            var thedata = new List<CharacterStatsValue>();
            for (int i = 0; i < CharacterPrefab.Count; i++)
            {
                if (CharacterPrefab[i].GetComponent<CharacterBehavior>().GetStats().Rank == rank)
                {
                    if(CharacterPrefab[i].GetComponent<CharacterBehavior>().GetStats().Side == CharacterSide.Player)
                    thedata.Add(CharacterPrefab[i].GetComponent<CharacterBehavior>().GetStats());
                }
            }

            //Random Character 

            int randomNumber = 0;
            List<CharacterStatsValue> randomCharacter = new List<CharacterStatsValue>();

            for (int i = 0; i < totalCharacter; i++)
            {
                randomNumber = UnityEngine.Random.Range(0, thedata.Count);
                randomCharacter.Add(thedata[randomNumber]);
                thedata.Remove(thedata[randomNumber]);
            }

            return randomCharacter;

        }

        /// <summary>
        /// A card not yet owned is added with level 1 and the frame value passed to its
        /// constructor. An owned card only gains frame fragments and keeps its level. newCard is
        /// built in both cases but stored only in the first.
        /// </summary>
        public void AddCardToData(string charID, int frame)
        {
            SavedCard newCard = new SavedCard(charID, frame);
            int alreadyHaveCard = -1;
            for (int i = 0; i < GM.Data.SaveData.myCard.Count; i++)
            {
                if (GM.Data.SaveData.myCard[i].characterID == charID)
                {
                    alreadyHaveCard = i;
                    break;
                }
            }
            if (alreadyHaveCard == -1)
            {
                newCard.level = 1;
                GM.Data.SaveData.myCard.Add(newCard);
            }
            else
            {
                GM.Data.SaveData.myCard[alreadyHaveCard].fragment += frame;
            }
        }

        /// <summary>
        /// Adds one level to the first matching card with no upper cap; an unknown ID is ignored.
        /// </summary>
        public void IncreaseCharacterInventoryLevel(string _characterID)
        {
            for (int i = 0; i < GM.Data.SaveData.myCard.Count; i++)
            {
                if(GM.Data.SaveData.myCard[i].characterID == _characterID)
                {
                    GM.Data.SaveData.myCard[i].level += 1;
                    break;
                }
            }
        }

        /// <summary>
        /// Same test as isAlreadyHave.
        /// </summary>
        public bool isCardExist(string _characterID)
        {
            bool isExist = false;
            for (int i = 0; i < GM.Data.SaveData.myCard.Count; i++)
            {
                if(GM.Data.SaveData.myCard[i].characterID == _characterID)
                {
                    isExist = true;
                    break;
                }
            }

            return isExist;
        }

        /// <summary>
        /// Inside the first table entry for rank, the inner loop overwrites frameCost for every j
        /// with j + 1 &lt;= level, which leaves Level[level - 1]. With 5 rows, level 3 yields
        /// Level[2], level 9 clamps to Level[4], and level 0 or a missing rank yields 0.
        /// getUpgradeBpCost reads BattlePoinCost the same way.
        /// </summary>
        public int getNextUpgradeFrame(CharacterRank rank, int level)
        {
            int frameCost = 0;
            for (int i = 0; i < CharacterUpgradeResource.CharacterUpgradeResources.Count; i++)
            {
                if(CharacterUpgradeResource.CharacterUpgradeResources[i].Rank == rank)
                {
                    for (int j = 0; j < CharacterUpgradeResource.CharacterUpgradeResources[i].Level.Count; j++)
                    {
                        if( j + 1 <= level)
                        {
                            frameCost = CharacterUpgradeResource.CharacterUpgradeResources[i].Level[j].FrameCost;
                        }
                    }
                    break;
                }
            }
            return frameCost;
        }

        public int getUpgradeBpCost(CharacterRank rank, int level)
        {
            int BpCost = 0;
            for (int i = 0; i < CharacterUpgradeResource.CharacterUpgradeResources.Count; i++)
            {
                if (CharacterUpgradeResource.CharacterUpgradeResources[i].Rank == rank)
                {
                    for (int j = 0; j < CharacterUpgradeResource.CharacterUpgradeResources[i].Level.Count; j++)
                    {
                        if (j + 1 <= level)
                        {
                            BpCost = CharacterUpgradeResource.CharacterUpgradeResources[i].Level[j].BattlePoinCost;
                        }
                    }
                    break;
                }
            }
            return BpCost;
        }

        /// <summary>
        /// Uses the same clamping over PembelianKe with buyTimes: 4 rows and buyTimes 6 give
        /// PembelianKe[3]. mataUang is written through the ref only when the rank is found;
        /// otherwise it keeps the caller's value and the cost is 1.
        /// </summary>
        public int getFrameCost(CharacterRank rank,int buyTimes,ref JenisMataUang mataUang)
        {
            int frameCost = 1;
            for (int i = 0; i < CharacterFrameResource.CharacterUpgradeResources.Count; i++)
            {
                if (CharacterFrameResource.CharacterUpgradeResources[i].Rank == rank)
                {
                    mataUang = CharacterFrameResource.CharacterUpgradeResources[i].MataUang;
                    for (int j = 0; j < CharacterFrameResource.CharacterUpgradeResources[i].PembelianKe.Count; j++)
                    {
                        if (j+1 <= buyTimes)
                        {
                            frameCost = CharacterFrameResource.CharacterUpgradeResources[i].PembelianKe[j].Cost;
                        }
                    }
                    break;
                }
            }
            return frameCost;
        }
        /// <summary>
        /// Keeps the bonus of row level - 1, clamped to the last row: 10 rows and level 12 give
        /// PlayerLevels[9]. Level 0 or an empty table returns the default 1. The health,
        /// gold-per-second and reward bonus getters below follow the same pattern.
        /// </summary>
        public int GetPlayerDamage(int level)
        {
            int damage = 1; 
            for (int i = 0; i < PlayerLevelResource.PlayerLevels.Count; i++)
            {
                if (i + 1 <= level)
                {
                    damage = PlayerLevelResource.PlayerLevels[i].UpgradeBonus.Damage;
                }
            }
         
            return damage;
        }

        public int GetPlayerHealth(int level)
        {
            int health = 1;
            for (int i = 0; i < PlayerLevelResource.PlayerLevels.Count; i++)
            {
                if (i + 1 <= level)
                {
                    health = PlayerLevelResource.PlayerLevels[i].UpgradeBonus.Health;
                }
            }

            return health;
        }

        public float GetPlayerGoldPerSecond(int level)
        {
            float goldPerSecond = 1;
            for (int i = 0; i < PlayerLevelResource.PlayerLevels.Count; i++)
            {
                if (i + 1 <= level)
                {
                    goldPerSecond = PlayerLevelResource.PlayerLevels[i].UpgradeBonus.GoldPerSecondBonus;
                }
            }

            return goldPerSecond;
        }

        /// <summary>
        /// Reads one row ahead, giving the EXP needed for the next level: level 3 reads
        /// PlayerLevels[3]. The i + 1 &lt; Count check keeps the index in range, so at or past the
        /// last level (10 rows, level 10) it returns the last row's EXP. Level 0 returns 1.
        /// </summary>
        public int GetPlayerNextExp(int level)
        {
            int exp = 1;
            for (int i = 0; i < PlayerLevelResource.PlayerLevels.Count; i++)
            {
                if (i + 1 <= level && i + 1 < PlayerLevelResource.PlayerLevels.Count)
                {
                    exp = PlayerLevelResource.PlayerLevels[i + 1].EXPRequired.EXP;
                }
            }

            return exp;
        }

        public int GetPlayerBonusBattlePoint(int level)
        {
            int bonusbattlepoint = 1;
            for (int i = 0; i < PlayerLevelResource.PlayerLevels.Count; i++)
            {
                if (i + 1 <= level)
                {
                    bonusbattlepoint = PlayerLevelResource.PlayerLevels[i].RewardBonus.BattlePointBonus;
                }
            }

            return bonusbattlepoint;
        }

        public int GetPlayerBonusGem(int level)
        {
            int bonusgem = 1;
            for (int i = 0; i < PlayerLevelResource.PlayerLevels.Count; i++)
            {
                if (i + 1 <= level)
                {
                    bonusgem = PlayerLevelResource.PlayerLevels[i].RewardBonus.Gems;
                }
            }

            return bonusgem;
        }
    }
}
