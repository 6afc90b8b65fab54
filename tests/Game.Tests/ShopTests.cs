/*
 * Exercises the shop, the chest popup, character details, battle and chapter rewards, language,
 * sound and the tutorial through the same command helpers as the menu tests. The tests check gems,
 * battle points, cards and frames in the save against labels and notices. Menu reloads MENU in
 * place, and pending rewards are granted on that load. Restart quits and starts again, which shows
 * what the save kept. Paid purchases succeed only after BillingStore.PayNextPurchase; every test
 * starts from the new game's 50 gems, 80 battle points and two cards.
 */
using System.Collections.Generic;
using System.Linq;
using Billing;
using GameHost;
using Quanenex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class ShopTests
    {
        static ShopUI Shop => UserInterface.Instance.Shop;
        /// <summary>
        /// Notice is empty while the notification panel is hidden, so a test can check that a
        /// notice went away.
        /// </summary>
        static string Notice => Active("NotificationManager.NotificationPanel") ? Text("NotificationManager.NotificationText") : "";
        static bool Usable(string name) => Host.Find(name).GetComponent<Button>().interactable;
        static string Sprite(string name) => Host.Find(name).GetComponent<Image>().sprite.name;
        static SavedCard Card(string id) => Save.myCard.Find(c => c.characterID == id);
        static string Reward(int i, string part) => Text("ChestReward.cardReward[" + i + "]." + part);

        /// <summary>
        /// The short wait after loading gives the scene a tenth of a second of ticks before any
        /// checks run.
        /// </summary>
        static void Menu()
        {
            SceneManager.LoadScene("MENU");
            Run("wait 0.1");
        }

        static void Restart()
        {
            Run("quit");
            StartInMenu();
        }

        [Fact]
        public void BattlePointsAreBoughtWithGemsAndTheFreePackCoolsDown()
        {
            NewGameInMenu();
            // Battle-point pack 2 turns 30 of the 50 starting gems into 200 battle points: gems go
            // from 50 to 20 and points from 80 to 280. With 20 gems left, the same pack is then
            // refused.
            Run("click ShopUI.battlePointShopButton[2]");
            Assert.Equal((20L, 280L, "You got 200 Battle Points!"), (Save.Gems, Save.BattlePoint, Notice));
            Run("wait 1");
            Assert.Equal("", Notice);
            Run("click ShopUI.battlePointShopButton[2]");
            Assert.Equal((20L, 280L, "Not enough gems!"), (Save.Gems, Save.BattlePoint, Notice));

            // The free pack adds 20 points and then locks its button behind a countdown that
            // starts just under 30 minutes.
            Run("click ShopUI.battlePointShopButton[0]");
            Assert.Equal(300, Save.BattlePoint);
            Assert.False(Usable("ShopUI.battlePointShopButton[0]"));
            Assert.StartsWith("00:29:5", Text("ShopUI.coldownFreeBP"));
            // The remaining cooldown is cut to 0.05 seconds, so the next 0.1-second wait ends it.
            Shop.FreeBPRemainingCooldown = 0.05f;
            Run("wait 0.1");
            Assert.True(Usable("ShopUI.battlePointShopButton[0]"));
            Assert.Equal("Free", Text("ShopUI.coldownFreeBP"));
        }

        [Fact]
        public void EachChestIsBoughtWithGemsAndShownInThePopup()
        {
            NewGameInMenu();
            Save.Gems = 1100;
            // button: gems, cards shown, frames each, battle points
            int[,] chests = { { 1, 50, 1, 50, 20 }, { 2, 100, 3, 50, 40 }, { 3, 200, 7, 50, 80 }, { 4, 300, 7, 100, 80 }, { 5, 400, 1, 10, 200 } };
            // The 1100 gems cover all five chests, 50 + 100 + 200 + 300 + 400 = 1050, which leaves
            // 50, too few for chest 2's 100 at the end.
            for (int c = 0; c < 5; c++)
            {
                // Totals are taken before each chest, so the checks below see only what that chest
                // added.
                long gems = Save.Gems, bp = Save.BattlePoint, frames = Save.myCard.Sum(s => s.fragment), cards = Save.myCard.Count, fresh = 0;
                Run("click ShopUI.chestShopButton[" + chests[c, 0] + "]");
                Assert.Equal((gems - chests[c, 1], bp + chests[c, 4]), (Save.Gems, Save.BattlePoint));
                Assert.True(Active("ChestReward.ChestPopUpPanel"));
                Assert.Equal(chests[c, 4].ToString(), Text("ChestReward.bpLabel"));
                // Of the eight reward slots, only the first ones, as many as the row's card count,
                // show. The slots marked New must match the number of cards the chest added to the
                // inventory.
                for (int i = 0; i < 8; i++)
                {
                    Assert.Equal(i < chests[c, 2], Active("ChestReward.cardReward[" + i + "].cardObject"));
                    fresh += Active("ChestReward.cardReward[" + i + "].labelNew") ? 1 : 0;
                }
                Assert.Equal(Save.myCard.Count - cards, fresh);
                Assert.True(Active("InventoryUI.slots[" + (Save.myCard.Count - 1) + "].theObject"));
                Assert.Equal(chests[c, 3].ToString(), Reward(0, "labelFrame"));
                // Every shown card carries the row's frame count, so chest 3 adds 7 × 50 = 350
                // frames in all.
                Assert.Equal(chests[c, 2] * chests[c, 3], Save.myCard.Sum(s => s.fragment) - frames);
                Run("click ChestReward.chestCloseButton");
            }
            Assert.Equal(10, Card("Srikandi").fragment);
            Run("click ShopUI.chestShopButton[2]");
            Assert.Equal((50L, "Not enough gems!"), (Save.Gems, Notice));
        }

        [Fact]
        public void FreeGemsAndTheFreeChestComeThroughARewardedAdThenCoolDown()
        {
            NewGameInMenu();
            // The free gem button adds 10 gems. The free chest adds 10 battle points and one card
            // with 25 frames, which takes the frame total to 26.
            Run("click ShopUI.gemShopButton[0]");
            Assert.Equal((60L, "You got 10 gems!"), (Save.Gems, Notice));
            Run("click ShopUI.chestShopButton[0]");
            Assert.Equal(90, Save.BattlePoint);
            Assert.True(Active("ChestReward.ChestPopUpPanel"));
            Assert.Equal("25", Reward(0, "labelFrame"));
            Assert.Equal(26, Save.myCard.Sum(c => c.fragment));
            Assert.StartsWith("00:59:5", Text("ShopUI.coldownFreeGem"));
            Assert.StartsWith("01:59:5", Text("ShopUI.coldownFreeChest"));
            // After the restart both free buttons stay locked and the gem countdown is still under
            // an hour, so the cooldowns carry over.
            Restart();
            Assert.False(Usable("ShopUI.gemShopButton[0]") || Usable("ShopUI.chestShopButton[0]"));
            Assert.StartsWith("00:59:", Text("ShopUI.coldownFreeGem"));
        }

        [Fact]
        public void SendReachesNoChestOpenerPastItsPrice()
        {
            NewGameInMenu();
            // The send command answers not wired for this chest opener and runs nothing, so the
            // card count, battle points and popup stay as they were.
            Assert.Equal("not wired: Shop OpenUltraPremiumChest", Run("send Shop OpenUltraPremiumChest").Trim());
            Assert.Equal((2, 80L, false), (Save.myCard.Count, Save.BattlePoint, Active("ChestReward.ChestPopUpPanel")));
        }

        [Fact]
        public void GemPacksAndTreasuresFailUnpaidAndAreGrantedWhenPaid()
        {
            NewGameInMenu();
            // Without payment, the gem pack and the treasure both fail with a notice and grant
            // nothing.
            Run("click ShopUI.gemShopButton[3]", "click ShopUI.hotShopButton[0]");
            Assert.Equal((50L, 2, "Purchase failed !"), (Save.Gems, Save.myCard.Count, Notice));
            Assert.False(Active("ChestReward.ChestPopUpPanel"));
            // PayNextPurchase is called before each paid purchase. Gem pack 3 then adds 100 gems,
            // from 50 to 150.
            BillingStore.PayNextPurchase();
            Run("click ShopUI.gemShopButton[3]");
            Assert.Equal(150, Save.Gems);
            BillingStore.PayNextPurchase();
            // Treasure 2 grants 80 battle points and five cards, with the seventh reward slot
            // showing 100 frames, and leaves the gems alone.
            Run("click ShopUI.hotShopButton[2]");
            Assert.Equal((150L, 160L, 7), (Save.Gems, Save.BattlePoint, Save.myCard.Count));
            Assert.Equal("100", Reward(6, "labelFrame"));
        }

        [Fact]
        public void CharacterDetailShowsStatsUpgradesAndBuysFrames()
        {
            NewGameInMenu();
            // Semar is raised to level 3, and Gatotkaca (level 1, no frames) and Srikandi (level
            // 5, 9 frames) are added. Menu rebuilds the inventory so that they fill slots 2 and 3.
            Save.myCard[1].level = 3;
            Save.myCard.Add(new SavedCard("Gatotkaca", 1, 0));
            Save.myCard.Add(new SavedCard("Srikandi", 5, 9));
            Menu();
            Run("click InventoryUI.slots[1].detailButton");
            Assert.Equal(("182", "24", "3/30"), (Text("CharacterDetail.healthLabel"), Text("CharacterDetail.damageLabel"), Text("CharacterDetail.levelLabel")));

            Run("click InventoryUI.slots[0].detailButton");
            Assert.Equal(("Mining Speed", "Mining Capacity"), (Text("CharacterDetail.ActionSpeedLabel"), Text("CharacterDetail.ActionCapacityLabel")));
            // Gareng's first upgrade spends its frames and 20 battle points, from 80 to 60, and
            // reaches level 2. The second click is refused for lack of frames.
            Run("click CharacterDetail.upgradeButton");
            Assert.Equal((2, 0, 60L), (Card("Gareng").level, Card("Gareng").fragment, Save.BattlePoint));
            Run("click CharacterDetail.upgradeButton");
            Assert.Equal("Not enough frames!", Notice);
            // With two frames but only 39 battle points, the upgrade is refused for points and the
            // level stays at 2.
            Card("Gareng").fragment = 2;
            Save.BattlePoint = 39;
            Run("click CharacterDetail.upgradeButton");
            Assert.Equal((2, "Not enough Battle Points!"), (Card("Gareng").level, Notice));

            // Buying a frame for Gatotkaca costs one gem, from 50 to 49, and no battle points. The
            // detail then shows the gem icon for frames.
            Run("click InventoryUI.slots[2].detailButton", "click CharacterDetail.buyFrameButton");
            Assert.Equal((49L, 39L, 1), (Save.Gems, Save.BattlePoint, Card("Gatotkaca").fragment));
            Assert.StartsWith("1/", Text("InventoryUI.slots[2].labelFrame"));
            Assert.True(Active("CharacterDetail.iconGemFrame"));

            // Srikandi at level 5 stays at 5 after the click, and the detail hides both the
            // upgrade button and the buy-frame button.
            Run("click InventoryUI.slots[3].detailButton", "click CharacterDetail.upgradeButton");
            Assert.Equal(5, Card("Srikandi").level);
            Assert.False(Active("CharacterDetail.upgradeButton") || Active("CharacterDetail.buyFrameButton"));
        }

        [Fact]
        public void WonBattleRewardIsGrantedOnceWhenMenuLoadsAgain()
        {
            NewGameInMenu();
            // A won battle with a stage prize is placed in the save, and Menu's reload grants it.
            Save.winBattle = true;
            Save.stagePrize = new rewardBattle { CharacterID = "Petruk", Frame = 2, BattlePoint = 30, Xp = 120 };
            Menu();
            // Petruk arrives as a new card with 2 frames. The 120 xp leave the save at level 2
            // with 20 exp, and the save ends at 140 battle points and 56 gems.
            Assert.Equal((2, 140L, 56L, 2L, 20f), (Card("Petruk").fragment, Save.BattlePoint, Save.Gems, Save.Level, Save.Exp));
            Assert.True(Active("ChestReward.cardReward[0].labelNew") && Active("InventoryUI.slots[2].theObject"));
            Assert.Equal(("2", "30", "120"), (Reward(0, "labelFrame"), Text("ChestReward.bpLabel"), Text("ChestReward.xpLabel")));
            // A stage battle shows no trophy reward, and winBattle is cleared, so the second
            // reload grants nothing and keeps the popup closed.
            Assert.False(Active("ChestReward.trophyReward") || Save.winBattle);
            Menu();
            Assert.Equal((140L, false), (Save.BattlePoint, Active("ChestReward.ChestPopUpPanel")));
        }

        [Fact]
        public void AChapterRewardIsGrantedWithTheBattlesRewardOnce()
        {
            NewGameInMenu();
            // Queues the Chapter 1 prize and reads it back from the save, so the expected gems,
            // points and frames come from its own amounts.
            GM.Resources.addChapterRewardStack("Chapter 1");
            ChapterReward prize = Save.chapterPrize.Single();
            Save.winBattle = true;
            Save.stagePrize = new rewardBattle { CharacterID = "Petruk", Frame = 2, BattlePoint = 30 };
            long gems = Save.Gems + prize.gemAmount, bp = Save.BattlePoint + 30 + prize.battlePointAmount;
            Menu();
            // The chapter prize's frames go to Bima in reward slot 1, after Petruk. The
            // battle-point label adds the stage's 30 to the chapter's amount.
            Assert.Equal((prize.frameAmount, bp, gems), (Card("Bima").fragment, Save.BattlePoint, Save.Gems));
            Assert.Equal((prize.frameAmount.ToString(), (30 + prize.battlePointAmount).ToString(), prize.gemAmount.ToString()),
                (Reward(1, "labelFrame"), Text("ChestReward.bpLabel"), Text("ChestReward.gemLabel")));
            Assert.True(Active("ChestReward.cardReward[1].labelNew") && Active("ChestReward.gemReward"));
            // The second reload grants neither prize again and leaves the chapter prize list
            // empty.
            Menu();
            Assert.Equal((bp, gems, 0), (Save.BattlePoint, Save.Gems, Save.chapterPrize.Count));
        }

        [Fact]
        public void PvpRewardsAddTrophiesOnAWinAndTakeThemOnALoss()
        {
            NewGameInMenu();
            Save.pvpData.trophy = 100;
            StageResourcesValue pvp = Object.FindObjectOfType<PVPManager>().pvpStage;
            GM.Stages.setCurrentStage(pvp);
            // A won PvP battle's reward carries no card and 10 to 30 trophies, which the reload
            // adds to the 100 set above: for example, 100 + 17 = 117.
            GM.Stages.GenerateReward(true);
            rewardBattle r = GM.Stages.Reward;
            Assert.Equal("empty", r.CharacterID);
            Assert.InRange(r.Trophy, 10, 30);
            GM.Stages.winBattle = true;
            Menu();
            Assert.Equal((100 + r.Trophy, 2), (Save.pvpData.trophy, Save.myCard.Count));
            Assert.False(Active("ChestReward.cardReward[0].cardObject"));

            long trophy = Save.pvpData.trophy;
            float exp = Save.Exp;
            GM.Stages.setCurrentStage(pvp);
            // A lost battle gives no card, no frames and no battle points, and takes 10 to 30
            // trophies. The reload applies it and adds its xp, and the trophy label shows the
            // signed change, such as -17.
            GM.Stages.GenerateReward(false);
            r = GM.Stages.Reward;
            Assert.Equal(("empty", 0, 0), (r.CharacterID, r.Frame, r.BattlePoint));
            Assert.InRange(r.Trophy, -30, -10);
            Menu();
            Assert.Equal((trophy + r.Trophy, exp + r.Xp), (Save.pvpData.trophy, Save.Exp));
            Assert.Equal(r.Trophy.ToString(), Text("ChestReward.trophyLabel"));
            // Reloading through MapManager's loadScenes does not apply the loss a second time.
            Run("send MapManager loadScenes");
            Assert.Equal((trophy + r.Trophy, false), (Save.pvpData.trophy, Active("ChestReward.ChestPopUpPanel")));
        }

        [Fact]
        public void LanguageButtonsChangeTheLabelsAndNoticesAndTheChoiceIsKept()
        {
            NewGameInMenu();
            // The Indonesian button sets language id 2 and switches the labels. Chest 5 costs 400
            // gems against the 50 owned, so its refusal shows the Indonesian notice.
            Run("click LanguageUI.IndButton", "click ShopUI.chestShopButton[5]");
            Assert.Equal(("Main", "Gem tidak cukup!", 2), (Text("PlayLabel"), Notice, Save.languageID));
            Run("click ShopUI.battlePointShopButton[1]");
            Assert.Equal("Kamu mendapat 50 Battle Point!", Notice);
            Restart();
            // The language survives the restart, and the free gem label reads Gratis.
            Assert.Equal(("Main", "Gratis"), (Text("PlayLabel"), Text("ShopUI.coldownFreeGem")));
            Run("click LanguageUI.EngButton");
            Assert.Equal(("Play", 1), (Text("PlayLabel"), Save.languageID));
        }

        [Fact]
        public void SoundButtonsMuteTheSourcesChangeTheIconsAndAreKept()
        {
            NewGameInMenu();
            // Muting BGM leaves SFX playing, and each button's sprite follows the state of its own
            // source.
            Run("click SoundUI.BGMButton");
            Assert.Equal((true, false), (GM.Sound.m_BGM.mute, GM.Sound.m_SFX.mute));
            Assert.Equal(("SoundManager.BGMoff", "SoundManager.SFXon"), (Sprite("SoundUI.BGMButton"), Sprite("SoundUI.SFXButton")));
            Run("click SoundUI.SFXButton");
            // Both mutes and both sprites carry over into the restarted menu.
            Restart();
            Assert.Equal((true, true), (GM.Sound.m_BGM.mute, GM.Sound.m_SFX.mute));
            Assert.Equal(("SoundManager.BGMoff", "SoundManager.SFXoff"), (Sprite("SoundUI.BGMButton"), Sprite("SoundUI.SFXButton")));
            Run("click SoundUI.BGMButton");
            Assert.Equal((false, "SoundManager.BGMon"), (GM.Sound.m_BGM.mute, Sprite("SoundUI.BGMButton")));
        }

        [Fact]
        public void TutorialStepOpensAfterItsDelayAndATapOrItsClickMovesOn()
        {
            NewGameInMenu();
            string info = "TutorialItemMenu.TutorialItem[{0}].Info";
            // Step 0's info appears only after half a second and hides objectToHide[0] while it
            // shows.
            Assert.False(Active(string.Format(info, 0)));
            Run("wait 0.5");
            Assert.True(Active(string.Format(info, 0)));
            Assert.False(Active("TutorialItemMenu.TutorialItem[0].objectToHide[0]"));
            Run("tap");
            Assert.Equal(("inventory", false, true), (Save.SavedTutorial, Active(string.Format(info, 0)), Active("TutorialItemMenu.TutorialItem[0].objectToHide[0]")));
            Restart();
            // The restart resumes at step 1. Sending step 1's click name, inventory, saves fight
            // and opens step 2 half a second later.
            Run("wait 0.5");
            Assert.True(Active(string.Format(info, 1)));
            Run("send TutorialItemMenu tutorialClicked inventory", "wait 0.5");
            Assert.Equal(("fight", false, true), (Save.SavedTutorial, Active(string.Format(info, 1)), Active(string.Format(info, 2))));
            Restart();
            Run("wait 0.5");
            Assert.True(Active(string.Format(info, 2)));
            // Tapping the last step saves done and removes the tutorial items, which the show
            // command no longer lists. After a restart no step opens.
            Run("tap", "wait 1");
            Assert.Equal(("done", false), (Save.SavedTutorial, Active(string.Format(info, 2))));
            Assert.DoesNotContain("TutorialItem", Run("show"));
            Restart();
            Run("wait 1");
            Assert.DoesNotContain(Enumerable.Range(0, 3), i => Active(string.Format(info, i)));
        }

        [Fact]
        public void AnAutoClosingStepClosesOnlyItselfAndAStepWithNoHighlightStillShowsItsInfo()
        {
            NewGameInMenu();
            List<tutorialItem> steps = GM.Tutorial.TutorialItemCountainer.TutorialItem;
            // Steps 0 and 1 get one-second auto-close timers and step 1 loses its highlight, all
            // changed on the loaded tutorial items.
            steps[0].autoClose = steps[1].autoClose = true;
            steps[0].timer = steps[1].timer = 1;
            steps[1].Highlight = null;
            // Step 0 is tapped away before its timer ends. Step 1, opening half a second later,
            // must show its info without a highlight and stay open for another half second, past
            // the point where step 0's timer would have ended.
            Run("wait 0.5", "tap", "wait 0.5");
            Assert.True(Active("TutorialItemMenu.TutorialItem[1].Info"));
            Run("wait 0.5");
            Assert.Equal(("inventory", true), (Save.SavedTutorial, Active("TutorialItemMenu.TutorialItem[1].Info")));
            // Step 1 then closes on its own timer and saves fight as the next step.
            Run("wait 1");
            Assert.Equal(("fight", false), (Save.SavedTutorial, Active("TutorialItemMenu.TutorialItem[1].Info")));
        }
    }
}
