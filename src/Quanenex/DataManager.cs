/*
 * Keeps the game's SaveData object in memory and stores it with BinaryFormatter in GameData.dat
 * under Application.persistentDataPath. Awake loads it once, and the SaveData getter also loads on
 * demand while the field is null. An existing file is deserialized; otherwise NewSaveData builds a
 * starter profile and writes it at once. SaveGameData overwrites the file with the in-memory
 * object when the application quits or loses focus. SaveDataCreatedCompletely is false only while
 * NewSaveData runs, and LoadSaveData returns null during that time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

namespace Quanenex
{
    public class DataManager : BaseClass
    {
        /// <summary>
        /// Backing field shared by the property, SetSaveData and SaveGameData; SaveGameData writes
        /// this field directly, so saving never triggers a load.
        /// </summary>
        [SerializeField] private SaveData m_SaveData;

        public bool SaveDataCreatedCompletely;
        public bool NewGame;
        private const string characterIndex = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
        public SaveData SaveData
        {
            get
            {
                if (m_SaveData == null)
                    m_SaveData = LoadSaveData();
                return m_SaveData;
            }

            set
            {
                m_SaveData = value;
            }
        }

        string SaveDataPath
        {
            get
            {
                return Application.persistentDataPath + "/GameData.dat";
            }
        }

        public bool SaveDataCreated
        {
            get
            {
                return File.Exists(SaveDataPath);
            }
        }
        /// <summary>
        /// Returns userid, a hyphen, then length symbols drawn independently from characterIndex.
        /// The int overload of Random.Range excludes its upper bound, so indices stay in 0..35. For
        /// userid "P1" and length 4 the result looks like "P1-K7QZ", and a length of zero or less
        /// gives just "P1-".
        /// </summary>
        public string generateUniqueID(string userid,int length)
        {
            string rString = userid + "-";
            for (int i = 0; i < length; i++)
            {
                rString += characterIndex[UnityEngine.Random.Range(0, characterIndex.Length)];
            }
            return rString;
        }
        private void Awake()
        {
            NewGame = false;
            // The flag must be true before LoadSaveData runs, because LoadSaveData returns null
            // while it is false; a bool field starts false, so without this line the first load
            // would yield no data.
            SaveDataCreatedCompletely = true;
            m_SaveData = LoadSaveData();
        }
        public void SetSaveData(SaveData _data)
        {
            m_SaveData = _data;
        }
        private void OnApplicationQuit()
        {
	        SaveGameData();
        }
        private void OnApplicationFocus(bool focus)
        {
    		if(focus){
		    }
		    if(!focus){
		        // Saves on every focus loss, so the file matches the in-memory state each time the
		        // application stops being the focused one.
		        SaveGameData();
		    }
        }

        SaveData LoadSaveData()
        {
            if (!SaveDataCreatedCompletely) //jika saat ini sedangmembuat data, return null
            {
                return null;
            }
            else if (SaveDataCreated) //jika data save sudah ada ,maka data akan di load
            {
                BinaryFormatter bf = new BinaryFormatter();
                using (FileStream file = File.Open(SaveDataPath, FileMode.Open))
                {
                    SaveData data = (SaveData)bf.Deserialize(file);
                    // A deserialized object whose chapterPrize came back null gets an empty list
                    // here, so code that adds chapter rewards can call Add without a null check.
                    if (data.chapterPrize == null)
                    {
                        data.chapterPrize = new List<ChapterReward>();
                    }
                    return data;
                }
            }
            else //jika data save tidak ada, maka akan membuat data BARU
            {
                return NewSaveData();
            }
        }

        SaveData NewSaveData()
        {
            // NewGame is set before anything else and nothing in this class resets it afterwards.
            // Clearing the flag makes any LoadSaveData call made during creation return null until
            // the file has been written.
            NewGame = true;
            SaveDataCreatedCompletely = false;
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(SaveDataPath);
            SaveData data = new SaveData
            {
                userID = string.Empty,
                uniqueID = string.Empty,
                Level = 1,
                Fountain = new fountainData(500, 50, 2.25f),
                BattlePoint = 80,
                BattlePointHistory = 80,
                Gems = 50,
                GemsHistory = 50,
                myCard = new List<SavedCard>(),

                SavedTutorial = "welcome",
                languageID = 1,
            };

            SavedCard myCard1 = new SavedCard("Gareng", 1,1);
            SavedCard myCard2 = new SavedCard("Semar", 1,0);

            data.pvpData = new PVPData();

            PVPCard pvpCard1 = new PVPCard("Gareng", 1);
            PVPCard pvpCard2 = new PVPCard("Semar", 1);
            data.pvpData.trophy = 0;
            data.pvpData.pvpCard.Add(pvpCard1);
            data.pvpData.pvpCard.Add(pvpCard2);


            data.myCard.Add(myCard1);
            data.myCard.Add(myCard2);
            data.stagePrize = new rewardBattle();
            data.chapterPrize = new List<ChapterReward>();
            data.winBattle = false;
            data.unlockedStage.Add("1-1");
            data.unlockedChapter.Add("Chapter 1");
            data.usedCard = new List<string>();
            data.bgmMute = false;
            data.sfxMute = false;
            data.FreeBPTutorial = true;
            data.LastFreeBPActive = System.DateTime.Now;

            data.FreeChestTutorial = true;
            data.LastFreeChestsActive = System.DateTime.Now;

            data.FreeGemsTutorial = true;
            data.LastFreeGemsActive = System.DateTime.Now;

            bf.Serialize(file, data);
            file.Close();
            SaveDataCreatedCompletely = true;
            return data;
        }

        public void SaveGameData()
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(SaveDataPath);

            bf.Serialize(file, m_SaveData);
            file.Close();
        }
    }
}
