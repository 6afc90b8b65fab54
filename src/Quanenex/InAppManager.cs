/*
 * Maps each store button to an index in UI.Shop.Product, asks BillingStore to buy that product's
 * ID and, when the purchase returns true, runs the matching grant: a chest for indices 0 to 2,
 * gems for 3 to 8. A failed purchase shows a short notification and grants nothing.
 */
using System;
using Billing;
using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// Store purchases. ShopUI.Product holds the product IDs: the three treasures first, then the
    /// six gem packs.
    /// </summary>
    public class InAppManager : BaseClass
    {
        /// <summary>
        /// Gem amounts by pack, in pack order; pack n reads entry n-1.
        /// </summary>
        static readonly int[] GemPackAmount =
        {
            ShopUI.HARGA_BP1, ShopUI.HARGA_BP2, ShopUI.HARGA_BP3,
            ShopUI.HARGA_BP4, ShopUI.HARGA_BP5, ShopUI.HARGA_BP6
        };

        public void BuyTreasure1() { BuyProduct(0, () => UI.Shop.OpenPremiumChest()); }
        public void BuyTreasure2() { BuyProduct(1, () => UI.Shop.OpenSuperPremiumChest()); }
        public void BuyTreasure3() { BuyProduct(2, () => UI.Shop.OpenUltraPremiumChest()); }

        public void BuyGemPack1() { BuyGemPack(1); }
        public void BuyGemPack2() { BuyGemPack(2); }
        public void BuyGemPack3() { BuyGemPack(3); }
        public void BuyGemPack4() { BuyGemPack(4); }
        public void BuyGemPack5() { BuyGemPack(5); }
        public void BuyGemPack6() { BuyGemPack(6); }

        void BuyGemPack(int pack)
        {
            // Pack n is product 2+n, so pack 1 buys product 3 and grants HARGA_BP1 gems.
            BuyProduct(2 + pack, () => GM.Inventory.addGems(GemPackAmount[pack - 1]));
        }

        void BuyProduct(int index, Action grant)
        {
            if (BillingStore.Purchase(UI.Shop.Product[index].productID))
                grant();
            else
                GM.Notif.ShowNotification("Purchase failed !", 2f);
        }
    }
}
