/*
 * Shows one character's stats in a detail panel and lets the player spend Battle Points or gems on
 * frames and level upgrades. GetCharacterDetail loads the stats into the private stats field,
 * fills every label and records the frame currency in MataUang. UpgradeCharacter and BuyFrame read
 * those fields and parse their prices back out of the button labels, so GetCharacterDetail has to
 * run before either button is clicked. After a successful purchase, both call GetCharacterDetail
 * again to redraw the panel and ask the inventory UI to refresh. Idle models are switched on per
 * character according to the owned level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex {
    /// <summary>
    /// Pairs a character ID with the idle models that can be shown for it. GetCharacterDetail
    /// matches CharacterID against the ID passed to it.
    /// </summary>
    [System.Serializable]
    public class IdleCharacter {
        public string CharacterID;
        /// <summary>
        /// Index 0 is the model shown when the character isn't owned. For an owned character, the
        /// last entry in list order whose level is at or below the owned level is shown, so with
        /// entries in ascending level order that is the highest level reached.
        /// </summary>
        public List<CharacterIdleLevel> Model;
    }

    /// <summary>
    /// One idle model and the character level from which it may be shown.
    /// </summary>
    [System.Serializable]
    public class CharacterIdleLevel {
        public int level;
        public GameObject theObject;
    }

    public class CharacterDetail : BaseClass {

        public GameObject PanelCharacterDetail;

        [Header ("Stats Info")]
        public Text nameLabel;
        public Text jobLabel;
        public Text healthLabel;
        public Text damageLabel;
        public Text attackSpeedLabel;
        public Text moveSpeedLabel;
        public Text reduceDamageLabel;
        public Text spawnCostLabel;
        public Text spawnTimeLabel;
        public Text populationLabel;

        [Header ("Khusus")]
        public Text ActionSpeedLabel;
        public Text ActionCapacityLabel;

        [Header ("Upgradeable")]
        public Text levelLabel;
        public GameObject[] Star;
        public Text labelFrame;
        public Text rareCategoryLabel;

        [Header ("Button")]
        public Button upgradeButton;
        public Text upgradeButtonLabel;

        public Button buyFrameButton;
        public Text buyFrameLabel;

        public Button closeButton;

        public GameObject iconBPFrame;
        public GameObject iconGemFrame;

        [Header ("Misc")]
        public Image frameBar;
        public GameObject effectEvolution;
        public List<IdleCharacter> IdleChar = new List<IdleCharacter> ();

        /// <summary>
        /// Holds whatever character GetCharacterDetail loaded last. UpgradeCharacter and BuyFrame
        /// act on its ID and rank.
        /// </summary>
        CharacterStatsValue stats;
        /// <summary>
        /// Currency for the next frame purchase. It is filled through the ref argument of
        /// getFrameCost in GetCharacterDetail, and BuyFrame and the frame icons read it.
        /// </summary>
        JenisMataUang MataUang;

        void Start () {
            closeButton.onClick.AddListener (ClosePanel);
            upgradeButton.onClick.AddListener (UpgradeCharacter);
            buyFrameButton.onClick.AddListener (BuyFrame);
        }

        public void OpenPanel () {
            PanelCharacterDetail.SetActive (true);
        }

        public void ClosePanel () {
            PanelCharacterDetail.SetActive (false);
        }

        /// <summary>
        /// The level cap by rank is Biasa 30, Langka 20, Lagenda 10 and Jawara 5, and any other
        /// rank leaves the cap at 1. The upgrade goes through only when the level is below the cap,
        /// enough frames are owned and enough BP is held. It then raises the level, spends BP and
        /// frames, and redraws the panel.
        /// </summary>
        public void UpgradeCharacter () {
            int maxLevel = 1;

            if (stats.Rank == CharacterRank.Biasa)
                maxLevel = 30;
            if (stats.Rank == CharacterRank.Langka)
                maxLevel = 20;
            if (stats.Rank == CharacterRank.Lagenda)
                maxLevel = 10;
            if (stats.Rank == CharacterRank.Jawara)
                maxLevel = 5;

            // The BP price is read back from the label that GetCharacterDetail wrote, so the shown
            // price and the charge are the same number. int.Parse throws if the label text isn't
            // numeric.
            int bpCost = int.Parse (upgradeButtonLabel.text);
            int lvl = GM.Resources.getCharacterInventoryLevel (stats.ID);
            // Frames needed for the step from the current level, looked up by rank and level.
            int requireFrame = GM.Resources.getNextUpgradeFrame (stats.Rank, lvl);

            if (lvl < maxLevel) {
                if (GM.Resources.getCharacterFrameInventory (stats.ID) >= requireFrame) {
                    if (GM.Inventory.BattlePoint >= bpCost) {
                        GM.Resources.IncreaseCharacterInventoryLevel (stats.ID);
                        GM.Inventory.decreaseBP (bpCost);
                        GM.Resources.decreaseCharacterInventoryFrame (stats.ID, requireFrame);
                        GetCharacterDetail (stats.ID);
                        UI.InventoryUI.RefreshInventory ();
                    } else {
                        GM.Notif.ShowNotification (GM.Language.GetLocalizedText ("NotEBP"), 2f);
                    }
                } else {
                    GM.Notif.ShowNotification (GM.Language.GetLocalizedText ("NotEFrame"), 2f);
                }
            } else {
                // At or above the cap, the purchase buttons are hidden and no message is shown.
                upgradeButton.gameObject.SetActive (false);
                buyFrameButton.gameObject.SetActive (false);
            }
        }

        public void BuyFrame () {

            // Charges the label price in whichever currency GetCharacterDetail recorded, then
            // records one more frame purchase for the character. The redraw asks getFrameCost
            // again with the new purchase count, which updates both the price and the currency.
            if (MataUang == JenisMataUang.BP) {
                int value = int.Parse (buyFrameLabel.text);
                if (GM.Inventory.BattlePoint >= value) {
                    GM.Resources.addCharacterInventoryFrameBuyTimes (stats.ID);
                    GM.Inventory.decreaseBP (value);
                    GetCharacterDetail (stats.ID);
                } else {
                    GM.Notif.ShowNotification (GM.Language.GetLocalizedText ("NotEBP"), 2f);
                }
            } else {
                int value = int.Parse (buyFrameLabel.text);
                if (GM.Inventory.Gems >= value) {
                    GM.Resources.addCharacterInventoryFrameBuyTimes (stats.ID);
                    GM.Inventory.decreaseGems (value);
                    GetCharacterDetail (stats.ID);
                } else {
                    GM.Notif.ShowNotification (GM.Language.GetLocalizedText ("NotEGems"), 2f);
                }
            }
            // Runs whether or not the purchase succeeded.
            UI.InventoryUI.RefreshInventory ();
        }

        /// <summary>
        /// Lower values read as faster. For example, 0.5 gives Fast, 1.5 gives Normal and 2 or more
        /// gives Slow. A negative value matches no branch and returns an empty string.
        /// </summary>
        public string getAttackSpeed (float value) {
            string moveString = string.Empty;

            if (value >= 0 && value < 1) {
                moveString = "Fast";
            } else if (value >= 1 && value < 2) {
                moveString = "Normal";
            } else if (value >= 2) {
                moveString = "Slow";
            }
            return moveString;
        }

        /// <summary>
        /// Runs in the opposite direction to getAttackSpeed: 3 or more gives Fast, 2 up to 3 gives
        /// Normal, and 0 up to 2 gives Slow. A negative value returns an empty string.
        /// </summary>
        public string getMoveSpeed (float value) {
            string moveString = string.Empty;

            if (value >= 3) {
                moveString = "Fast";
            } else if (value >= 2 && value < 3) {
                moveString = "Normal";
            } else if (value >= 0 && value < 2) {
                moveString = "Slow";
            }
            return moveString;
        }

        /// <summary>
        /// Fills the whole panel for one character: rank stars and cap, stats scaled by the owned
        /// level, labels that depend on the character type, purchase controls for owned cards, and
        /// the idle model.
        /// </summary>
        public void GetCharacterDetail (string _CharacterID) {
            stats = GM.Resources.GetCharacterStats (_CharacterID);
            int lvl = GM.Resources.getCharacterInventoryLevel (_CharacterID);

            // Clears every star first. The rank branches below touch only Star[0] to Star[2], so
            // Star needs at least three entries, and any extra entries stay off.
            for (int i = 0; i < Star.Length; i++) {
                Star[i].SetActive (false);
            }

            // max level
            int maxLevel = 0;

            // maxLevel starts at 0 and stays 0 for a rank no branch covers, which then shows as
            // lvl/0. Biasa gets one star, Langka gets two, and Lagenda and Jawara get three.
            if (stats.Rank == CharacterRank.Biasa) {
                maxLevel = 30;
                Star[0].SetActive (true);
                Star[1].SetActive (false);
                Star[2].SetActive (false);
            }
            if (stats.Rank == CharacterRank.Langka) {
                maxLevel = 20;
                Star[0].SetActive (true);
                Star[1].SetActive (true);
                Star[2].SetActive (false);
            }
            if (stats.Rank == CharacterRank.Lagenda) {
                maxLevel = 10;
                Star[0].SetActive (true);
                Star[1].SetActive (true);
                Star[2].SetActive (true);
            }
            if (stats.Rank == CharacterRank.Jawara) {
                maxLevel = 5;
                Star[0].SetActive (true);
                Star[1].SetActive (true);
                Star[2].SetActive (true);
            }

            healthLabel.text = stats.Health.ToString ();
            // Health compounds for each level above 1, with each step adding HealthMultiplier
            // times the running value. For example, base 100 with multiplier 0.1 at level 3 goes
            // 100, 110, 121, and the result is rounded for display.
            if (lvl > 1) {

                float newHealth = stats.Health;
                for (int i = 1; i < lvl; i++) {
                    newHealth += newHealth * stats.HealthMultiplier;
                }
                healthLabel.text = Mathf.Round (newHealth).ToString ();
            }

            damageLabel.text = stats.ActionValue.ToString ();
            // Damage compounds the same way with ActionValueMultiplier. For example, base 20 with
            // 0.5 at level 2 shows 30.
            if (lvl > 1) {
                float newDamage = stats.ActionValue;
                for (int i = 1; i < lvl; i++) {
                    newDamage += newDamage * stats.ActionValueMultiplier;
                }
                damageLabel.text = Mathf.Round (newDamage).ToString ();
            }

            nameLabel.text = stats.ID;
            jobLabel.text = stats.Type.ToString ();
            attackSpeedLabel.text = getAttackSpeed (stats.ActionSpeed);
            moveSpeedLabel.text = getMoveSpeed (stats.MoveSpeed);

            // ReduceDamage is treated as a fraction, so 0.25 shows as 25%.
            reduceDamageLabel.text = (stats.ReduceDamage * 100.0f) + "%";

            spawnCostLabel.text = stats.CoinUsage.ToString ();
            spawnTimeLabel.text = stats.Cooldowns.ToString ();
            populationLabel.text = stats.Population.ToString ();

            rareCategoryLabel.text = stats.Rank.ToString ();

            // Collectors relabel the two action rows for mining. Every other type shows attack
            // wording.
            if (stats.Type == CharacterType.Collector) {
                ActionSpeedLabel.text = GM.Language.GetLocalizedText ("MiningSpeed");
                ActionCapacityLabel.text = GM.Language.GetLocalizedText ("MiningCapacity");
            } else {
                ActionSpeedLabel.text = GM.Language.GetLocalizedText ("AttackSpeed");
                ActionCapacityLabel.text = GM.Language.GetLocalizedText ("DamageCapacity");
            }

            // Only owned cards get level, frame progress and purchase controls.
            if (GM.Resources.isCardExist (stats.ID)) {
                upgradeButton.gameObject.SetActive (true);
                buyFrameButton.gameObject.SetActive (true);
                levelLabel.text = lvl + "/" + maxLevel;
                labelFrame.text = GM.Resources.getCharacterFrameInventory (_CharacterID) + "/" + GM.Resources.getNextUpgradeFrame (stats.Rank, lvl);
                upgradeButtonLabel.text = GM.Resources.getUpgradeBpCost (stats.Rank, lvl).ToString ();
                // getFrameCost prices the next frame from the rank and the number of earlier
                // purchases, and writes the currency into MataUang through ref.
                buyFrameLabel.text = GM.Resources.getFrameCost (stats.Rank, GM.Resources.getCharacterInventoryFrameBuyTimes (stats.ID), ref MataUang).ToString ();
                // Casting to float before dividing lets the bar fill fractionally, so 3 of 6
                // frames gives 0.5. Unity clamps fillAmount to the range 0 to 1.
                frameBar.fillAmount = (float) GM.Resources.getCharacterFrameInventory (_CharacterID) / GM.Resources.getNextUpgradeFrame (stats.Rank, lvl);

                iconBPFrame.SetActive (false);
                iconGemFrame.SetActive (false);

                if (MataUang == JenisMataUang.BP) {
                    iconBPFrame.SetActive (true);
                    iconGemFrame.SetActive (false);
                } else {
                    iconGemFrame.SetActive (true);
                    iconBPFrame.SetActive (false);
                }

            } else {
                // Unowned cards hide both purchase buttons and both currency icons, and clear the
                // level and frame displays.
                iconBPFrame.SetActive (false);
                iconGemFrame.SetActive (false);
                upgradeButton.gameObject.SetActive (false);
                buyFrameButton.gameObject.SetActive (false);
                levelLabel.text = string.Empty;
                labelFrame.text = string.Empty;
                frameBar.fillAmount = 0;
            }

            // Show model berdasarkan level
            for (int i = 0; i < IdleChar.Count; i++) {
                // Hides every idle model of every character before one is picked to show.
                for (int j = 0; j < IdleChar[i].Model.Count; j++) {
                    IdleChar[i].Model[j].theObject.SetActive (false);
                }
            }

            for (int i = 0; i < IdleChar.Count; i++) {
                // Only the entry whose CharacterID equals the requested ID is used.
                if (IdleChar[i].CharacterID == _CharacterID) {
                    if (GM.Resources.isCardExist (stats.ID)) {
                        int tmplvl = GM.Resources.getCharacterInventoryLevel (_CharacterID);
                        for (int j = 0; j < IdleChar[i].Model.Count; j++) {
                            // Each qualifying model hides all the others and shows itself, so the
                            // last qualifying entry is the one left visible.
                            if (IdleChar[i].Model[j].level <= tmplvl) {
                                for (int k = 0; k < IdleChar[i].Model.Count; k++) {
                                    IdleChar[i].Model[k].theObject.SetActive (false);
                                }
                                IdleChar[i].Model[j].theObject.SetActive (true);
                            }
                        }
                    } else {
                        // An unowned character shows its first model, so Model must have at least
                        // one entry for any listed character.
                        IdleChar[i].Model[0].theObject.SetActive (true);
                    }
                    // Stops at the first matching entry, so later entries with the same ID are
                    // ignored.
                    break;
                }
            }
        }
    }
}
