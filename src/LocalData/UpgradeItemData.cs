/*
 * Stores the star count for each upgrade level of an item, along with the upgrade type it belongs
 * to. ParseData reads the base item fields first and then collects the "level_k" entries into an
 * ordered list. The index-based getters read from that list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

namespace LocalData
{
    public class UpgradeItemData : BaseItemData
    {
        /// <summary>
        /// Star entries in the order their level keys were found. The list is null until ParseData
        /// runs.
        /// </summary>
        List<UpgradeData> list;
        Data.UpgradeType upgradeType;
        public Data.UpgradeType UpgradeType { get { return upgradeType; }}

        /// <summary>
        /// Returns 0 when nothing has been parsed or the index is past the end.
        /// </summary>
        public int GetStarFromIndex(int index)
        {
            if (list != null && index < list.Count)
                return list[index].Star;
            return 0;
        }

        public UpgradeData GetDataFromIndex(int index)
        {
            if (list != null && index < list.Count)
                return list[index];
            return null;
        }

        /// <summary>
        /// It checks the keys level_0 to level_(MaxLevelUpgrade-1). A missing key is skipped rather
        /// than padded, so the list closes up. For example, with only level_0 and level_2 present,
        /// index 1 holds level_2's stars. int.Parse throws on non-numeric text.
        /// </summary>
        public void ParseData(Dictionary<string, string> data, Data.UpgradeType upgradeType)
        {
            base.ParseData(data);

            this.upgradeType = upgradeType;
            
            //for each upgrade level, parse star number
            list = new List<UpgradeData>();
            for (int k = 0; k < BaseData.Instance.configUpgrade.MaxLevelUpgrade; k++)
            {
                if (data.ContainsKey("level_" + k))
                {
                    UpgradeData newUpgradeData = new UpgradeData(int.Parse(data["level_" + k]));
                    list.Add(newUpgradeData);
                }
            }
        }

		#region upgadre item data

		public class UpgradeData : BaseItemData
		{
			int star;
			public UpgradeData(int star)
			{
				this.star = star;
			}

			public int Star { get { return star; } }
		}
		#endregion
    }
}
