/*
 * Drives the menu scene through command lines given to Run (type, click, quit, tap) and then
 * checks the save, the label texts and which panels are active. Every test starts from
 * NewGameInMenu, whose fresh save the first test pins down: 80 battle points, 50 gems, the Gareng
 * and Semar cards, and stage 1-1 and Chapter 1 unlocked. A quit followed by StartInMenu acts as a
 * restart, so checks made after it show what the save kept.
 */
using System.Linq;
using GameHost;
using Quanenex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Run's output contains this text when a click names a widget it cannot press, as the
        /// locked buttons in LockedChaptersAndStagesCannotBeChosen show.
        /// </summary>
        const string NotButton = "not an active, interactable button";

        [Fact]
        public void NewGameTakesANicknameAndQuittingKeepsTheSave()
        {
            NewGameInMenu();
            Assert.Equal("MENU", Scene);
            Assert.True(GM.Data.NewGame);
            Assert.Equal((80, 50), (Save.BattlePoint, Save.Gems));
            Assert.Equal(new[] { "Gareng", "Semar" }, Save.myCard.Select(c => c.characterID));
            Assert.Equal(new[] { "1-1" }, Save.unlockedStage);
            Assert.Equal(new[] { "Chapter 1" }, Save.unlockedChapter);
            Assert.True(Active("InputNickname.NicknamePanel"));

            Run("type InputNickname.NicknameInput Budi", "click InputNickname.OkButton");
            Assert.Equal("Budi", Save.userID);
            // The unique id is the nickname, a hyphen and six capital letters or digits, such as
            // Budi-7QX2KD.
            Assert.Matches("^Budi-[A-Z0-9]{6}$", Save.uniqueID);
            Assert.False(Active("InputNickname.NicknamePanel"));
            string id = Save.uniqueID;
            Run("quit");

            // After the restart the save is no longer new, the unique id is unchanged and the
            // nickname prompt stays closed.
            StartInMenu();
            Assert.False(GM.Data.NewGame);
            Assert.Equal(id, Save.uniqueID);
            Assert.False(Active("InputNickname.NicknamePanel"));
        }

        [Fact]
        public void TheDeckIsBuiltFromTheSlotsAndACardOpensItsDetail()
        {
            NewGameInMenu();
            Assert.False(Active("InventoryUI.deckSlots[0].theObject"));
            // The deck follows click order, not inventory order: slot 1 (Semar) and then slot 0
            // (Gareng) give Semar, Gareng, shown with coin costs 30 and 25.
            Run("click InventoryUI.slots[1].deckButton", "click InventoryUI.slots[0].deckButton");
            Assert.Equal(new[] { "Semar", "Gareng" }, Save.usedCard);
            Assert.Equal("30", Text("InventoryUI.deckSlots[0].labelCoin"));
            Assert.Equal("25", Text("InventoryUI.deckSlots[1].labelCoin"));
            Assert.Equal("L1", Text("InventoryUI.deckSlots[1].labelLevel"));

            // Clicking a card that is already in the deck takes it out. Gareng moves up to deck
            // slot 0, the second deck slot hides, and the PvP deck follows the change.
            Run("click InventoryUI.slots[1].deckButton");
            Assert.Equal(new[] { "Gareng" }, Save.usedCard);
            Assert.Equal(new[] { "Gareng" }, Save.pvpData.pvpCard.Select(c => c.CharacterID));
            Assert.Equal("25", Text("InventoryUI.deckSlots[0].labelCoin"));
            Assert.False(Active("InventoryUI.deckSlots[1].theObject"));

            Run("click InventoryUI.slots[1].detailButton");
            Assert.True(Active("CharacterDetail.PanelCharacterDetail"));
            Assert.Equal("Semar", Text("CharacterDetail.nameLabel"));
        }

        [Fact]
        public void TheDeckHoldsNoMoreCardsThanItHasSlots()
        {
            NewGameInMenu();
            // With these six added, the inventory holds eight cards and the loop clicks every
            // slot. Only six reach the deck and the PvP deck, and Srikandi, added last, stays out.
            foreach (string id in new[] { "Petruk", "Bagong", "Bima", "Arjuna", "Gatotkaca", "Srikandi" })
                Save.myCard.Add(new SavedCard(id, 1, 0));
            for (int i = 0; i < 8; i++) Run("click InventoryUI.slots[" + i + "].deckButton");
            Assert.Equal(6, Save.usedCard.Count);
            Assert.DoesNotContain("Srikandi", Save.usedCard);
            Assert.Equal(6, Save.pvpData.pvpCard.Count);
            Assert.True(Active("InventoryUI.deckSlots[5].theObject"));
        }

        [Fact]
        public void AnUpgradeInTheDetailShowsInTheSlotsAndThePvpDeck()
        {
            NewGameInMenu();
            // The card goes into the deck first, so the PvP deck holds exactly one card to check
            // after the upgrade.
            Run("click InventoryUI.slots[0].deckButton", "click InventoryUI.slots[0].detailButton", "click CharacterDetail.upgradeButton");
            Assert.Equal(2, Save.myCard[0].level);
            // The new level shows in the inventory slot, in the deck slot and in the PvP deck, and
            // the frame count restarts at 0.
            Assert.Equal(("L2", "0/2"), (Text("InventoryUI.slots[0].labelLevel"), Text("InventoryUI.slots[0].labelFrame")));
            Assert.Equal("L2", Text("InventoryUI.deckSlots[0].labelLevel"));
            Assert.Equal(2, Save.pvpData.pvpCard.Single().level);
        }

        [Fact]
        public void AStageShowsBothDecksAndTheFightButtonLoadsMain()
        {
            NewGameInMenu();
            Run("type InputNickname.NicknameInput Budi", "click InputNickname.OkButton",
                "click InventoryUI.slots[0].deckButton", "click MapUI.chapterButtons[0].button");
            Assert.Equal("1-1", Text("MapUI.stageLabels[0]"));
            Run("click MapUI.stageButtons[0]");
            Assert.Equal("1-1", GM.Stages.currentStage.StageID);
            Assert.True(Active("FightUI.FightPanel"));
            Assert.Equal(("Budi", "Buto Ijo"), (Text("FightUI.PlayerNameLabel"), Text("FightUI.EnemyNameLabel")));
            Assert.Equal(("L1", "25"), (Text("FightUI.teamCard[0].labelLevel"), Text("FightUI.teamCard[0].labelCoin")));
            Assert.False(Active("FightUI.teamCard[1].theObject"));
            Assert.Equal(("L1", "40"), (Text("FightUI.enemyCard[2].labelLevel"), Text("FightUI.enemyCard[2].labelCoin")));
            Assert.False(Active("FightUI.enemyCard[3].theObject"));

            Run("click FightUI.CancelButton");
            Assert.False(Active("FightUI.FightPanel"));
            // The fight button opens the loading panel before MAIN is reached. In MAIN the panel
            // waits for a tap, which closes it and leaves time running at normal speed.
            Run("click MapUI.stageButtons[0]", "click FightUI.FightButton");
            Assert.True(Active("LoadingManager.LoadingPanel"));
            Assert.True(Host.RunUntilScene("MAIN"));
            Assert.Equal("Touch to continue !", Text("LoadingManager.LoadingText"));
            Run("tap");
            Assert.False(Active("LoadingManager.LoadingPanel"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void ATapWhileMainLoadsLeavesTheLoadingScreenUp()
        {
            NewGameInMenu();
            Run("click InventoryUI.slots[0].deckButton", "click MapUI.chapterButtons[0].button", "click MapUI.stageButtons[0]");
            // The fight handler is called directly and a mouse press is set for the next engine
            // tick, so the press lands while MAIN is still loading. The panel must survive that
            // press and close only on the later tap.
            Host.Find("FightUI.FightButton").GetComponent<Button>().onClick.Invoke();
            Input.SetMouseButtonDown(0);
            EngineLoop.Tick();
            Assert.True(Host.RunUntilScene("MAIN"));
            Assert.True(Active("LoadingManager.LoadingPanel"));
            Run("tap");
            Assert.False(Active("LoadingManager.LoadingPanel"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void LockedChaptersAndStagesCannotBeChosen()
        {
            NewGameInMenu();
            // Chapter 2 is still locked, so the click is refused and no stage panel opens.
            Assert.Contains(NotButton, Run("click MapUI.chapterButtons[1].button"));
            Assert.False(Active("MapUI.StagePanel"));
            Run("click MapUI.chapterButtons[0].button");
            Assert.Equal("1-2", Text("MapUI.stageLabels[1]"));
            Assert.False(Active("MapUI.stageButtons[2]"));
            Assert.Contains(NotButton, Run("click MapUI.stageButtons[1]"));
            Assert.False(Active("FightUI.FightPanel"));
        }

        [Fact]
        public void AnotherChapterShowsOnlyItsOwnStages()
        {
            NewGameInMenu();
            Save.unlockedChapter.Add("Chapter 2");
            Run("quit");
            StartInMenu();
            // The quit and restart start the menu from a save that already has Chapter 2. Opening
            // chapter 1 first checks that its second stage entry does not stay behind once chapter
            // 2 shows its single stage.
            Run("click MapUI.chapterButtons[0].button", "click MapUI.chapterButtons[1].button");
            Assert.Equal("2-1", Text("MapUI.stageLabels[0]"));
            Assert.False(Active("MapUI.stageButtons[1]") || Active("MapUI.stageLabels[1]"));
        }
    }
}
