/*
 * Upgrade holds the saved level for one upgrade id. UpgradeItem reads a config row into per-level
 * UpgradeData entries: each "level_i" key, for i below MaxLevelUpgrade, gives that level's star
 * cost. Money.RefreshData sums such costs to find the stars already spent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    [System.Serializable]
    public class Upgrade : BaseItem
    {
        [JsonProperty("l")]
        public int Level;
        public Upgrade(int id, int level): base() { 
            Id = id;
            Level = level;
        }

        public override void InsertData(BaseItem data)
        {
            base.InsertData(data);
            var temp = data as Upgrade;
            if (temp == null) return;
            Level = temp.Level;
        }
    }


    public class UpgradeData : BaseItem
    {
        /// <summary>
        /// Star cost parsed from the matching "level_i" value.
        /// </summary>
        public int star;
        public string name;
        public string description;
        public ImageType imgType;

        public UpgradeData() : base() { }
    }

    public class UpgradeItem : BaseItem
    {
        public List<UpgradeData> list;
        public UpgradeType upgradeType;
        public UpgradeItem() : base() { }
        /// <summary>
        /// Levels missing from the row are skipped, so a list index matches the level only when
        /// there are no gaps. With only level_0 and level_2 present, index 1 holds level 2.
        /// int.Parse throws on a value that is not a number.
        /// </summary>
        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            list = new List<UpgradeData>();
            for (int i = 0; i < BaseData.Instance.configUpgrade.MaxLevelUpgrade; ++i)
            {
                if (data.ContainsKey("level_" + i))
                {
                    var item = new UpgradeData();
                    item.star = int.Parse(data["level_" + i]);
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// Does the same parsing, and also records the upgrade type and stamps the given image type
        /// onto each level entry.
        /// </summary>
        public void ParseData(Dictionary<string, string> data, UpgradeType upgradeType, ImageType imageType)
        {
            base.ParseData(data);
            this.upgradeType = upgradeType;
            list = new List<UpgradeData>();
            for (int i = 0; i < BaseData.Instance.configUpgrade.MaxLevelUpgrade; ++i)
            {
                if (data.ContainsKey("level_" + i))
                {
                    var item = new UpgradeData();
                    item.star = int.Parse(data["level_" + i]);
                    item.imgType = imageType;
                    list.Add(item);
                }
            }
        }
    }
}
