/*
 * Shows a chest's prizes in a pop-up. OpenChestPopUpPanel resets the card slots, fills one slot
 * for each prize card, shows or hides the gem, BP, XP and trophy blocks according to the prize's
 * flags, and then refreshes the inventory UI. The pop-up button fires the animator's open trigger
 * to reveal the rewards. The close button fires the close trigger and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex {
    /// <summary>
    /// One card won from a chest: the frame count shown on its slot, its sprite, and whether to
    /// show the new label.
    /// </summary>
    [System.Serializable]
    public class cardReward {
        public int frame;
        public Sprite icon;
        public bool isNew;
    }

    /// <summary>
    /// The UI pieces of one card slot in the pop-up.
    /// </summary>
    [System.Serializable]
    public class cardPop {
        public GameObject cardObject;
        public GameObject labelNew;
        public Text labelFrame;
        public Image icon;
    }

    public class ChestReward : BaseClass {
        public GameObject ChestPopUpPanel;
        public Button ChestPopUpButton;
        public Button chestCloseButton;

        /// <summary>
        /// Fixed set of slots, filled by index, so there must be at least as many slots as cards in
        /// any prize.
        /// </summary>
        public cardPop[] cardReward;

        public GameObject gemReward;
        public Text gemLabel;

        public GameObject battlePointReward;
        public Text bpLabel;

        public GameObject xpReward;
        public Text xpLabel;

        public GameObject trophyReward;
        public Text trophyLabel;

        public Animator animController;

        void Start () {
            ChestPopUpButton.onClick.AddListener (ShowReward);
            chestCloseButton.onClick.AddListener (CloseReward);
        }

        public void OpenChestPopUpPanel (chestPrize thePrize) {
            ChestPopUpPanel.SetActive (true);

            // Hides every slot and its new label first, so slots left from a larger earlier prize
            // don't stay visible.
            for (int i = 0; i < cardReward.Length; i++) {
                cardReward[i].cardObject.SetActive (false);
                cardReward[i].labelNew.SetActive (false);
            }

            Debug.Log (thePrize.cards.Count);
            for (int i = 0; i < thePrize.cards.Count; i++) {
                cardReward[i].cardObject.SetActive (true);
                cardReward[i].icon.sprite = thePrize.cards[i].icon;
                cardReward[i].labelFrame.text = thePrize.cards[i].frame.ToString ();

                if (thePrize.cards[i].isNew) {
                    cardReward[i].labelNew.SetActive (true);
                }
            }

            // Each extra reward block is set on or off explicitly, so nothing from the previous
            // chest carries over.
            if (thePrize.gem) {
                gemReward.SetActive (true);
                gemLabel.text = thePrize.gemAmount.ToString ();
            } else {
                gemReward.SetActive (false);
            }

            if (thePrize.bp) {
                battlePointReward.SetActive (true);
                bpLabel.text = thePrize.bpAmount.ToString ();
            } else {
                battlePointReward.SetActive (false);
            }

            if (thePrize.xp) {
                xpReward.SetActive (true);
                xpLabel.text = thePrize.xpAmount.ToString ();
            } else {
                xpReward.SetActive (false);
            }

            if (thePrize.trophy) {
                trophyReward.SetActive (true);
                trophyLabel.text = thePrize.trophyAmount.ToString ();
            } else {
                trophyReward.SetActive (false);
            }

            ChestPopUpPanel.SetActive (true);
            UI.InventoryUI.RefreshInventory ();
        }

        public void ShowReward () {
            // Only sets the animator trigger, because the content was already filled in
            // OpenChestPopUpPanel.
            animController.SetTrigger ("open");
        }

        public void CloseReward () {
            animController.SetTrigger ("close");
            ChestPopUpPanel.SetActive (false);
        }

    }
}
