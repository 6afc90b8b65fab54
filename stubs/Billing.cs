// Stand-in for the app store's billing service (the store is not rebuilt). Every purchase
// answers unpaid; only a test's own call to PayNextPurchase makes the next one pay.
namespace Billing
{
    public static class BillingStore
    {
        static bool payNext;

        public static void PayNextPurchase()
        {
            payNext = true;
        }

        public static bool Purchase(string productId)
        {
            bool paid = payNext;
            payNext = false;
            return paid;
        }
    }
}
