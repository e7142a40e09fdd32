/*
 * Base of the shop rows. It parses price, previous price, store product id, consumable flag,
 * previous quantity and the type of item spent to buy, after the BaseItemData fields. Its fields
 * are protected so bundle, gem and rune-summon rows can read or overwrite them directly, as
 * SaleBundleItemData does when it sums prices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LocalData
{
    public class ShopItemData : BaseItemData
    {
        protected float price;

        protected float price_previous;

        /// <summary>
        /// the item store can buy, not the id of item
        /// </summary>
        protected string productID;

        /// <summary>
        /// Holds the raw "spent_type" number; ItemBuyType returns it cast to ItemType.
        /// </summary>
        protected int itemBuyType;

        protected int consumable;

        protected int quantity_previous;

        public ShopItemData()
        {

        }

        /// <summary>
        /// Calls the virtual ParseData, so a subclass that uses this constructor has its override
        /// run before its own constructor body.
        /// </summary>
        public ShopItemData(Dictionary<string, string> data)
        {
			ParseData(data);
        }

        /// <summary>
        /// the current price of item
        /// </summary>
        public float Price
        {
            get { return price; }
        }

        /// <summary>
        /// the previous price of item when sale-off
        /// </summary>
        public float Price_previous
        {
            get { return price_previous; }
        }

        /// <summary>
        /// value of item before sale
        /// </summary>
        public int QuantityPrevious
        {
            get { return quantity_previous; }
        }

        public ItemType ItemBuyType
        {
            get
            {
                try
                {
                    return (ItemType)itemBuyType;
                }
                catch
                {
                    return ItemType.None;
                }
            }
        }

        public string ProductID
        {
            get { return productID; }
        }

        public bool IsConsumable
        {
            // Any value above 0 counts as consumable; 0 or a negative value does not.
            get { return consumable > 0; }
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            // Prices are parsed as floats, while consumable, quantity_previous and spent_type use
            // int.Parse, which throws FormatException on decimals.
            if (data.ContainsKey("price"))
            {
                price = float.Parse(data["price"]);
            }

            if (data.ContainsKey("price_previous"))
            {
                price_previous = float.Parse(data["price_previous"]);
            }

            if (data.ContainsKey("product_id"))
            {
                productID = data["product_id"].Trim();
            }

            if (data.ContainsKey("consumable"))
            {
                consumable = int.Parse(data["consumable"]);
            }

            if (data.ContainsKey("quantity_previous"))
            {
                quantity_previous = int.Parse(data["quantity_previous"]);
            }

            if (data.ContainsKey("spent_type"))
            {
                itemBuyType = int.Parse(data["spent_type"]);
            }
        }
    }
}
