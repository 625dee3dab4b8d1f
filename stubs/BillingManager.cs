// Stand-in for the store (in-app billing). It answers unpaid: no product is purchased unless a test's own call
// to RecordPurchase says so. It holds no key and talks to no store.
using System.Collections.Generic;

namespace OBTAVEL_Prototype
{
    /// <summary>
    /// Passing `button` straight through, the enum also takes values out of range.
    /// </summary>
    public static class BillingManager
    {
        public enum Products { SKU_ADMOB }

        public delegate void PurchaseSucceeded(Products product, bool consumable);
        public static event PurchaseSucceeded OnPurchaseSucceded;

        internal static readonly HashSet<Products> purchased = new HashSet<Products>();

        public static bool IsProductPurchased(Products product)
        {
            return purchased.Contains(product);
        }

        /// <summary>For tests only: records a purchase as the store would report it.</summary>
        public static void RecordPurchase(Products product, bool consumable = false)
        {
            purchased.Add(product);
            if (OnPurchaseSucceded != null) OnPurchaseSucceded(product, consumable);
        }
    }
}
