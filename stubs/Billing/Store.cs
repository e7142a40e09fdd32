// Stand-in for the app store's billing service (in-app purchases for real money): the game registers its product ids and
// asks for a purchase, whose answer arrives on the frame loop. No money moves here: every purchase answers unpaid, unless a
// test's own call has set Paid. The store knows no prices unless a test puts one in Prices.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        /// <summary>
        /// Whether purchases are paid. Never set by the game; only a test's own call sets it.
        /// </summary>
        public static bool Paid;

        /// <summary>
        /// Localised prices the store reports, by product id.
        /// </summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        static readonly HashSet<string> products = new HashSet<string>();

        public static bool IsInitialized { get; private set; }

        public static void Initialize(IEnumerable<string> productIds)
        {
            products.UnionWith(productIds);
            IsInitialized = true;
        }

        /// <summary>
        /// Answers true only for a registered product while Paid is set.
        /// </summary>
        public static void Purchase(string productId, Action<bool> onDone)
        {
            bool paid = IsInitialized && Paid && productId != null && products.Contains(productId);
            Host.Post(() => onDone?.Invoke(paid));
        }

        public static string GetPrice(string productId)
        {
            return productId != null && Prices.TryGetValue(productId, out string price) ? price : null;
        }
    }
}
