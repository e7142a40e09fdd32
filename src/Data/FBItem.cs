/*
 * Reward tier data for a Facebook action. ParseData reads an '@'-separated "gift" string into a
 * list of ints, and int.Parse throws on a non-numeric piece. GetQuantityGift picks an amount by
 * index: with Gifts [10,20,30], index 5 gives 30 when canMin is true, and 0 otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Data
{
    public class FBItem : BaseItem
    {
        public List<int> Gifts;

        public override void ParseData(Dictionary<string, string> map)
        {
            base.ParseData(map);

            if (map.ContainsKey("gift"))
            {
                string[] lsGifts = map["gift"].Split('@');

                Gifts = new List<int>();
                foreach (var item in lsGifts)
                {
                    Gifts.Add(int.Parse(item));
                }
            }
        }

        public int GetQuantityGift(int index, bool canMin = false)
        {
            if (Gifts != null && index < Gifts.Count && index >= 0)
            {
                return Gifts[index];
            }
            else if(canMin && Gifts != null && Gifts.Count > 0)
            {
                return Gifts[Gifts.Count - 1];
            }

            return 0;
        }

        public ItemType GetTypeGift()
        {
            return (ItemType)Type;
        }

    }
    
}
