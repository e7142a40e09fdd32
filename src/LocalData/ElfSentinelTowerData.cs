/*
 * Extends the barrack tower data with ranged stats scaled by an archer upgrade table. The barrack
 * upgrade table is stored in the inherited UpgradeUnitData. Ranged damage, range and cost multiply
 * the parsed values by the upgrade percentages for the given upgrade level, and levelUnit is not
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LocalData
{
    public class ElfSentinelTowerData : BarrackTowerData {
        private float rangedAttackSpeed;
        UpgradeArcherTowerData upgradeData;

        public float RangedAttackSpeed { get { return rangedAttackSpeed; } }

        #region Upgrade
        /// <summary>
        /// Prefers an archer table set directly. Otherwise it casts the inherited table, and it
        /// falls back to an empty table so callers never get null.
        /// </summary>
        private UpgradeArcherTowerData UpgradeData
        {
            get
            {
                if (upgradeData == null)
                {
                    upgradeData = UpgradeUnitData as UpgradeArcherTowerData;
                    if (upgradeData == null)
                    {
                        upgradeData = new UpgradeArcherTowerData();
                    }
                }
                return upgradeData;
            }
        }
        #endregion

        public override float GetTotalMaxRangeDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            // For example, ranged damage 20 with a 0.1 damage percent gives 20 × 1.1 = 22.
            return MaxRangedDamage * (1 + UpgradeData.GetDamagePercent(levelUpgrade));
        }

        public override float GetTotalMinRangeDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            return MinRangedDamage * (1 + UpgradeData.GetDamagePercent(levelUpgrade));
        }

        public override float GetTotalAttackRange(int levelUnit = 0, int levelUpgrade = 0)
        {
            return AttackRange * (1 + UpgradeData.GetRangePercent(levelUpgrade));
        }

        public int GetTotalCost(int levelUnit = 0, int levelUpgrade = 0) {
            // For example, cost 100 with a 0.25 reduction gives 75. The int cast truncates, so 99
            // × 0.75 = 74.25 becomes 74.
            return (int)(Cost * (1 - UpgradeData.GetCostReducedPercent(levelUpgrade)));
        }

        internal float GetCostReducedPercent(int levelUpgrade)
        {
            return UpgradeData.GetCostReducedPercent(levelUpgrade);
        }

        public void SetUpgradeArcherData(UpgradeArcherTowerData upgradeArcherData)
        {
            upgradeData = upgradeArcherData;
        }

        public void SetUpgradeBarrackData(UpgradeBarrackTowerData upgradeBarrackData)
        {
            UpgradeUnitData = upgradeBarrackData;
        }

        public override void ParseData(Dictionary<string, string> data) {
            base.ParseData(data);
            if (data == null) {
                return;
            }
            // The sheet key bow_attack_speed fills RangedAttackSpeed; without it the value stays
            // 0.
            if (data.ContainsKey("bow_attack_speed")) {
                rangedAttackSpeed = float.Parse(data["bow_attack_speed"]);
            }
        }
    }
}
