/*
 * Holds one rune enhancement level: the level reached, a success chance, and an '@'-separated
 * price list indexed by star count. RuneItemData keeps a list of these indexed by level, and asks
 * one for its chance or for the cost of enhancing at a star count. The constructor parses the row
 * at once.
 */
using System.Collections.Generic;
using LocalData;
using UnityEngine;

namespace LocalData
{
    public class RuneEnhanceItemData : BaseItemData
    {
        private int level;
        private float chance;
        private List<int> prices;

        public RuneEnhanceItemData(Dictionary<string, string> data)
        {
            ParseData(data);
        }

        /// <summary>
        /// lv khi ngươi ra đạt đến nay, 
        /// </summary>
        public int Level
        {
            get { return level; }
        }

        /// <summary>
        /// Chance for item is 0 - 1
        /// </summary>
        public float Chance
        {
            get { return chance; }
        }

        /// <summary>
        /// mảng gia tiền để nâng cấp lên lv cao hơn
        /// </summary>
        public List<int> Prices
        {
            get
            {
                // GetEnhancePrice reads through this getter, so it sees an empty list rather than
                // null when no "price" column was parsed.
                if (prices == null)
                {
                    prices = new List<int>();
                }
                return prices;
            }
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data == null)
            {
                return;
            }
            if (data.ContainsKey("level"))
            {
                level = int.Parse(data["level"]);
            }
            if (data.ContainsKey("chance"))
            {
                chance = float.Parse(data["chance"]);
            }
            if (data.ContainsKey("price"))
            {
                char splitPriceSymbol = '@';
                // Pieces are kept in order, so "100@200@400" gives 100 for star 0, 200 for star 1
                // and 400 for star 2. An empty piece makes int.Parse throw.
                string[] splits = data["price"].Split(splitPriceSymbol);
                if (splits != null)
                {
                    prices = new List<int>();
                    for (int i = 0; i < splits.Length; i++)
                    {
                        prices.Add(int.Parse(splits[i]));
                    }
                }
            }
        }

        private int GetEnhancePrice(int star)
        {
            if (star >= 0 && star < Prices.Count)
            {
                return Prices[star];
            }
            return 0;
        }

        /// <summary>
        /// The price is negated so the item reads as a cost. With the prices above, star 1 gives
        /// quantity -200, and a star outside the list gives 0. Id is fixed at 0 and Type comes from
        /// this row.
        /// </summary>
        public RewardItemData GetEnhanceSpentItem(int star)
        {
            return new RewardItemData()
            {
                Id = 0,
                Quantity = -GetEnhancePrice(star),
                Type = Type
            };
        }
    }
}
