/*
 * Runs a shop screen where players spend gems on battle points and card chests, start in-app
 * purchases for gem packs and treasures, and claim free gems, battle points and chests on a timer.
 * Start wires each button array to a listener by index, then pays out any pending battle reward
 * held in GM.Stages, and finally refreshes the three free-item timers. Every purchase checks
 * GM.Inventory.Gems, grants the goods, takes the gems and shows a notification or a chest popup
 * through UI.Chest. The free items share one pattern: a saved "last claimed" time, a cooldown
 * length in seconds and a tutorial flag decide whether index 0 of the matching button array is
 * clickable, and a coroutine counts the rest down on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Quanenex
{
	public class ShopUI : BaseClass
	{
		public List<ProductItem> Product;
		/// <summary>
		/// Gem prices of the five paid chests, used by BuyChestListener for ids 1 to 5 in this
		/// order.
		/// </summary>
		public const int HARGA_CHEST_BASIC = 50;
		public const int HARGA_CHEST_PREMIUM = 100;
		public const int HARGA_CHEST_SUPER_PREMIUM = 200;
		public const int HARGA_CHEST_ULTRA_PREMIUM = 300;
		public const int HARGA_CHEST_WARRIOR = 400;
		/// <summary>
		/// Gem prices of battle point packs 1 to 6, matched to BuyBattlePointListener ids 1 to 6;
		/// each pack gives four times the battle points of the one before it.
		/// </summary>
		public const int HARGA_BP1 = 10;
		public const int HARGA_BP2 = 30;
		public const int HARGA_BP3 = 100;
		public const int HARGA_BP4 = 340;
		public const int HARGA_BP5 = 1110;
		public const int HARGA_BP6 = 3620;

		/// <summary>
		/// Each array is indexed by shop slot, and the index becomes the id passed to its listener;
		/// slot 0 of the gem, battle point and chest arrays is the free item whose clickable state
		/// the Refresh methods control.
		/// </summary>
		public Button[] hotShopButton;
		public Button[] gemShopButton;
		public Button[] battlePointShopButton;
		public Button[] chestShopButton;
		public GameObject ConfirmationBuyPopUp;

		/// <summary>
		/// Seconds left before the free gems can be claimed again, recomputed from the saved time
		/// by RefreshFreeGem and then lowered each frame by the countdown coroutine.
		/// </summary>
		[HideInInspector]
		public float FreeGemRemainingCooldown;
		public Text coldownFreeGem;
		/// <summary>
		/// Length of the free gem cooldown in seconds, set in the Inspector.
		/// </summary>
		public float FreeGemTimer;
		/// <summary>
		/// Holds the running countdown coroutine.
		/// </summary>
		IEnumerator IEStartFreeGems;

		[HideInInspector]
		public float FreeBPRemainingCooldown;
		public Text coldownFreeBP;
		public float FreeBPTimer;
		IEnumerator IEStartFreeBP;

		[HideInInspector]
		public float FreeChestRemainingCooldown;
		public Text coldownFreeChest;
		public float FreeChestTimer;
		IEnumerator IEStartFreeChest;

		/// <summary>
		/// Start relies on every button array being filled in the Inspector: the hot shop needs at
		/// least three buttons, and the gem, battle point and chest arrays each need a slot 0 for
		/// the Refresh methods.
		/// </summary>
		private void Start()
		{
			hotShopButton[0].onClick.AddListener(GM.IAP.BuyTreasure1);
			hotShopButton[1].onClick.AddListener(GM.IAP.BuyTreasure2);
			hotShopButton[2].onClick.AddListener(GM.IAP.BuyTreasure3);
			
			for (int i = 0; i < gemShopButton.Length; i++)
			{	
				// Copying the loop index into a local gives each lambda its own id; capturing i
				// directly would leave every button calling the listener with the final loop
				// value.
				int id = i;
				gemShopButton[i].onClick.AddListener(() => { shopGemPackListener(id); });
			}

			for (int i = 0; i < battlePointShopButton.Length; i++)
			{
				int id = i;
				battlePointShopButton[i].onClick.AddListener(() => { BuyBattlePointListener(id); });
			}

			for (int i = 0; i < chestShopButton.Length; i++)
			{
				int id = i;
				chestShopButton[i].onClick.AddListener(() => { BuyChestListener(id); });
			}

			// A won battle grants the card, battle points and XP here, and the popup shows them.
			if (GM.Stages.winBattle)
			{
				// Battle points and XP go into the inventory right away; the chest prize built
				// below only describes them for the popup.
				GM.Inventory.addBP (GM.Stages.Reward.BattlePoint);
				GM.Inventory.addExp(GM.Stages.Reward.Xp);

				// Reward Chest
				chestPrize chestPrize = new chestPrize ();
				// The text "empty" marks a reward with no card.
				if (GM.Stages.Reward.CharacterID != "empty")
				{
					cardReward card = new cardReward ();
					card.frame = GM.Stages.Reward.Frame;
					card.icon = GM.Resources.GetCharacterIcon (GM.Stages.Reward.CharacterID);
					// Ownership is checked before AddCardToData records the card, so isNew
					// reflects what the player held before this reward.
					if (!GM.Resources.isAlreadyHave (GM.Stages.Reward.CharacterID))
						card.isNew = true;
					chestPrize.cards.Add (card);
					GM.Resources.AddCardToData(GM.Stages.Reward.CharacterID, GM.Stages.Reward.Frame);
				}

				chestPrize.bp = false;
				// A zero amount leaves the flag false, so the popup shows only the reward kinds
				// that were actually earned.
				if (GM.Stages.Reward.BattlePoint != 0)
				{
					chestPrize.bp = true;
					chestPrize.bpAmount = GM.Stages.Reward.BattlePoint;
				}

				chestPrize.xp = false;
				if (GM.Stages.Reward.Xp != 0)
				{
					chestPrize.xp = true;
					chestPrize.xpAmount = GM.Stages.Reward.Xp;
				}

				chestPrize.trophy = false;
				if (GM.Stages.Reward.Trophy != 0) 
				{
					// Any nonzero trophy value is added to the saved PvP total, and the same
					// amount is shown in the popup.
					GM.Data.SaveData.pvpData.trophy = GM.Data.SaveData.pvpData.trophy + GM.Stages.Reward.Trophy;
					chestPrize.trophy = true;
					chestPrize.trophyAmount = GM.Stages.Reward.Trophy;
				}

				GM.Inventory.addChapterPrize (chestPrize);
				UI.Chest.OpenChestPopUpPanel (chestPrize);
				chestPrize = null;
				// Clearing the flag and the stage stops the next load of this screen from granting
				// the same rewards again.
				GM.Stages.winBattle = false;
				GM.Stages.setCurrentStage(null);
			
			}else{
				// A lost battle only pays out in PvP, with XP given and trophies applied; no card
				// or battle points are given.
				if (GM.Stages.currentStage != null){
					// A lost non-PvP stage gives nothing, and winBattle and the current stage are
					// left as they are.
					if(GM.Stages.currentStage.pvp){
						// Reward Chest
						chestPrize chestPrize = new chestPrize ();

						GM.Inventory.addExp(GM.Stages.Reward.Xp);
						chestPrize.xp = false;
						if (GM.Stages.Reward.Xp != 0)
						{
							chestPrize.xp = true;
							chestPrize.xpAmount = GM.Stages.Reward.Xp;
						}

						chestPrize.trophy = false;
						if (GM.Stages.Reward.Trophy != 0) 
						{
							GM.Data.SaveData.pvpData.trophy = GM.Data.SaveData.pvpData.trophy + GM.Stages.Reward.Trophy;
							chestPrize.trophy = true;
							chestPrize.trophyAmount = GM.Stages.Reward.Trophy;
						}

						UI.Chest.OpenChestPopUpPanel (chestPrize);
						chestPrize = null;
						GM.Stages.winBattle = false;
						GM.Stages.setCurrentStage(null);
					}
				}
			}

			// Runs on every screen load, whether or not a reward was paid, so the free buttons
			// always match the saved claim times.
			RefreshFreeStuff();
		}

		public void GetFreeGems()
		{
			// Only shows an ad; the gems themselves come from getFreeGemsAfterAds.
			GM.Ads.ShowAd(GM.Ads.ADS_ZONE_FREE_GEM);
		}
		/// <summary>
		/// Adds 10 gems, stores now as the claim time and clears the tutorial flag, then
		/// RefreshFreeGem disables the button and starts the countdown from the full FreeGemTimer.
		/// </summary>
		public void getFreeGemsAfterAds()
		{
			GM.Inventory.addGems(10);
			GM.Notif.ShowNotification(GM.Language.GetLocalizedText("buyGem", "10"), 1);

			GM.Data.SaveData.LastFreeGemsActive = System.DateTime.Now;
			GM.Data.SaveData.FreeGemsTutorial = false;
			RefreshFreeGem();
		}

		/// <summary>
		/// Id 0 is the free battle point claim: it grants 20 battle points with no gem check and no
		/// notification, then restarts the free cooldown. Ids 1 to 6 are paid packs. For example,
		/// id 2 with 30 or more gems takes HARGA_BP2 = 30 gems and adds 200 battle points; with 29
		/// gems nothing changes and the "NotEGems" message shows. An id above 6 does nothing.
		/// </summary>
		public void BuyBattlePointListener(int id)
		{
			int tmpBp;
			if (id == 0)
			{
				tmpBp = 20;
				GM.Inventory.addBP(tmpBp);

				GM.Data.SaveData.LastFreeBPActive = System.DateTime.Now;
				GM.Data.SaveData.FreeBPTutorial = false;
				RefreshFreeBP();
			}
			else if (id == 1)
			{
				// The test uses >=, so a balance exactly equal to the price is enough and leaves
				// zero gems.
				if (GM.Inventory.Gems >= HARGA_BP1)
				{
					tmpBp = 50;
					GM.Inventory.decreaseGems(HARGA_BP1);
					GM.Inventory.addBP(tmpBp);
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("buyBp", tmpBp.ToString()), 1);
				}
				else
				{
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
			else if (id == 2)
			{
				if (GM.Inventory.Gems >= HARGA_BP2)
				{
					tmpBp = 200;
					GM.Inventory.decreaseGems(HARGA_BP2);
					GM.Inventory.addBP(tmpBp);
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("buyBp", tmpBp.ToString()), 1);
				}
				else
				{
					
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
			else if (id == 3)
			{
				if (GM.Inventory.Gems >= HARGA_BP3)
				{
					tmpBp = 800;
					GM.Inventory.decreaseGems(HARGA_BP3);
					GM.Inventory.addBP(tmpBp);
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("buyBp", tmpBp.ToString()), 1);
				}
				else
				{
					
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
			else if (id == 4)
			{
				if (GM.Inventory.Gems >= HARGA_BP4)
				{
					tmpBp = 3200;
					GM.Inventory.decreaseGems(HARGA_BP4);
					GM.Inventory.addBP(tmpBp);
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("buyBp", tmpBp.ToString()), 1);
				}
				else
				{
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
			else if (id == 5)
			{
				if (GM.Inventory.Gems >= HARGA_BP5)
				{
					tmpBp = 12800;
					GM.Inventory.decreaseGems(HARGA_BP5);
					GM.Inventory.addBP(tmpBp);
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("buyBp", tmpBp.ToString()), 1);
				}
				else
				{
					
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
			else if (id == 6)
			{
				if (GM.Inventory.Gems >= HARGA_BP6)
				{
					tmpBp = 51200;
					GM.Inventory.decreaseGems(HARGA_BP6);
					GM.Inventory.addBP(tmpBp);
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("buyBp", tmpBp.ToString()), 1);
				}
				else
				{
					
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
		}

		/// <summary>
		/// Id 0 shows the free chest ad; ids 1 to 5 buy a chest for gems. For example, id 3 with
		/// 250 gems opens a super premium chest and leaves 50 gems. An id above 5 does nothing.
		/// </summary>
		public void BuyChestListener(int id)
		{
			
			if(id==0)
			{
				GM.Ads.ShowAd(GM.Ads.ADS_ZONE_FREE_CHEST);
			}
			else if(id==1)
			{
				if (GM.Inventory.Gems>=HARGA_CHEST_BASIC)
				{
					// The chest is opened and its rewards granted before the price is deducted.
					OpenBasicChest();
					GM.Inventory.decreaseGems(HARGA_CHEST_BASIC);
				}
				else
				{
					
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
			else if(id==2)
			{
				if (GM.Inventory.Gems>=HARGA_CHEST_PREMIUM)
				{
					OpenPremiumChest();
					GM.Inventory.decreaseGems(HARGA_CHEST_PREMIUM);
				}
				else
				{
					
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
			else if(id==3)
			{
				if (GM.Inventory.Gems>=HARGA_CHEST_SUPER_PREMIUM)
				{
					OpenSuperPremiumChest();
					GM.Inventory.decreaseGems(HARGA_CHEST_SUPER_PREMIUM);
				}
				else
				{
					
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
			else if(id==4)
			{
				if (GM.Inventory.Gems>=HARGA_CHEST_ULTRA_PREMIUM)
				{
					OpenUltraPremiumChest();
					GM.Inventory.decreaseGems(HARGA_CHEST_ULTRA_PREMIUM);
				}
				else
				{
					
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
			else if(id==5)
			{
				if (GM.Inventory.Gems>=HARGA_CHEST_WARRIOR)
				{
					OpenWarriorChest();
					GM.Inventory.decreaseGems(HARGA_CHEST_WARRIOR);
				}
				else
				{
					
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGems"), 2);
				}
			}
		}

		/// <summary>
		/// Id 0 routes to the free gem ad, and ids 1 to 6 start the matching in-app gem pack
		/// purchase; other ids are ignored.
		/// </summary>
		public void shopGemPackListener(int id)
		{
			if(id==0)
			{
				GetFreeGems();
			}
			else if(id==1)
			{
				GM.IAP.BuyGemPack1();
			}
			
			else if(id==2)
			{
				GM.IAP.BuyGemPack2();
			}
			
			else if(id==3)
			{
				GM.IAP.BuyGemPack3();
			}
			else if(id==4)
			{
				GM.IAP.BuyGemPack4();
			}
			else if(id==5)
			{
				GM.IAP.BuyGemPack5();
			}
			else if(id==6)
			{
				GM.IAP.BuyGemPack6();
			}
		}

		/// <summary>
		/// Gives one Normal rank card at frame 25 and 10 battle points, shows them in the chest
		/// popup, then saves now as the free chest claim time and clears the tutorial flag so
		/// RefreshFreeChest starts a new cooldown.
		/// </summary>
		public void OpenFreeChest()
		{
			int frame = 25;
			int bp = 10;

			List<CharacterStatsValue> lCards = new List<CharacterStatsValue>();

			//common reward
			lCards = GM.Resources.GetCharacterByRank(CharacterRank.Normal, 1);
			GM.Inventory.addBP(bp);
			Debug.Log(bp + " also added");

			chestPrize toChest = new chestPrize();
			// Builds the popup entries first so isNew is judged against the cards owned before
			// this chest; the loop below then records the cards.
			for (int i = 0; i < lCards.Count; i++)
			{
				cardReward carReward = new cardReward();
				carReward.frame = frame;
				carReward.icon = GM.Resources.GetCharacterIcon(lCards[i].ID);
				if (!GM.Resources.isAlreadyHave(lCards[i].ID))
					carReward.isNew = true;
				toChest.cards.Add(carReward);
			}
			for (int i = 0; i < lCards.Count; i++)
			{
				GM.Resources.AddCardToData(lCards[i].ID, frame);
				Debug.Log(lCards[i].ID + " with " + frame + " Frame, succesfully added");
			}
			Debug.Log("aha : "+toChest.cards.Count);
			toChest.bp = true;
			toChest.bpAmount = bp;

			UI.Chest.OpenChestPopUpPanel(toChest);
			
			GM.Data.SaveData.LastFreeChestsActive = System.DateTime.Now;
			GM.Data.SaveData.FreeChestTutorial = false;
			RefreshFreeChest();
		}

		/// <summary>
		/// Grants one Normal card at frame 50 and 20 battle points. It does not check or deduct
		/// gems; BuyChestListener does that.
		/// </summary>
		public void OpenBasicChest()
		{
			int frame = 50;
			int bp = 20;

			List<CharacterStatsValue> lCards = new List<CharacterStatsValue>();

			//common reward
			lCards = GM.Resources.GetCharacterByRank(CharacterRank.Normal, 1);
			GM.Inventory.addBP(bp);
			Debug.Log(bp + " also added");

			chestPrize toChest = new chestPrize();
			for (int i = 0; i < lCards.Count; i++)
			{
				cardReward carReward = new cardReward();
				carReward.frame = frame;
				carReward.icon = GM.Resources.GetCharacterIcon(lCards[i].ID);
				if (!GM.Resources.isAlreadyHave(lCards[i].ID))
					carReward.isNew = true;
				toChest.cards.Add(carReward);
			}
			for (int i = 0; i < lCards.Count; i++)
			{
				GM.Resources.AddCardToData(lCards[i].ID, frame);
				Debug.Log(lCards[i].ID + " with " + frame + " Frame, succesfully added");
			}
			toChest.bp = true;
			toChest.bpAmount = bp;

			UI.Chest.OpenChestPopUpPanel(toChest);
		}

		/// <summary>
		/// Grants two Normal cards and one Langka card at frame 50, plus 40 battle points, gathered
		/// into one list so the popup and the saved data list the cards in the same order.
		/// </summary>
		public void OpenPremiumChest()
		{
			int frame = 50;
			int bp = 40;
			List<CharacterStatsValue> lCards = new List<CharacterStatsValue>();
			List<CharacterStatsValue> lTmpCards = new List<CharacterStatsValue>();
			//common reward
			lTmpCards = GM.Resources.GetCharacterByRank(CharacterRank.Normal, 2);
			for (int i = 0; i < lTmpCards.Count; i++)
			{
				lCards.Add(lTmpCards[i]);
			}

			//rare reward
			List<CharacterStatsValue> lTmpCardsRare = new List<CharacterStatsValue>();
			lTmpCardsRare = GM.Resources.GetCharacterByRank(CharacterRank.Langka, 1);
			for (int i = 0; i < lTmpCardsRare.Count; i++)
			{
				lCards.Add(lTmpCardsRare[i]);
			}

			GM.Inventory.addBP(bp);
			Debug.Log(bp + " also added");


			chestPrize toChest = new chestPrize();
			for (int i = 0; i < lCards.Count; i++)
			{
				cardReward carReward = new cardReward();
				carReward.frame = frame;
				carReward.icon = GM.Resources.GetCharacterIcon(lCards[i].ID);
				if (!GM.Resources.isAlreadyHave(lCards[i].ID))
					carReward.isNew = true;
				toChest.cards.Add(carReward);
			}
			for (int i = 0; i < lCards.Count; i++)
			{
				GM.Resources.AddCardToData(lCards[i].ID, frame);
				Debug.Log(lCards[i].ID + " with " + frame + " Frame, succesfully added");
			}
			toChest.bp = true;
			toChest.bpAmount = bp;

			UI.Chest.OpenChestPopUpPanel(toChest);
		}

		/// <summary>
		/// Grants four Normal, two Langka and one Lagenda card at frame 50, plus 80 battle points;
		/// if a rank query returns fewer cards, the chest simply holds fewer.
		/// </summary>
		public void OpenSuperPremiumChest()
		{
			int frame = 50;
			int bp = 80;
			List<CharacterStatsValue> lCards = new List<CharacterStatsValue>();
			List<CharacterStatsValue> lTmpCards = new List<CharacterStatsValue>();
			//common reward
			lTmpCards = GM.Resources.GetCharacterByRank(CharacterRank.Normal, 4);
			for (int i = 0; i < lTmpCards.Count; i++)
			{
				lCards.Add(lTmpCards[i]);
			}

			//rare reward
			List<CharacterStatsValue> lTmpCardsRare = new List<CharacterStatsValue>();
			lTmpCardsRare = GM.Resources.GetCharacterByRank(CharacterRank.Langka, 2);
			for (int i = 0; i < lTmpCardsRare.Count; i++)
			{
				lCards.Add(lTmpCardsRare[i]);
			}

			//exclusive reward
			List<CharacterStatsValue> lTmpCardsExc = new List<CharacterStatsValue>();
			lTmpCardsExc = GM.Resources.GetCharacterByRank(CharacterRank.Lagenda, 1);
			for (int i = 0; i < lTmpCardsExc.Count; i++)
			{
				lCards.Add(lTmpCardsExc[i]);
			}

			GM.Inventory.addBP(bp);
			Debug.Log(bp + " also added");


			chestPrize toChest = new chestPrize();
			for (int i = 0; i < lCards.Count; i++)
			{
				cardReward carReward = new cardReward();
				carReward.frame = frame;
				carReward.icon = GM.Resources.GetCharacterIcon(lCards[i].ID);
				if (!GM.Resources.isAlreadyHave(lCards[i].ID))
					carReward.isNew = true;
				toChest.cards.Add(carReward);
			}
			for (int i = 0; i < lCards.Count; i++)
			{
				GM.Resources.AddCardToData(lCards[i].ID, frame);
				Debug.Log(lCards[i].ID + " with " + frame + " Frame, succesfully added");
			}
			toChest.bp = true;
			toChest.bpAmount = bp;

			UI.Chest.OpenChestPopUpPanel(toChest);
		}

		/// <summary>
		/// Grants the same card mix as the super premium chest, but at frame 100, plus 80 battle
		/// points.
		/// </summary>
		public void OpenUltraPremiumChest()
		{
			int frame = 100;
			int bp = 80;
			List<CharacterStatsValue> lCards = new List<CharacterStatsValue>();
			List<CharacterStatsValue> lTmpCards = new List<CharacterStatsValue>();
			//common reward
			lTmpCards = GM.Resources.GetCharacterByRank(CharacterRank.Normal, 4);
			for (int i = 0; i < lTmpCards.Count; i++)
			{
				lCards.Add(lTmpCards[i]);
			}

			//rare reward
			List<CharacterStatsValue> lTmpCardsRare = new List<CharacterStatsValue>();
			lTmpCardsRare = GM.Resources.GetCharacterByRank(CharacterRank.Langka, 2);
			for (int i = 0; i < lTmpCardsRare.Count; i++)
			{
				lCards.Add(lTmpCardsRare[i]);
			}

			//exclusive reward
			List<CharacterStatsValue> lTmpCardsExc = new List<CharacterStatsValue>();
			lTmpCardsExc = GM.Resources.GetCharacterByRank(CharacterRank.Lagenda, 1);
			for (int i = 0; i < lTmpCardsExc.Count; i++)
			{
				lCards.Add(lTmpCardsExc[i]);
			}

			GM.Inventory.addBP(bp);
			Debug.Log(bp + " also added");


			chestPrize toChest = new chestPrize();
			for (int i = 0; i < lCards.Count; i++)
			{
				cardReward carReward = new cardReward();
				carReward.frame = frame;
				carReward.icon = GM.Resources.GetCharacterIcon(lCards[i].ID);
				if (!GM.Resources.isAlreadyHave(lCards[i].ID))
					carReward.isNew = true;
				toChest.cards.Add(carReward);
			}
			for (int i = 0; i < lCards.Count; i++)
			{
				GM.Resources.AddCardToData(lCards[i].ID, frame);
				Debug.Log(lCards[i].ID + " with " + frame + " Frame, succesfully added");
			}
			toChest.bp = true;
			toChest.bpAmount = bp;

			UI.Chest.OpenChestPopUpPanel(toChest);
		}

		/// <summary>
		/// Grants one Jawara card at frame 10 and 200 battle points.
		/// </summary>
		public void OpenWarriorChest()
		{
			int frame = 10;
			int bp = 200;

			List<CharacterStatsValue> lCards = new List<CharacterStatsValue>();

			lCards = GM.Resources.GetCharacterByRank(CharacterRank.Jawara, 1);
			GM.Inventory.addBP(bp);
			Debug.Log(bp + " also added");


			chestPrize toChest = new chestPrize();
			for (int i = 0; i < lCards.Count; i++)
			{
				cardReward carReward = new cardReward();
				carReward.frame = frame;
				carReward.icon = GM.Resources.GetCharacterIcon(lCards[i].ID);
				if (!GM.Resources.isAlreadyHave(lCards[i].ID))
					carReward.isNew = true;
				toChest.cards.Add(carReward);
			}
			for (int i = 0; i < lCards.Count; i++)
			{
				GM.Resources.AddCardToData(lCards[i].ID, frame);
				Debug.Log(lCards[i].ID + " with " + frame + " Frame, succesfully added");
			}
			toChest.bp = true;
			toChest.bpAmount = bp;

			UI.Chest.OpenChestPopUpPanel(toChest);
		}

		/// <summary>
		/// Recomputes all three free-item timers from their saved claim times.
		/// </summary>
		public void RefreshFreeStuff()
		{
			RefreshFreeGem();
			RefreshFreeBP();
			RefreshFreeChest();
		}

		/// <summary>
		/// Remaining time is the cooldown length minus the seconds since the last claim. For
		/// example, with FreeGemTimer 3600 and a claim 1000 seconds ago, 2600 seconds remain, so
		/// the button is disabled and the countdown starts at 00:43:20. While the tutorial flag is
		/// set, the button stays usable even inside the cooldown.
		/// </summary>
		public void RefreshFreeGem()
		{
			TimeSpan timer = DateTime.Now - GM.Data.SaveData.LastFreeGemsActive;
			FreeGemRemainingCooldown = FreeGemTimer - (float)timer.TotalSeconds;
			if (FreeGemRemainingCooldown <= 0)
			{
				gemShopButton[0].interactable = true;
				coldownFreeGem.text = GM.Language.GetLocalizedText("free");
			}
			else if (GM.Data.SaveData.FreeGemsTutorial)
			{
				gemShopButton[0].interactable = true;
				coldownFreeGem.text = GM.Language.GetLocalizedText("free");
			}
			else
			{
				gemShopButton[0].interactable = false;
				IEStartFreeGems = StartFreeGemCooldown();
				StartCoroutine(IEStartFreeGems);
			}
		}

		/// <summary>
		/// Counts down once per frame by subtracting Time.deltaTime rather than reading the clock
		/// again, and writes the time left as hours, minutes and seconds. At zero it shows the
		/// "free" text, pins the value to 0 and re-enables slot 0.
		/// </summary>
		IEnumerator StartFreeGemCooldown()
		{
			while (FreeGemRemainingCooldown > 0)
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(FreeGemRemainingCooldown);
				coldownFreeGem.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				FreeGemRemainingCooldown -= Time.deltaTime;
				yield return null;
			}
			coldownFreeGem.text = GM.Language.GetLocalizedText("free");
			FreeGemRemainingCooldown = 0;
			gemShopButton[0].interactable = true;
		}

		/// <summary>
		/// Same rule as RefreshFreeGem, using the saved battle point claim time, FreeBPTimer and
		/// the battle point tutorial flag.
		/// </summary>
		public void RefreshFreeBP()
		{
			TimeSpan timer = DateTime.Now - GM.Data.SaveData.LastFreeBPActive;
			FreeBPRemainingCooldown = FreeBPTimer - (float)timer.TotalSeconds;
			if (FreeBPRemainingCooldown <= 0)
			{
				battlePointShopButton[0].interactable = true;
				coldownFreeBP.text = GM.Language.GetLocalizedText("free");
			}
			else if (GM.Data.SaveData.FreeBPTutorial)
			{
				battlePointShopButton[0].interactable = true;
				coldownFreeBP.text = GM.Language.GetLocalizedText("free");
			}
			else
			{
				battlePointShopButton[0].interactable = false;
				IEStartFreeBP = StartFreeBPCooldown();
				StartCoroutine(IEStartFreeBP);
			}
		}

		/// <summary>
		/// Counts the free battle point cooldown down each frame, then re-enables slot 0 of the
		/// battle point buttons.
		/// </summary>
		IEnumerator StartFreeBPCooldown()
		{
			while (FreeBPRemainingCooldown > 0)
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(FreeBPRemainingCooldown);
				coldownFreeBP.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				FreeBPRemainingCooldown -= Time.deltaTime;
				yield return null;
			}
			coldownFreeBP.text = GM.Language.GetLocalizedText("free");
			FreeBPRemainingCooldown = 0;
			battlePointShopButton[0].interactable = true;
		}

		/// <summary>
		/// Same rule as RefreshFreeGem, using the saved chest claim time, FreeChestTimer and the
		/// chest tutorial flag.
		/// </summary>
		public void RefreshFreeChest()
		{
			TimeSpan timer = DateTime.Now - GM.Data.SaveData.LastFreeChestsActive;
			FreeChestRemainingCooldown = FreeChestTimer - (float)timer.TotalSeconds;
			if (FreeChestRemainingCooldown <= 0)
			{
				chestShopButton[0].interactable = true;
				coldownFreeChest.text = GM.Language.GetLocalizedText("free");
			}
			else if (GM.Data.SaveData.FreeChestTutorial)
			{
				chestShopButton[0].interactable = true;
				coldownFreeChest.text = GM.Language.GetLocalizedText("free");
			}
			else
			{
				chestShopButton[0].interactable = false;
				IEStartFreeChest = StartFreeChestCooldown();
				StartCoroutine(IEStartFreeChest);
			}
		}

		/// <summary>
		/// Counts the free chest cooldown down each frame, then re-enables slot 0 of the chest
		/// buttons.
		/// </summary>
		IEnumerator StartFreeChestCooldown()
		{
			while (FreeChestRemainingCooldown > 0)
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(FreeChestRemainingCooldown);
				coldownFreeChest.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				FreeChestRemainingCooldown -= Time.deltaTime;
				yield return null;
			}
			coldownFreeChest.text = GM.Language.GetLocalizedText("free");
			FreeChestRemainingCooldown = 0;
			chestShopButton[0].interactable = true;
		}
	}
}
