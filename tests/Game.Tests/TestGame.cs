using System.IO;
using GameHost;
using Quanenex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// Drives the game through the host, as a player would: typed commands and frames.
    /// </summary>
    static class TestGame
    {
        public static GlobalManager GM => GlobalManager.Instance;
        public static SaveData Save => GlobalManager.Instance.Data.SaveData;

        /// <summary>A new game in a fresh persistentDataPath, run up to MENU.</summary>
        public static void NewGameInMenu()
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            StartInMenu();
        }

        /// <summary>Starts the game again on the same persistentDataPath.</summary>
        public static void StartInMenu()
        {
            Host.Setup();
            Host.RunUntilScene("MENU");
        }

        public static string Run(params string[] lines)
        {
            StringWriter output = new StringWriter();
            foreach (string line in lines)
                Host.Command(line, output);
            return output.ToString();
        }

        public static string Text(string name) => Host.Find(name).GetComponent<Text>().text;

        public static bool Active(string name) => Host.Find(name).activeInHierarchy;

        public static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>A nickname, Gareng (the miner) and Semar in the deck, stage 1-1 chosen, the fight
        /// button pressed and the loading screen tapped away in MAIN.</summary>
        public static void NewBattle()
        {
            NewGameInMenu();
            Run("type InputNickname.NicknameInput Budi", "click InputNickname.OkButton",
                "click InventoryUI.slots[0].deckButton", "click InventoryUI.slots[1].deckButton",
                "click MapUI.chapterButtons[0].button", "click MapUI.stageButtons[0]",
                "click FightUI.FightButton");
            Host.RunUntilScene("MAIN");
            Run("tap");
        }
    }
}
