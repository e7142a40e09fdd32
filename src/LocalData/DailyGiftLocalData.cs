/*
 * Describes one daily gift row and turns it into an inventory item. ParseData adds random_id and
 * value to the base item fields. GetGift then builds either a plain item from the row or, for a
 * random rune, a rune item whose id comes from the user's daily roll-up.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;

namespace LocalData
{
    public class DailyGiftLocalData : BaseItemData
    {
        int random_id;
        int value;

        /// <summary>
        /// Any positive random_id marks the row as a random roll-up gift. Zero, a negative value or
        /// a missing key does not.
        /// </summary>
        public bool IsRandomId {
            get {
                return random_id > 0;
            }
        }

        public int Value {
            get {
                return value;
            }
        }

        #region Parse Data
        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data == null) {
                return;
            }

            if (data.ContainsKey("random_id")) {
                random_id = int.Parse(data["random_id"]);
            }

            if (data.ContainsKey("value")) {
                value = int.Parse(data["value"]);
            }
        }
        #endregion

        public Data.BaseItem GetGift()
        {
            Data.BaseItem item = null;
            // A random rune takes its id from the daily roll-up. Any
            // other row returns its own table id.
            if (ItemType == global::ItemType.Rune && IsRandomId) { // Roll Up
                // The row's value becomes the rune's star, and the level starts at 0.
                item = new Data.RuneItem() {
                    Id = Data.BaseUser.Instance.Daily.Rollup.RuneRandomId,
                    Quantity = Quantity,
                    Type = Type,
                    Star = value,
                    Level = 0
                };
            } else { // other item
                item = new Data.BaseItem() {
                    Id = this.Id,
                    Quantity = this.Quantity,
                    Type = this.Type
                };
            }
            return item;
        }
    }
}
