/*
 * Parses one quest row into its id, order, description, period and target kinds, per-target
 * counts, victim ids and rewards, and converts the rewards to BaseItem objects for callers. Id,
 * order, description and the two enum types are parsed together inside one try block. A failure
 * there is logged, the rest of that block is skipped, and parsing goes on. Counts, victims and
 * rewards are parsed after it with no catch, and the rewards depend on counts having been filled
 * first.
 */
using System.Collections.Generic;
using Data;
using LocalData;
using UnityEngine;
using System;

namespace LocalData
{
    public class QuestItemData : BaseItemData
    {
        private int order;
        private string description;
        private Quest.QUEST_TYPE questType;
        private Quest.TARGET_TYPE targetType;
        //list count khi hoàn thành quest
        private List<int> counts;
        //list id quai
        private List<int> victims;
        //list các phần phần thưởng
        private List<QuestRewardItemData> rewards;

        public QuestItemData()
        {

        }

        /// <summary>
        /// id của quets thứ tự giao nhiệm vụ
        /// </summary>
        public int Order
        {
            get { return order; }
        }

        /// <summary>
        /// mô tả của quest
        /// </summary>
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// loại nhiệm vụ: của ngày - của tuần - của tháng
        /// </summary>
        public Quest.QUEST_TYPE QuestType
        {
            get { return questType; }
        }

        /// <summary>
        /// giết quái thường hay quái boss?
        /// </summary>
        public Quest.TARGET_TYPE TargetType
        {
            get { return targetType; }
        }

        /// <summary>
        /// lấy số dương giết victim
        /// </summary>
        public List<int> Counts
        {
            get
            {
                // Counts and Victims create an empty list on first read, so callers get an empty
                // list rather than null before ParseData runs.
                if (counts == null)
                    counts = new List<int>();
                return counts;
            }
        }

        /// <summary>
        /// Id của victim
        /// </summary>
        public List<int> Victims
        {
            get
            {
                if (victims == null)
                    victims = new List<int>();
                return victims;
            }
        }

        /// <summary>
        /// Builds a new list of BaseItem copies on each call, carrying only Id, Quantity and Type.
        /// Before ParseData runs, or when there are no rewards, it returns an empty list.
        /// </summary>
        public List<BaseItem> GetRewardsConvertBaseItem()
        {
            var baseItems = new List<BaseItem>();
            if(rewards != null)
            {
                for(int i = 0; i < rewards.Count; i++)
                {
                    var baseItem = new BaseItem();
                    var rewardData = rewards[i];
                    baseItem.Id = rewardData.Id;
                    baseItem.Quantity = rewardData.Quantity;
                    baseItem.Type = rewardData.Type;
                    baseItems.Add(baseItem);
                }
            }
            return baseItems;
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data == null)
                return;

            // The three lists are replaced on each parse, so parsing a row again does not add to
            // entries from an earlier row.
            counts = new List<int>();
            victims = new List<int>();
            rewards = new List<QuestRewardItemData>();

            string questId = string.Empty;
            string countStr = string.Empty;
            string targetStr = string.Empty;
            string victimStr = string.Empty;
            string rewardStr = string.Empty;
            string typeStr = string.Empty;
            string orderStr = string.Empty;
            string descriptionStr = string.Empty;

            if (data.ContainsKey("id"))
                questId = data["id"];

            if (data.ContainsKey("count"))
                countStr = data["count"];

            if (data.ContainsKey("target"))
                targetStr = data["target"];

            if (data.ContainsKey("victim"))
                victimStr = data["victim"];

            if (data.ContainsKey("reward"))
                rewardStr = data["reward"];

            if (data.ContainsKey("type"))
                typeStr = data["type"];

            if (data.ContainsKey("order"))
                orderStr = data["order"];

            if (data.ContainsKey("description"))
                descriptionStr = data["description"];

            char[] atSymbol = new char[] { '@' };
            char[] underscore = new char[] { '_' };

            // A missing key leaves its string empty, and int.Parse or Enum.Parse then throws into
            // the catch. Because the steps run in order, a bad "order" value leaves id set but
            // skips the description and both enum types.
            try
            {
                id = int.Parse(questId);
                order = int.Parse(orderStr);

                if (!string.IsNullOrEmpty(descriptionStr))
                {
                    description = descriptionStr.Trim();
                }

                // Enum.Parse matches the column text to a member name case-sensitively, and it
                // also accepts a numeric string.
                questType = (Quest.QUEST_TYPE)System.Enum.Parse(typeof(Quest.QUEST_TYPE), typeStr);
                targetType = (Quest.TARGET_TYPE)System.Enum.Parse(typeof(Quest.TARGET_TYPE), targetStr);
            }
            catch (Exception ex)
            {
                Log.Info("[Quest] Parse data error: " + ex.Message);
            }

            if (!string.IsNullOrEmpty(countStr))
            {
                counts.Clear();
                // RemoveEmptyEntries drops blank pieces, so "3@@5" gives [3, 5]. A non-integer
                // piece throws FormatException out of ParseData, because this part is outside the
                // try block.
                string[] countSplits = countStr.Split(atSymbol, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string m in countSplits)
                {
                    counts.Add(int.Parse(m));
                }
            }

            if (!string.IsNullOrEmpty(victimStr))
            {
                victims.Clear();
                string[] monsterSplits = victimStr.Split(atSymbol, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string m in monsterSplits)
                {
                    victims.Add(int.Parse(m));
                }
            }

            rewards.Clear();
            // rewardStr is empty when the key is missing, which gives an empty array and no
            // rewards.
            string[] rewardSplits = rewardStr.Split(atSymbol, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < rewardSplits.Length; i++)
            {
                // Only reward positions below counts.Count are kept. With two counts,
                // "100_gem@2_item_7@5_gem" keeps only the first two pieces.
                if (!string.IsNullOrEmpty(rewardSplits[i]) && i < counts.Count)
                {
                    // Each piece reads as quantity_kind or quantity_item_id. "100_gem" becomes id
                    // 0, quantity 100, ItemType.Gem, and "2_item_7" becomes id 7, quantity 2,
                    // ItemType.Power. A piece with one part or any other kind is still added,
                    // without SetData being called.
                    string[] symbolSplits = rewardSplits[i].Split(underscore, System.StringSplitOptions.RemoveEmptyEntries);
                    QuestRewardItemData reward = new QuestRewardItemData();
                    var quantity = int.Parse(symbolSplits[0]);

                    int heroId = 0;
                    if (symbolSplits.Length > 1)
                    {
                        if (symbolSplits[1] == "item")
                        {
                            heroId = int.Parse(symbolSplits[2]);
                            reward.SetData(heroId, quantity, ItemType.Power);
                        }
                        else if (symbolSplits[1] == "gem")
                        {
                            reward.SetData(heroId, quantity, ItemType.Gem);
                        }
                    }
                    rewards.Add(reward);
                }
            }
        }
    }
}
