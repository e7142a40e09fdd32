/*
 * Tower data that parses cost and sell cost and scales base attack speed, range and damage by
 * percentages from the mage upgrade data for an upgrade level. The upgrade data is resolved once
 * from UpgradeUnitData and cached, with a default instance used when the cast fails.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LocalData
{
    public class MageTowerData : BaseTowerData
    {
        private int cost;

        private int sellCost;

        private UpgradeMageTowerData upgradeData;

        public MageTowerData()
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

        private UpgradeMageTowerData UpgradeData
        {
            get
            {
                if (upgradeData == null)
                {
                    // Once cached, later changes to UpgradeUnitData are not seen by this tower.
                    upgradeData = UpgradeUnitData as UpgradeMageTowerData;
                    if (upgradeData == null)
                    {
                        upgradeData = new UpgradeMageTowerData();
                    }
                }
                return upgradeData;
            }
        }

        public override float GetTotalAttackSpeed(int levelUnit = 0, int levelUpgrade = 0)
        {
            // Unlike range and damage, the percent is subtracted here. An attack speed of 2 with a
            // 0.25 upgrade gives 2 × 0.75 = 1.5, so the stored value goes down as upgrades rise.
            return AttackSpeed * (1f - UpgradeData.GetAttackSpeedPercent(levelUpgrade));
        }

        public override float GetTotalAttackRange(int levelUnit = 0, int levelUpgrade = 0)
        {
            return AttackRange * (1f + UpgradeData.GetRangePercent(levelUpgrade));
        }

        public override float GetTotalMaxRangeDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            return MaxRangedDamage * (1f + UpgradeData.GetDamagePercent(levelUpgrade));
        }

        public override float GetTotalMinRangeDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            return MinRangedDamage * (1f + UpgradeData.GetDamagePercent(levelUpgrade));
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
        }
    }
}
