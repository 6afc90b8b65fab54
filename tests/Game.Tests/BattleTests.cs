/*
 * Drives the game's battle and menu scenes through the host and checks the live objects after each
 * step. Every test starts from NewBattle or NewGameInMenu, which come in with the using static of
 * TestGame. Tests then act through Run command strings, the Input setters and single
 * EngineLoop.Tick calls. Objects are reached through singletons such as BattleManager.Instance and
 * BattleUI.Instance, through Host.Find paths, or by scanning every CharacterBehavior for a stats
 * ID. The helpers at the top place units at exact coordinates and break a base outright, so fights
 * and endings happen without marching or long waits.
 */
using System.Linq;
using GameHost;
using GoogleMobileAds.Api;
using Quanenex;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class BattleTests
    {
        static BattleManager BM => BattleManager.Instance;
        static SpawnerButton Button(int i) => BattleUI.Instance.SpawnerUI.heroButon[i];
        /// <summary>
        /// Keeps each CharacterBehavior that FindObjectsOfType returns whose stats ID matches,
        /// heroes and enemies alike; tests use the array length as a unit count.
        /// </summary>
        static CharacterBehavior[] Units(string id) => Object.FindObjectsOfType<CharacterBehavior>().Where(c => c.GetStats().ID == id).ToArray();
        static FountainBehavior Base(string name) => Host.Find(name).GetComponent<FountainBehavior>();
        /// <summary>
        /// Distance is taken with Vector2.Distance, so only the x and y of the two positions are
        /// compared.
        /// </summary>
        static float Dist(Component a, Transform b) => Vector2.Distance(a.transform.position, b.position);

        /// <summary>
        /// Spawns through the game's own spawner, then takes the last unit with that ID as the new
        /// one, so this relies on FindObjectsOfType listing the newest unit last; the unit is then
        /// moved straight to (x, y, 0).
        /// </summary>
        static CharacterBehavior Spawn(string id, bool hero, float x, float y)
        {
            if (hero) BM.Spawn.SpawnPasukan(id); else BM.Spawn.SpawnPasukanEnemy(id);
            CharacterBehavior unit = Units(id).Last();
            unit.transform.position = new Vector3(x, y, 0);
            return unit;
        }

        /// <summary>
        /// Calls setHealth with minus the current health, e.g. a base at 500 gets setHealth(-500);
        /// the tests then wait so the game can react to the broken base.
        /// </summary>
        static void BreakBase(string name) { FountainBehavior fb = Base(name); fb.setHealth(-fb.health); }

        [Fact]
        public void BattleStartsWithTheStageMapTwoMinersAndAButtonPerDeckCard()
        {
            NewBattle();
            Assert.Equal("MAIN", Scene);
            Assert.Equal(new[] { true, false, false }, BM.Map.Select(m => m.MapObject.activeSelf));
            Assert.Equal(2, Units("Gareng").Length);
            Assert.Equal(2, BM.Spawn.heroCount);
            Assert.Equal(new[] { "Gareng", "Semar" }, new[] { Button(0).icon.sprite.name, Button(1).icon.sprite.name });
            Assert.Equal("25", Text("SpawnerUI.heroButon[0].labelGold"));
            Assert.Equal("30", Text("SpawnerUI.heroButon[1].labelGold"));
            Assert.Equal("L1", Text("SpawnerUI.heroButon[1].labelLevel"));
            Assert.False(Active("SpawnerUI.heroButon[2]"));
        }

        [Fact]
        public void SpawnerButtonQueuesCancelsAndSpawnsWhenItsCooldownEnds()
        {
            NewBattle();
            Run("click CommanderUI.retreatTeam"); // the miners leave their sites: no gold comes in
            int gold = BM.BattleInven.gold;
            // Two clicks queue two units at 30 each, so gold drops by 60 and the stack label reads
            // 2 while the cooldown fill is partway done.
            Run("click SpawnerUI.heroButon[1]", "click SpawnerUI.heroButon[1]");
            Assert.Equal(gold - 60, BM.BattleInven.gold);
            Assert.Equal("2", Text("SpawnerUI.heroButon[1].labelStack"));
            Assert.True(Active("SpawnerUI.heroButon[1].Cooldown"));
            Assert.InRange(Button(1).Cooldown.fillAmount, 0.5f, 0.99f);
            // Cancel takes one unit off the queue and refunds its 30 (gold − 60 + 30 = gold − 30).
            // heroCount is already 3 although no Semar exists yet, so a queued unit counts against
            // the team before it appears.
            Run("click SpawnerUI.heroButon[1].Cancel");
            Assert.Equal(gold - 30, BM.BattleInven.gold);
            Assert.Equal("1", Text("SpawnerUI.heroButon[1].labelStack"));
            Assert.Equal(3, BM.Spawn.heroCount);
            Assert.Empty(Units("Semar"));
            // After 2 s the remaining unit spawns, the stack label empties and the cancel button
            // hides.
            Run("wait 2");
            Assert.Single(Units("Semar"));
            Assert.Equal("", Text("SpawnerUI.heroButon[1].labelStack"));
            Assert.False(Active("SpawnerUI.heroButon[1].Cancel"));
            // Three more clicks take only 60 more (gold − 30 − 60 = gold − 90), so two are paid
            // for and the third is refused with the notice.
            Run("click SpawnerUI.heroButon[1]", "click SpawnerUI.heroButon[1]", "click SpawnerUI.heroButon[1]");
            Assert.Equal(gold - 90, BM.BattleInven.gold);
            Assert.Equal("Not enough gold!", GM.Notif.NotificationText.text);
            Assert.True(GM.Notif.NotificationPanel.activeSelf);
        }

        [Fact]
        public void SpawnerButtonRefusesOverTheMinerCapAndThePopulationCap()
        {
            NewBattle();
            Run("click CommanderUI.retreatTeam");
            // With 1000 extra gold only the caps can stop spawning. Four miners on top of the two
            // starting ones reach curMinerHero 6, and the fifth click is refused without taking
            // gold.
            BM.BattleInven.AddGold(1000);
            for (int i = 0; i < 4; i++) Run("click SpawnerUI.heroButon[0]");
            int gold = BM.BattleInven.gold;
            Run("click SpawnerUI.heroButon[0]");
            Assert.Equal("Miners are at their maximum!", GM.Notif.NotificationText.text);
            Assert.Equal(gold, BM.BattleInven.gold);
            Assert.Equal(6, BM.Spawn.curMinerHero);
            // 14 units from button 1 bring heroCount from 6 to 20, the population cap; the next
            // click is refused and costs nothing.
            for (int i = 0; i < 14; i++) Run("click SpawnerUI.heroButon[1]");
            Assert.Equal(20, BM.Spawn.heroCount);
            gold = BM.BattleInven.gold;
            Run("click SpawnerUI.heroButon[1]");
            Assert.Equal("The team is full!", GM.Notif.NotificationText.text);
            Assert.Equal(gold, BM.BattleInven.gold);
        }

        [Fact]
        public void MinersMineAtTheirSitesAndTheBasePaysEveryTenSeconds()
        {
            NewBattle();
            int gold = BM.BattleInven.gold;
            // Within 2 s both starting miners stand within 0.1 of the first two sites, each site
            // shows +5, and gold has risen by at least 10.
            Run("wait 2");
            foreach (MiningSite site in BM.BattleMining.teamMiningPos.Take(2))
            {
                Assert.True(Dist(site.miner, site.pos) <= 0.1f);
                Assert.Equal("+5", site.goldLabel.text);
                Assert.True(site.particle.isPlaying);
            }
            Assert.True(BM.BattleInven.gold >= gold + 10);
            // Timeline: 2 s plus 6 s reaches 8 s with no gold coming in. By 11 s the ten-second
            // payout of 20 has arrived, with the miners still away.
            Run("click CommanderUI.retreatTeam");
            gold = BM.BattleInven.gold;
            Run("wait 6");
            Assert.Equal(gold, BM.BattleInven.gold);
            Run("wait 3");
            Assert.Equal(gold + 20, BM.BattleInven.gold);
        }

        [Fact]
        public void CommandsTurnTheUnitsAndTheCommandPanelOpensAndCloses()
        {
            NewBattle();
            CommanderUI commander = BattleUI.Instance.commanderUI;
            // The command button toggles isOpen, and commander.Anim.triggers lists the triggers
            // fired in order: Open, then Close.
            Run("click CommanderUI.commandButton");
            Assert.True(commander.isOpen);
            Run("click CommanderUI.commandButton");
            Assert.False(commander.isOpen);
            Assert.Equal(new[] { "Open", "Close" }, commander.Anim.triggers);
            // Semar is spawned (2.2 s covers the 2 s seen in the spawner test), then Retreat must
            // gather every hero within 0.1 of HeroRetreatPos in 3 s.
            Run("click SpawnerUI.heroButon[1]", "wait 2.2", "click CommanderUI.retreatTeam", "wait 3");
            CharacterBehavior semar = Units("Semar").Single();
            Assert.Equal(CommandStateCondition.Retreat, BM.Commander.teamState);
            Assert.All(Object.FindObjectsOfType<CharacterBehavior>().Where(c => c.isHero), c => Assert.True(Dist(c, BM.IdlePos.HeroRetreatPos) < 0.1f));
            // majuTeam takes Semar past x = −7 and sends the miners back to their sites.
            // mundurTeam returns Semar within 1 of its own idle slot, and that slot must record
            // Semar as its occupant.
            Run("click CommanderUI.majuTeam", "wait 3");
            Assert.True(semar.transform.position.x > -7f);
            Assert.All(BM.BattleMining.teamMiningPos.Take(2), s => Assert.True(Dist(s.miner, s.pos) <= 0.1f));
            Run("click CommanderUI.mundurTeam", "wait 3");
            Assert.True(Dist(semar, BM.IdlePos.HeroPos[semar.idlePosID].pos) <= 1f);
            Assert.Same(semar, BM.IdlePos.HeroPos[semar.idlePosID].idle);
        }

        [Fact]
        public void UnitsFightWithReducedDamageAndTheDeadGiveTheirPopulationBack()
        {
            NewBattle();
            Run("click SpawnerUI.heroButon[1]", "wait 2.2");
            CharacterBehavior semar = Units("Semar").Single();
            // Semar and a ButoCakil are placed 1.5 apart on y = 0, so they fight without marching
            // first.
            semar.transform.position = new Vector3(3, 0, 0);
            CharacterBehavior cakil = Spawn("ButoCakil", false, 4.5f, 0);
            // Waits at most 50 × 0.1 s while the enemy's health is still 0 or its full 130, i.e.
            // until the first hit lands; 20 less 5 % is 19, and 130 − 19 = 111.
            for (int i = 0; i < 50 && cakil.health is 0 or 130; i++) Run("wait 0.1");
            Assert.Equal(111, cakil.health);   // 20 less 5 %
            // 16 less 10 % is 14.4, and Semar's health must land on 136 from 150.
            for (int i = 0; i < 50 && semar.health == 150; i++) Run("wait 0.1");
            Assert.Equal(136, semar.health);   // 16 less 10 %
            Assert.Equal(3, BM.Spawn.heroCount);
            // Waits up to 60 s for Semar to die; Assert.False(semar) relies on the engine Object's
            // bool conversion being false once destroyed. The death gives its population back, so
            // heroCount goes from 3 to 2.
            for (int i = 0; i < 60 && semar; i++) Run("wait 1");
            Assert.False(semar);
            Assert.Equal(2, BM.Spawn.heroCount);
        }

        [Fact]
        public void GiantsHitAllInReachAndKnockThemBackRangersShootAndBasesShoot()
        {
            NewBattle();
            // Bima at the origin with two ButoCakil 1.2 to the right, 0.3 above and 0.3 below.
            // Within 0.1 s both must be hit to 97 (130 − 33) and pushed past x = 4, which shows
            // that one swing reaches both.
            Spawn("Bima", true, 0, 0);
            CharacterBehavior[] near = { Spawn("ButoCakil", false, 1.2f, 0.3f), Spawn("ButoCakil", false, 1.2f, -0.3f) };
            Run("wait 0.1");
            Assert.All(near, c => Assert.Equal(97, c.health));
            Assert.All(near, c => Assert.True(c.transform.position.x > 4f));
            // Exactly two HitGiant effects are active, one for each unit hit.
            Assert.Equal(2, BM.Effect.HitGiant.Count(e => e.activeSelf));
            // Petruk stands 1.5 from a target placed near the hero base, and the base also lists
            // that target among its Targets.
            CharacterBehavior petruk = Spawn("Petruk", true, -11f, 2f), target = Spawn("ButoCakil", false, -9.5f, 0);
            FountainBehavior heroBase = Base("HeroBase");
            Run("wait 0.1");
            Assert.True(petruk.Bullet.activeSelf);
            Vector3 bullet = petruk.Bullet.transform.position;
            Assert.Contains(target, heroBase.Targets);
            // One Tick must bring the bullet nearer the target's tulangDada point, so the shot
            // travels between frames rather than landing at once.
            EngineLoop.Tick();
            Assert.True(Vector2.Distance(petruk.Bullet.transform.position, target.tulangDada.position) < Vector2.Distance(bullet, target.tulangDada.position));
            Run("wait 0.5");
            // Within 0.5 s more the target has taken two hits, written as 14 and 20, from the
            // ranger and the base: 130 − 34 = 96.
            Assert.Equal(130 - 14 - 20, target.health);
        }

        [Fact]
        public void TheEnemySpawnsByItsSharesAndGoldAndCommandsItsUnits()
        {
            NewBattle();
            EnemyAI ai = BM.EnemyAI;
            // The enemy starts with two ButoTambang and one ButoCakil stacked, 20 gold and the
            // Defend state.
            Assert.Equal(new[] { "ButoTambang", "ButoTambang", "ButoCakil" }, BM.Spawn.EnemySpawnStack);
            Assert.Equal(20, ai.gold);
            Assert.Equal(CommandStateCondition.Defend, BM.Commander.enemyState);
            // After 15 s: exactly 2 miners, 4 to 5 fighters, up to 3 rangers, no negative gold and
            // the Attack state. The ranges leave room for how the shares fall.
            Run("wait 15");
            Assert.Equal(2, ai.spawnedMiner);
            Assert.InRange(ai.spawnedFighter, 4, 5);
            Assert.InRange(ai.spawnedRanger, 0, 3);
            Assert.True(ai.gold >= 0);
            Assert.Equal(CommandStateCondition.Attack, BM.Commander.enemyState);
            Assert.Equal(2, Units("ButoTambang").Length);
        }

        [Fact]
        public void WinningByTypedCommandsUnlocksTheNextStageAndGrantsTheRewardInMenu()
        {
            NewBattle();
            // The ad count and battle points are snapshotted so the rewards can be checked as
            // differences.
            int ads = InterstitialAd.ShowCount;
            long bp = Save.BattlePoint;
            // Up to 150 one-second turns: buy a button-1 unit whenever 30 gold is there, use
            // mundurTeam for the first 35 turns, then majuTeam until the win panel shows.
            for (int t = 0; t < 150 && !BM.winPanel.activeSelf; t++)
            {
                if (BM.BattleInven.gold >= 30) Run("click SpawnerUI.heroButon[1]");
                Run(t < 35 ? "click CommanderUI.mundurTeam" : "click CommanderUI.majuTeam", "wait 1");
            }
            Assert.True(BM.winPanel.activeSelf);
            Assert.True(BM.endBattlePanel.activeSelf);
            Assert.False(BM.losePane.activeSelf);
            Assert.Contains("1-2", Save.unlockedStage);
            Assert.Equal("Petruk", GM.Stages.Reward.CharacterID);
            Assert.True(Save.winBattle);
            // 6 s after the win one more interstitial has shown. The Petruk card and the
            // BattlePoint reward are checked after returning to MENU, where winBattle is cleared
            // again and the chest popup is open.
            Run("wait 6");
            Assert.Equal(ads + 1, InterstitialAd.ShowCount);
            Assert.True(Host.RunUntilScene("MENU"));
            Assert.Contains(Save.myCard, c => c.characterID == "Petruk");
            Assert.Equal(bp + GM.Stages.Reward.BattlePoint, Save.BattlePoint);
            Assert.False(Save.winBattle);
            Assert.True(Active("ChestReward.ChestPopUpPanel"));
        }

        [Fact]
        public void WinningTheLastStageUnlocksTheNextChapterWithItsReward()
        {
            NewGameInMenu();
            // Stage 1-2 is unlocked directly. The menu is then driven by commands: a nickname is
            // typed and confirmed, two inventory cards go to the deck, and the first chapter's
            // second stage is chosen and fought.
            GM.Resources.addStage("1-2");
            Run("type InputNickname.NicknameInput Budi", "click InputNickname.OkButton", "click InventoryUI.slots[0].deckButton",
                "click InventoryUI.slots[1].deckButton", "click MapUI.chapterButtons[0].button", "click MapUI.stageButtons[1]", "click FightUI.FightButton");
            Host.RunUntilScene("MAIN");
            // After a tap the second map is active. Breaking the enemy base there unlocks Chapter
            // 2 and stage 2-1, and adds a Bima chapter prize.
            Run("tap");
            Assert.True(BM.Map[1].MapObject.activeSelf);
            BreakBase("EnemyBase");
            Run("wait 2.5");
            Assert.Contains("Chapter 2", Save.unlockedChapter);
            Assert.Contains("2-1", Save.unlockedStage);
            Assert.Equal("Bima", Save.chapterPrize.Single().CardID);
        }

        [Fact]
        public void LosingThePlayersBaseShowsTheLosePanelAndGrantsNothing()
        {
            NewBattle();
            BreakBase("HeroBase");
            Run("wait 2.5");
            Assert.True(BM.losePane.activeSelf);
            // Further damage to a broken base still leaves isBroken set.
            Base("HeroBase").setHealth(-1);
            Assert.True(Base("HeroBase").isBroken);
            Assert.False(BM.winPanel.activeSelf);
            Assert.DoesNotContain("1-2", Save.unlockedStage);
            // Back in MENU there is no Petruk card and no chest popup, so losing grants nothing.
            Assert.True(Host.RunUntilScene("MENU"));
            Assert.DoesNotContain(Save.myCard, c => c.characterID == "Petruk");
            Assert.False(Active("ChestReward.ChestPopUpPanel"));
        }

        [Fact]
        public void BattleMenuFadesInAndOutTheBackKeyAsksToQuitAndRestartLoadsTheFirstScene()
        {
            NewBattle();
            CommanderUI cu = BattleUI.Instance.commanderUI;
            // CloseMainMenu hides the show-when-opened objects at once. The overlay is off and the
            // canvas alpha is 0 once 0.5 s have passed.
            Run("send CommanderUI CloseMainMenu");
            Assert.All(cu.m_MainMenuShowWhenOpened, g => Assert.False(g.activeSelf));
            Run("wait 0.5");
            Assert.False(cu.m_MainMenuBackgroundOverlay.gameObject.activeSelf);
            Assert.Equal(0f, cu.m_MainMenuBackgroundCanvas.alpha);
            // OpenMainMenu turns the overlay on at once but keeps both object groups hidden. Only
            // after the 1 s fade, with canvas and overlay alpha at 1, are the show-when-opened
            // objects active.
            Run("send CommanderUI OpenMainMenu");
            Assert.True(cu.m_MainMenuBackgroundOverlay.gameObject.activeSelf);
            Assert.All(cu.m_MainMenuHideWhenOpened, g => Assert.False(g.activeSelf));
            Assert.All(cu.m_MainMenuShowWhenOpened, g => Assert.False(g.activeSelf));
            Run("wait 1");
            Assert.Equal(1f, cu.m_MainMenuBackgroundCanvas.alpha);
            Assert.Equal(1f, cu.m_MainMenuBackgroundOverlay.color.a);
            Assert.All(cu.m_MainMenuShowWhenOpened, g => Assert.True(g.activeSelf));
            // Escape opens the quit panel; RestartGame then loads SPLASH, which leads back to
            // MENU.
            Run("key Escape");
            Assert.True(Active("UserInterface.QuitGamePanel"));
            Run("send BattleManager RestartGame");
            Assert.Equal("SPLASH", Scene);
            Assert.True(Host.RunUntilScene("MENU"));
        }

        [Fact]
        public void MenuBackgroundScrollsAndTheDetailModelTurnsWithTheHorizontalAxis()
        {
            NewGameInMenu();
            Material overlay = Host.Find("Background").GetComponent<BackgroundOverlayOffset>().OverlayMaterial;
            Vector2 start = overlay.mainTextureOffset;
            float time = Time.time;
            // The overlay offset drifts −0.1 per second in x and +0.1 in y. It is checked to 4
            // decimals against the Time.time that actually passed.
            Run("wait 1");
            Assert.Equal(-0.1f * (Time.time - time), overlay.mainTextureOffset.x - start.x, 4);
            Assert.Equal(0.1f * (Time.time - time), overlay.mainTextureOffset.y - start.y, 4);
            Run("click InventoryUI.slots[0].detailButton");
            GameObject model = Host.Find("CharacterDetail.IdleChar[0].Model[0].theObject");
            Assert.True(model.activeInHierarchy);
            // Input set here is cleared at the end of the Tick. An axis of −1 turns the model to
            // 180° with Forward 1, and the next Tick, with the axis back at 0, leaves it at 180°.
            // An axis of 0.5 turns it back to 0° with Forward 0.5.
            Input.SetAxis("Horizontal", -1f);
            EngineLoop.Tick();
            Assert.Equal(180f, model.transform.localEulerAngles.y);
            Assert.Equal(1f, model.GetComponent<Animator>().GetFloat("Forward"));
            EngineLoop.Tick();
            Assert.Equal(180f, model.transform.localEulerAngles.y);
            Input.SetAxis("Horizontal", 0.5f);
            EngineLoop.Tick();
            Assert.Equal(0f, model.transform.localEulerAngles.y);
            Assert.Equal(0.5f, model.GetComponent<Animator>().GetFloat("Forward"));
        }

        [Fact]
        public void BattleEffectsFaceTheCameraFollowSpinAndRemoveThemselves()
        {
            NewBattle();
            Transform cam = Host.Find("Main Camera").transform;
            // After the camera is moved and tilted, one Tick must give the HeroBase health bar the
            // camera's rotation. The same Tick puts Sky at the camera's x and y with z = 0.
            cam.position = new Vector3(4, 1, -10);
            cam.rotation = Quaternion.Euler(10, 20, 0);
            EngineLoop.Tick();
            Assert.Equal(cam.rotation, Host.Find("HeroBase.HealthBarBg").transform.rotation);
            Assert.Equal(new Vector3(4, 1, 0), Host.Find("Sky").transform.position);
            GameObject hit = BM.Effect.HitNormal[0];
            // The first HitNormal effect goes to (1, 2, 0) with emission off. Emission starts on
            // the next Tick, which also spins the effect to about 6° on z.
            BM.Effect.ShowHitNormal(new Vector2(1, 2));
            Assert.True(hit.activeSelf);
            Assert.Equal(new Vector3(1, 2, 0), hit.transform.position);
            Assert.False(hit.GetComponent<ParticleSystem>().emission.enabled);
            EngineLoop.Tick();
            Assert.True(hit.GetComponent<ParticleSystem>().emission.enabled);
            Assert.Equal(6f, hit.transform.eulerAngles.z, 1);
            // Within 1.5 s the effect hides itself.
            Run("wait 1.5");
            Assert.False(hit.activeSelf);
            // Breaking the enemy base brings up a DestroyedParticle. Its Debris has turned 15° to
            // 30° in y after 0.5 s, and Host.Find no longer finds the particle 1.5 s later.
            BreakBase("EnemyBase");
            Run("wait 0.5");
            Assert.InRange(Host.Find("EnemyBase.DestroyedParticle.Debris").transform.eulerAngles.y, 15f, 30f);
            Run("wait 1.5");
            Assert.Null(Host.Find("EnemyBase.DestroyedParticle"));
        }

        [Fact]
        public void InterstitialShowsOncePerCooldown()
        {
            NewGameInMenu();
            int shown = InterstitialAd.ShowCount;
            // Two calls in a row show one ad. At 170 s there is still one, and at 185 s a second
            // shows, so the cooldown ends between 170 and 185 s.
            AdsInterstitial.Instance.ShowADS();
            AdsInterstitial.Instance.ShowADS();
            Assert.Equal(shown + 1, InterstitialAd.ShowCount);
            Run("wait 170");
            AdsInterstitial.Instance.ShowADS();
            Assert.Equal(shown + 1, InterstitialAd.ShowCount);
            Run("wait 15");
            AdsInterstitial.Instance.ShowADS();
            Assert.Equal(shown + 2, InterstitialAd.ShowCount);
        }
    }
}
