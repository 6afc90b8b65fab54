/*
 * Runs the cloud-save and PvP features against GameServer.Server on a loopback port. Requests
 * reach it through the http_proxy variable that ServerFixture sets, and Offline briefly points
 * that variable at port 1 so that requests fail. xUnit builds one ServerFixture for the class and
 * disposes it after the last test, so all tests here share one server, and each test uses its own
 * emails and player ids. Helpers wrap the command lines for signing up, signing in, pushing
 * another player's deck and fighting a PvP battle until a base falls.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GameHost;
using Microsoft.AspNetCore.Builder;
using Quanenex;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>The server stand-in on a free loopback port, the game's WWW pointed at it.</summary>
    public class ServerFixture : IDisposable
    {
        readonly WebApplication app;
        public ServerFixture()
        {
            // Port 0 makes the OS choose a free loopback port. The listener is stopped at once so
            // that the server can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            app = GameServer.Server.Start(port);
            // Pointing http_proxy at the server sends the game's WWW requests, such as those to
            // PVPManager.SERVICE, to it.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        }
        public void Dispose()
        {
            // The proxy is cleared before the server stops, so requests made after this class no
            // longer go to the closed port.
            Environment.SetEnvironmentVariable("http_proxy", null);
            app.StopAsync().GetAwaiter().GetResult();
        }
    }

    public class ServerTests : IClassFixture<ServerFixture>
    {
        const string C = "CloudSaveManager";
        /// <summary>
        /// Unlike the Notice in ShopTests, this reads the text whether or not the notification
        /// panel is showing.
        /// </summary>
        static string Notice => Text("NotificationManager.NotificationText");

        /// <summary>
        /// Opens the cloud-save and sign-up panels and fills in the form with pw as the first
        /// password, so any pass2 other than pw gives a mismatch.
        /// </summary>
        static void SignUp(string email, string pass2) => Run("send " + C + " toggleCloudSavePanel true", "send " + C + " toggleSignUpPanel true",
            "type " + C + ".signUp_email " + email, "type " + C + ".signUp_pass1 pw", "type " + C + ".signUp_pass2 " + pass2, "send " + C + " SignUp");

        // What the game writes to the log (Debug.Log, and the exceptions the engine catches) while the lines run.
        static string Logged(params string[] lines)
        {
            // Debug.Log output goes to Console.Out, so swapping in a StringWriter captures it. The
            // finally puts the old writer back even if Run throws.
            System.IO.TextWriter console = Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            Console.SetOut(log);
            try { Run(lines); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }

        // The lines run while the server can't be reached.
        static string Offline(params string[] lines)
        {
            // The old proxy is kept and put back in the finally. Nothing listens on loopback port
            // 1, so requests made in the lines fail.
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
            try { return Logged(lines); }
            finally { Environment.SetEnvironmentVariable("http_proxy", proxy); }
        }

        static void SignIn(string email, string pass) => Run("type " + C + ".signIn_email " + email, "type " + C + ".signIn_pass " + pass, "send " + C + " SignIn");

        // Another player's deck, kept by the server as the game's own RefreshTrophy would push it.
        static void PushPlayer(string id, string name, int trophy, params string[] cards)
        {
            // The deck is wrapped in PVPData with level 4 and each card at level 2. It is
            // serialized with JsonUtility into the pvpCard field, next to the id, name and trophy
            // count.
            PVPData data = new PVPData { trophy = trophy, level = 4 };
            data.pvpCard.AddRange(cards.Select(c => new PVPCard(c, 2)));
            WWWForm form = new WWWForm();
            form.AddField("command", "updatePvpData");
            form.AddField("uniqueid", id);
            form.AddField("username", name);
            form.AddField("trophy", trophy);
            form.AddField("pvpCard", JsonUtility.ToJson(data));
            // The request must already be finished without error right after it is created, so it
            // completes within the constructor.
            WWW push = new WWW(PVPManager.SERVICE, form);
            Assert.True(push.isDone && push.error == null);
        }

        /// <summary>
        /// Names the player Budi and puts slots 0 and 1, Gareng and Semar, into the deck.
        /// </summary>
        static void NewPvpPlayerInMenu()
        {
            NewGameInMenu();
            Run("type InputNickname.NicknameInput Budi", "click InputNickname.OkButton",
                "click InventoryUI.slots[0].deckButton", "click InventoryUI.slots[1].deckButton");
        }

        // The fight panel's button, the battle in MAIN until one base falls, back in MENU.
        static void FightUntilBaseFalls(string fountain)
        {
            Run("click FightUI.FightButton");
            Assert.True(Host.RunUntilScene("MAIN"));
            // The tap dismisses the loading panel and the eight seconds let units spawn. At least
            // one non-hero character must carry the ID of one of the opponent's PvP cards.
            Run("tap", "wait 8");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<CharacterBehavior>(),
                c => !c.isHero && GM.Stages.pvpData.card.Any(k => k.CharacterID == c.GetStats().ID));
            // Setting the named base far below zero health ends the battle: EnemyBase for a win,
            // HeroBase for a loss. MENU then has up to 20 seconds to load.
            Host.Find(fountain).GetComponent<FountainBehavior>().setHealth(-100000f);
            Assert.True(Host.RunUntilScene("MENU", 20f));
            Run("tap");
        }

        [Fact]
        public void CloudSaveSignsUpSignsInSavesLoadsBackAndSignsOut()
        {
            NewGameInMenu();
            SignUp("budi@cloud.test", "px");
            Assert.Equal("Password didn't match !", Notice);
            SignUp("budi@cloud.test", "pw");
            Assert.Equal("Register Success !", Notice);
            Assert.True(Active(C + ".panelSiginIn"));
            SignUp("budi@cloud.test", "pw");
            Assert.Equal("this Email already Registered", Notice);
            SignIn("budi@cloud.test", "no");
            Assert.Equal("Email & Password didn't match !", Notice);
            SignIn("budi@cloud.test", "pw");
            Assert.Equal("Login Success !", Notice);
            Assert.True(Active(C + ".panelSaveLoad"));

            // The gems reach the server at 4321 and then drop to 1 locally, so the load proves the
            // server copy replaced the local value. The loaded-restart prompt shows afterwards.
            Save.Gems = 4321;
            Run("send " + C + " SaveData");
            Assert.Equal("Data successfully saved to the Server !", Notice);
            Save.Gems = 1;
            Run("send " + C + " LoadData");
            Assert.Equal(4321, Save.Gems);
            Assert.True(Active(C + ".LoadedRestart"));
            Run("send " + C + " SignOut");
            Assert.Equal("Log Out Success !", Notice);
            Assert.False(Active(C + ".panelSaveLoad"));
            // The loaded value is still there after a restart, so the load also reached the local
            // save.
            StartInMenu();
            Assert.Equal(4321, Save.Gems);
        }

        [Fact]
        public void LoadWithNothingSavedOrNoAnswerKeepsTheSaveAndASaveWithNoAnswerFails()
        {
            NewGameInMenu();
            SignUp("sri@cloud.test", "pw");
            SignIn("sri@cloud.test", "pw");
            Save.Gems = 77;
            // With nothing stored on the server, the load logs only this line. Comparing the whole
            // log also shows that no exception was logged.
            Assert.Equal("log : empty  " + Environment.NewLine, Logged("send " + C + " LoadData"));
            // With the server unreachable, the notice after the save and load reads Error !, the
            // gems stay at 77 and no restart prompt shows.
            Offline("send " + C + " SaveData", "send " + C + " LoadData");
            Assert.Equal("Error !", Notice);
            Assert.Equal(77, Save.Gems);
            Assert.False(Active(C + ".LoadedRestart"));
        }

        [Fact]
        public void PvpShowsTrophiesRankAndLeagueFightsAnOpponentAndTheBattleChangesTrophies()
        {
            // Rival is pushed at 0 trophies with three cards and Joko at 60 with one. Budi also
            // starts at 0, and Joko does not appear on the Newbie board, which lists Rival above
            // Budi and shows - in the empty third row.
            PushPlayer("rival-1", "Rival", 0, "Gareng", "Petruk", "Bagong");
            PushPlayer("joko-1", "Joko", 60, "Semar");
            NewPvpPlayerInMenu();
            // RefreshTrophy sends Budi's data, the wait gives the replies two seconds, and the
            // Newbie button shows that board.
            Run("send PVPManager RefreshTrophy", "wait 2", "click PVPManager.btn_newbie");
            Assert.Equal("0", Text("PVPManager.LabelTrophyDepan"));
            Assert.Equal("2. Budi - Newbie", Text("PVPManager.LabelCurrentRank"));
            Assert.True(Active("PVPManager.BenderaDepan[0]"));
            Assert.Equal(new[] { "1. Rival", "2. Budi", "-" }, Enumerable.Range(0, 3).Select(i => Text("PVPManager.usernameLabel[" + i + "]")));

            Run("click PVPManager.btn_pvpFight");
            PVPEnemyData enemy = GM.Stages.pvpData;
            Assert.Equal(("Rival", 4, 3), (enemy.name, enemy.level, enemy.card.Count));
            // The five spawn shares come from Rival's three cards and add up to 1.
            Assert.Equal(new[] { 0.2f, 0f, 0.4f, 0f, 0.4f }, new[] { enemy.EnemyMaxMiner, enemy.EnemyMaxFighter, enemy.EnemyMaxRanger, enemy.EnemyMaxGiant, enemy.EnemyMaxArmored });
            Assert.True(GM.Stages.currentStage.pvp);
            Assert.Equal("Rival", Text("FightUI.EnemyNameLabel"));
            Assert.True(Active("FightUI.enemyCard[2].theObject"));

            // Beating Rival raises Budi's trophies from 0 into the 10 to 30 range, which puts Budi
            // first on the refreshed board.
            FightUntilBaseFalls("EnemyBase");
            long won = Save.pvpData.trophy;
            Assert.InRange(won, 10, 30);
            Run("send PVPManager RefreshTrophy", "wait 2", "click PVPManager.btn_newbie");
            Assert.Equal("1. Budi - Newbie", Text("PVPManager.LabelCurrentRank"));
            Assert.Equal(won.ToString(), Text("PVPManager.trophyLabel[0]"));

            // Eleven players are pushed at 23700 to 23710 trophies. The God of War board lists ten
            // of them, from Dewa10 down to Dewa1 at 23701, and logs no exception.
            for (int i = 0; i < 11; i++) PushPlayer("dewa-" + i, "Dewa" + i, 23700 + i, "Bima");
            Assert.DoesNotContain("Exception", Logged("click PVPManager.btn_godOfWar", "wait 1"));
            Assert.Equal(("1. Dewa10", "10. Dewa1", "23701"), (Text("PVPManager.usernameLabel[0]"), Text("PVPManager.usernameLabel[9]"), Text("PVPManager.trophyLabel[9]")));
        }

        [Fact]
        public void LostPvpBattleTakesTrophies()
        {
            PushPlayer("lawan-1", "Lawan", 1000, "Semar");
            NewPvpPlayerInMenu();
            Save.pvpData.trophy = 1000;
            // With the server unreachable, the fight button logs no exception and leaves the
            // loading panel closed.
            Assert.DoesNotContain("Exception", Offline("click PVPManager.btn_pvpFight"));
            Assert.False(Active("UserInterface.LoadingPanel"));
            PVPManager pvp = Host.Find("PVPManager").GetComponent<PVPManager>();
            // Back online, PVPManager is called directly to fetch an opponent, and a second later
            // Lawan is set as the PvP enemy.
            pvp.FightPVP();
            pvp.getPVPData(0, 0, 49);
            Run("wait 1");
            Assert.Equal("Lawan", GM.Stages.pvpData.name);
            // Losing takes 10 to 30 of the 1000 trophies, leaving 970 to 990.
            FightUntilBaseFalls("HeroBase");
            Assert.InRange(Save.pvpData.trophy, 970, 990);
            (long, float) lost = (Save.pvpData.trophy, Save.Exp);
            // Loading MENU again after the lost battle must not apply the loss a second time, so
            // the trophies and exp stay as recorded.
            GM.Loading.loadScene("MENU");
            Run("wait 3", "tap", "wait 1");
            Assert.Equal(lost, (Save.pvpData.trophy, Save.Exp));
        }
    }
}
