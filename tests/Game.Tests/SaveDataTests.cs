/*
 * Checks that a DataManager started in an empty persistent data folder treats the game as new and
 * writes GameData.dat there. A second DataManager, started after EngineLoop.Reset, must read back
 * the changed gem count and the starting card and stage. The assembly attribute turns off parallel
 * runs for all test classes, which share engine state such as the persistent data path.
 */
using System.IO;
using Quanenex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class SaveDataTests
    {
        [Fact]
        public void NewGameSaveIsReadBackOnTheNextLoad()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            Application.persistentDataPath = folder;
            EngineLoop.Reset();
            DataManager first = new GameObject("Data").AddComponent<DataManager>();
            Assert.True(first.NewGame);
            Assert.True(File.Exists(Path.Combine(folder, "GameData.dat")));
            first.SaveData.Gems = 77;
            first.SaveGameData();

            EngineLoop.Reset();
            DataManager second = new GameObject("Data").AddComponent<DataManager>();
            Assert.False(second.NewGame);
            Assert.Equal(77, second.SaveData.Gems);
            Assert.Equal("Gareng", second.SaveData.myCard[0].characterID);
            Assert.Contains("1-1", second.SaveData.unlockedStage);
        }
    }
}
