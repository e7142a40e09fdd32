/*
 * Extends the base item parsing with shop pricing. The price, the previous price and a trimmed
 * product ID are read from a string dictionary whenever their keys are present.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using DG.Tweening;

namespace Data
{
    public class ShopItem : BaseItem
    {
        public float price;
        public float price_previous;
        public string productID;
         
        /// <summary>
        /// Absent keys leave the fields unchanged, and a non-numeric price makes float.Parse throw.
        /// </summary>
        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data.ContainsKey("price"))
                price = float.Parse(data["price"]);

            if (data.ContainsKey("price_previous"))
                price_previous = float.Parse(data["price_previous"]);

            if (data.ContainsKey("product_id"))
                productID = data["product_id"].Trim();
        }
    }
}
