/*
 * Shop row for summoning runes. On top of the ShopItemData fields, it parses rate values, the
 * bag-expansion cost and size, a per-expansion cost step and an item taken in exchange, all from
 * its own columns. SummonSpent builds its cost from the inherited id, price and spent type.
 * GetExpandSpentItem combines the expansion cost, the slots per expansion, the step and a global
 * default bag size into the cost of the next expansion.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LocalData
{
    public class RuneSummomItemData : ShopItemData
    {
        private List<float> rates;

        private RewardItemData expand;
        private RewardItemData expand_number;
        private RewardItemData item_change;
        private int expand_increment;

        public RuneSummomItemData(Dictionary<string, string> data)
        {
            ParseData(data);
        }

        public List<float> Rates
        {
            get
            {
                // Created on first read. ParseData appends to it through this getter, so each
                // parse adds its values after any already stored.
                if (rates == null)
                {
                    rates = new List<float>();
                }
                return rates;
            }
        }

        //how much for expand bag
        private RewardItemData ExpandSpent
        {
            get
            {
                // A default entry has quantity 0, which makes GetExpandSpentItem return null when
                // no "expand" column was parsed.
                if (expand == null)
                {
                    expand = new RewardItemData();
                }
                return expand;
            }
        }

        //how much item for expand
        public RewardItemData ExpandReward
        {
            get
            {
                if (expand_number == null)
                {
                    expand_number = new RewardItemData();
                }
                return expand_number;
            }
        }

        public RewardItemData SummonSpent
        {
            get
            {
                // Builds a new object on each read, and the cast truncates the float price toward
                // zero, so 99.9 becomes 99.
                return new RewardItemData()
                {
                    Id = id,
                    Quantity = (int)price,
                    Type = itemBuyType
                };
            }
        }

        public RewardItemData ItemChange
        {
            // item_change is set only when the row has an "item_chance" column. The getter copies
            // its three values into a new object each time.
            get
            {
                return new RewardItemData()
                {
                    Id = item_change.Id,
                    Quantity = item_change.Quantity,
                    Type = item_change.Type
                };
            }
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data == null)
            {
                return;
            }

            #region PARSE COMMON DATA

            //rate
            if (data.ContainsKey("rate"))
            {
                char splitSymbol = '@';
                string[] strings = data["rate"].Split(splitSymbol);
                if (strings != null)
                {
                    for (int i = 0; i < strings.Length; i++)
                    {
                        Rates.Add(float.Parse(strings[i]));
                    }
                }
            }

            //expand 
            if (data.ContainsKey("expand"))
            {
                expand = ParseRewardItemData(data["expand"]);
            }

            //expand_number
            if (data.ContainsKey("expand_number"))
            {
                expand_number = ParseRewardItemData(data["expand_number"]);
            }

            if (data.ContainsKey("expand_increment"))
            {
                expand_increment = int.Parse(data["expand_increment"]);
            }

            if (data.ContainsKey("item_chance"))
            {
                item_change = ParseRewardItemData(data["item_chance"]);
            }
            #endregion
        }

        public RewardItemData GetExpandSpentItem(int numberLimitBagCurrent)
        {
            var expandSpent = ExpandSpent;

            // A base cost of 0 or less returns null, which also covers rows without an "expand"
            // column.
            int total = expandSpent.Quantity;
            if (total <= 0)
            {
                return null;
            }

            // Reads the default bag size from the global config singleton, so that config must be
            // loaded before this call.
            var defaultMaxBagRune = Data.BaseData.Instance.config.RuneFirstLimitNumber;
            // Slot counts at or below the default bag size clamp to 0, so the first expansion
            // costs just the base amount.
            numberLimitBagCurrent = Mathf.Max(numberLimitBagCurrent - defaultMaxBagRune, 0);

            // Bag slots added past the default, divided by the slots per expansion and rounded;
            // Mathf.Round rounds halves to even. With base 10, increment 5 and 10 slots per
            // expansion, 20 extra slots give -(10 + 2*5) = -20.
            int roundNumber = (int)Mathf.Round(numberLimitBagCurrent / (float)ExpandReward.Quantity);

            return new RewardItemData()
            {
                Id = expandSpent.Id,
                Quantity = -(total + roundNumber * expand_increment),
                Type = expandSpent.Type
            };
        }

        private RewardItemData ParseRewardItemData(string valueString)
        {
            // An empty column gives null. Otherwise the value needs at least three '@'-separated
            // integers, or indexing throws IndexOutOfRangeException.
            if (string.IsNullOrEmpty(valueString))
            {
                return null;
            }

            var temp = valueString.Split('@');

            var itemExpand = new RewardItemData();

            itemExpand.Id = int.Parse(temp[0]);
            itemExpand.Quantity = int.Parse(temp[1]);
            itemExpand.Type = int.Parse(temp[2]);
            return itemExpand;
        }
    }
}
