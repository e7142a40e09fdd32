using System;
using System.Collections;
using System.Collections.Generic;
using Billing;

namespace IAPTD2
{
    /// <summary>
    /// The game's real-money purchases: it registers the products of the shop tables with the store, buys them and reads
    /// their prices.
    /// </summary>
    public class IAPManager : Singleton<IAPManager>
    {
        // product id -> consumable
        private readonly Dictionary<string, bool> productIDs = new Dictionary<string, bool>();

        public void ClearConsumableProductIDs()
        {
            List<string> consumables = new List<string>();
            foreach (KeyValuePair<string, bool> product in productIDs)
            {
                if (product.Value)
                {
                    consumables.Add(product.Key);
                }
            }
            foreach (string id in consumables)
            {
                productIDs.Remove(id);
            }
        }

        /// <summary>
        /// Adds the product ids of a list of LocalData.ShopItemData; rows without one are not sold for money.
        /// </summary>
        public void AddProductIDs(IList items)
        {
            if (items == null)
            {
                return;
            }
            foreach (object item in items)
            {
                LocalData.ShopItemData shopItem = item as LocalData.ShopItemData;
                if (shopItem != null && !string.IsNullOrEmpty(shopItem.ProductID))
                {
                    productIDs[shopItem.ProductID] = shopItem.IsConsumable;
                }
            }
        }

        public void Init()
        {
            Store.Initialize(productIDs.Keys);
        }

        /// <summary>
        /// Calls back true when the store reports the product paid.
        /// </summary>
        public void Buy(string productId, Action<bool> callback)
        {
            Store.Purchase(productId, callback);
        }

        /// <summary>
        /// The store's localised price of the product, or "" when the store has none.
        /// </summary>
        public string GetPriceById(string productId)
        {
            return Store.GetPrice(productId) ?? string.Empty;
        }
    }
}
