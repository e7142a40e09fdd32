/*
 * Tower data that parses cost, sell cost and explode range. It scales the base damage, range and
 * cost by percentages from the tower's upgrade data for a given upgrade level. The upgrade data is
 * looked up once and then cached, so every total uses the same source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LocalData
{
    public class GolemTowerData : BaseTowerData
    {
        private int cost;

        private int sellCost;

        private float explodeRange;

        private UpgradeGolemTowerData upgradeData;

        public GolemTowerData()
        {

        }

        public int Cost
        {
            get { return cost; }
        }

        public int SellCost
        {
            get { return sellCost; }
        }

        public float ExplodeRange
        {
            get { return explodeRange; }
        }

        /// <summary>
        /// On first use, casts the inherited UpgradeUnitData to the golem type. If it is null or of
        /// another type, a default UpgradeGolemTowerData is created instead, and either result is
        /// cached for later calls.
        /// </summary>
        private UpgradeGolemTowerData UpgradeData
        {
            get
            {
                if (upgradeData == null)
                {
                    upgradeData = UpgradeUnitData as UpgradeGolemTowerData;
                    if (upgradeData == null)
                    {
                        upgradeData = new UpgradeGolemTowerData();
                    }
                }
                return upgradeData;
            }
        }

        public override float GetTotalMaxRangeDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            // The upgrade percentage acts as a fraction added to 1, so a max ranged damage of 40
            // with a percent of 0.5 gives 40 × 1.5 = 60.
            return MaxRangedDamage * (1f + UpgradeData.GetDamagePercent(levelUpgrade));
        }

        public override float GetTotalMinRangeDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            return MinRangedDamage * (1f + UpgradeData.GetDamagePercent(levelUpgrade));
        }

        public override float GetTotalAttackRange(int levelUnit = 0, int levelUpgrade = 0)
        {
            return AttackRange * (1f + UpgradeData.GetRangePercent(levelUpgrade));
        }

        public int GetTotalCost(int levelUnit = 0, int levelUpgrade = 0)
        {
            // The reduction is subtracted from 1 and the int cast truncates the product toward
            // zero, so a cost of 120 with a 0.25 reduction gives 90.
            return (int)(Cost * (1f - UpgradeData.GetCostReducedPercent(levelUpgrade)));
        }

        public float GetCostReducedPercent(int levelUpgrade)
        {
            return UpgradeData.GetCostReducedPercent(levelUpgrade);
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            if (data.ContainsKey("cost"))
            {
                cost = int.Parse(data["cost"]);
            }
            if (data.ContainsKey("sell_cost"))
            {
                sellCost = int.Parse(data["sell_cost"]);
            }
            if (data.ContainsKey("damage_range"))
            {
                explodeRange = float.Parse(data["damage_range"]);
            }
        }
    }
}
