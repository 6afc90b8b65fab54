/*
 * Checks a first launch: with an empty data directory the host starts in SPLASH with the splash
 * manager active, then reaches MENU with a fresh save and a Play label.
 */
using GameHost;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheSplashThenReachesMenuWithANewSave()
        {
            // A new empty temp directory holds no earlier save, which is why NewGame is expected
            // to be true once MENU is reached.
            Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory().FullName;
            Host.Setup();
            Assert.Equal("SPLASH", Scene);
            Assert.True(Active("SplashManager"));

            Assert.True(Host.RunUntilScene("MENU"));
            Assert.True(GM.Data.NewGame);
            Assert.Equal(80, Save.BattlePoint);
            Assert.Contains("PlayLabel: Play", Run("show"));
        }
    }
}
