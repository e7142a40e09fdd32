/*
 * Holds the compose, unequip and sell costs of a rune at one star count, each parsed from an
 * "id@quantity@type" column into a RewardItemData. Compose and unequip costs are handed out with
 * negated quantities to mark them as spent. The sell reward stays positive and grows with the
 * rune's level. RuneItemData keeps these rows in a list indexed by star.
 */
using System.Collections.Generic;

namespace LocalData
{
    public class RunePrice : BaseItemData
    {


        private RewardItemData compose;

        private RewardItemData unequip;

        private RewardItemData sell;

        public RunePrice(Dictionary<string, string> data)
        {
            ParseData(data);
        }

        /// <summary>
        /// Each price property falls back to 0 when its column was absent.
        /// </summary>
        public int ComposePrice
        {
            get
            {
                if (compose != null)
                    return compose.Quantity;
                return 0;
            }
        }

        public int UnequipPrice
        {
            get
            {
                if (unequip != null)
                    return unequip.Quantity;
                return 0;
            }
        }

        public int SellPrice
        {
            get
            {
                if (sell != null)
                    return sell.Quantity;
                return 0;
            }
        }

        /// <summary>
        /// Returns the sell entry's Type value, which GetSellReward uses as the reward's type.
        /// </summary>
        public int SellRequireItem
        {
            get
            {
                if (sell != null)
                    return sell.Type;
                return 0;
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

            
            //compose
            if (data.ContainsKey("compose"))
            {
                var strings = data["compose"].Split('@');
                if(strings != null)
            {
                compose = GetRewardParse(strings);
                }
            }

            //unequip
            if (data.ContainsKey("unequip"))
            {
                var strings = data["unequip"].Split('@');
                if (strings != null)
                {
                    unequip = GetRewardParse(strings);
                }
            }

            //sell
            if (data.ContainsKey("sell"))
            {
                var strings = data["sell"].Split('@');
                if (strings != null)
                {
                    sell = GetRewardParse(strings);
                }
            }

            #endregion
        }

        private RewardItemData GetRewardParse(string[] splits)
        {
            if (splits == null)
            {
                return null;
            }
            var price = new RewardItemData();
            // Fewer than three pieces give an entry with id, quantity and type all left at 0,
            // rather than null. Pieces beyond the third are ignored.
            if (splits.Length >= 3)
            {
                price.Id = int.Parse(splits[0]);
                price.Quantity = int.Parse(splits[1]);
                price.Type = int.Parse(splits[2]);
            }
            return price;
        }

        public RewardItemData GetSellReward(int level)
        {
            // A sell price of 50 at level 3 gives quantity 53 with id 0. A missing sell column
            // gives a quantity equal to the level and a type of 0.
            return new RewardItemData()
            {
                Id = 0,
                Quantity = SellPrice + level,
                Type = SellRequireItem
            };
        }

        public RewardItemData GetComposeSpentItem()
        {
            if (compose == null)
            {
                return null;
            }
            // A "5@100@2" compose column yields id 5, quantity -100, type 2. A new object is
            // returned on each call, so callers may change it without touching the stored entry.
            return new RewardItemData()
            {
                Id = compose.Id,
                Quantity = -compose.Quantity,
                Type = compose.Type
            }; ;
        }

        public RewardItem GetUnEquipRequireItem()
        {
            if (unequip == null)
            {
                return null;
            }
            // Returns a RewardItem rather than a RewardItemData, with a negated quantity just like
            // the compose cost.
            return new RewardItem()
            {
                Id = unequip.Id,
                Quantity = -unequip.Quantity,
                Type = unequip.Type
            };
        }
    }
}
