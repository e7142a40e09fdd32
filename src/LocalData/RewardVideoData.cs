/*
 * Reward row for a video reward that adds a RewardVideoType, read from "reward_type" as an int.
 * GetGift exposes the row's own Id, Type and Quantity as a separate RewardItemData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LocalData
{
    public class RewardVideoData : RewardItemData
    {
        private RewardVideoType rewardType;
        private RewardItemData gift;

        public RewardVideoData()
        {

        }

        public RewardVideoType RewardType
        {
            get { return rewardType; }
        }

        public RewardItemData GetGift()
        {
            // The copy is made on the first call and cached, so values changed after that call are
            // not reflected in the returned object.
            if (gift == null)
            {
                gift = new RewardItemData()
                {
                    Id = Id,
                    Type = Type,
                    Quantity = Quantity
                };
            }
            return gift;
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            if (data == null)
            {
                return;
            }
            #region PARSE COMMON DATA

            //reward_type
            if (data.ContainsKey("reward_type"))
            {
                rewardType = (RewardVideoType)int.Parse(data["reward_type"]);
            }

            #endregion
        }
    }
}
