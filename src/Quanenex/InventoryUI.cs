/*
 * Draws the owned-card slots and deck slots from the save and lets each owned card open its detail
 * panel or toggle in and out of the deck. Every deck change goes through RefreshInventory, which
 * rebuilds the PVP card list from usedCard with current levels and then redraws; Start only
 * redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    /// <summary>
    /// The owned cards and the battle deck (SaveData.usedCard). The PVP deck follows the battle deck.
    /// </summary>
    public class InventoryUI : BaseClass
    {
        public List<inventorySlot> slots = new List<inventorySlot>();
        public List<fightCard> deckSlots = new List<fightCard>();

        void Start()
        {
            showCards();
        }

        public void RefreshInventory()
        {
            SaveData data = GM.Data.SaveData;
            // Rebuilt from scratch, so the PVP deck matches usedCard in order and count, each card
            // paired with its current level.
            data.pvpData.pvpCard.Clear();
            for (int i = 0; i < data.usedCard.Count; i++)
            {
                data.pvpData.pvpCard.Add(new PVPCard(data.usedCard[i], GM.Resources.getCharacterInventoryLevel(data.usedCard[i])));
            }
            showCards();
        }

        void showCards()
        {
            SaveData data = GM.Data.SaveData;
            // All slots are hidden first, so slots past the card count show no leftover card.
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].theObject.SetActive(false);
            }
            // Cards beyond the slot count are not shown.
            for (int i = 0; i < data.myCard.Count && i < slots.Count; i++)
            {
                // Copied to a per-iteration local, so each button's listener keeps its own card ID
                // rather than the last one.
                string id = data.myCard[i].characterID;
                CharacterStatsValue stats = GM.Resources.GetCharacterStats(id);
                slots[i].theObject.SetActive(true);
                slots[i].icon.sprite = stats.Icon;
                slots[i].labelLevel.text = "L" + data.myCard[i].level;
                // Shows fragments over the amount needed for the next upgrade, for example "3/10".
                slots[i].labelFrame.text = data.myCard[i].fragment + "/" + GM.Resources.getNextUpgradeFrame(stats.Rank, data.myCard[i].level);
                // Clearing first keeps redraws from stacking handlers; otherwise one click would
                // toggle the card once per earlier redraw.
                slots[i].detailButton.onClick.RemoveAllListeners();
                slots[i].detailButton.onClick.AddListener(() => OpenDetail(id));
                slots[i].deckButton.onClick.RemoveAllListeners();
                slots[i].deckButton.onClick.AddListener(() => ToggleDeck(id));
            }

            for (int i = 0; i < deckSlots.Count; i++)
            {
                deckSlots[i].theObject.SetActive(false);
            }
            for (int i = 0; i < data.usedCard.Count && i < deckSlots.Count; i++)
            {
                deckSlots[i].theObject.SetActive(true);
                deckSlots[i].icon.sprite = GM.Resources.GetCharacterIcon(data.usedCard[i]);
                deckSlots[i].labelLevel.text = "L" + GM.Resources.getCharacterInventoryLevel(data.usedCard[i]);
                deckSlots[i].labelCoin.text = GM.Resources.GetCharacterGoldUsage(data.usedCard[i]).ToString();
            }
        }

        public void OpenDetail(string id)
        {
            UI.CharacterDetail.GetCharacterDetail(id);
            UI.CharacterDetail.OpenPanel();
        }

        /// <summary>
        /// A card in the deck is removed; otherwise it is added only while the deck is smaller than
        /// deckSlots, so a full deck ignores the click but is still redrawn.
        /// </summary>
        public void ToggleDeck(string id)
        {
            List<string> deck = GM.Data.SaveData.usedCard;
            if (deck.Contains(id))
                deck.Remove(id);
            else if (deck.Count < deckSlots.Count)
                deck.Add(id);
            RefreshInventory();
        }
    }
}
