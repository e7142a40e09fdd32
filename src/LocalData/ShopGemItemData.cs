/*
 * Shop row for gems that adds an optional bonus reward, read from "item_bonus" through
 * GlobalFunction.ParseItem. The field stays null when that column is missing.
 */
using System.Collections.Generic;
namespace LocalData
{
    public class ShopGemItemData : ShopItemData
    {
        //gem will be bonus
        private RewardItemData item_bonus;

        public ShopGemItemData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            ParseData(data);
        }

        public RewardItemData ItemBonus
        {
            get { return item_bonus; }
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            // data must not be null, because ContainsKey is called on it.
            if (data.ContainsKey("item_bonus"))
            {
                item_bonus = GlobalFunction.ParseItem(data["item_bonus"]);
            }
        }
    }
}
