/*
 * Archer tower parameters parsed from a string dictionary, with totals that apply the archer
 * upgrade bonuses for a given upgrade level. The upgrade table is taken once from the inherited
 * UpgradeUnitData and cached, or replaced by an empty table if that data is not archer data.
 * Damage and range scale by one plus a percent, and cost drops by a percent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Data;

namespace LocalData
{
	public class ArcherTowerData : BaseTowerData
	{
		int cost;

		int sellCost;

		UpgradeArcherTowerData upgradeData;

		public ArcherTowerData()
		{

		}

		public int Cost
        {
            get
            {
				return cost;
			}
        }

		public int SellCost
        {
			get
			{
				return sellCost;
			}
		}

		public float GetCostReducedPercent(int levelUpgrade)
        {
			return UpgradeData.GetCostReducedPercent(levelUpgrade);
		}

		/// <summary>
		/// Gets the upgrade data.
		/// </summary>
		/// <value>The upgrade data.</value>
		UpgradeArcherTowerData UpgradeData
        {
			get
            {
				if(upgradeData == null)
                {
					upgradeData = this.UpgradeUnitData as UpgradeArcherTowerData;

					if(upgradeData == null)
                    {
						upgradeData = new UpgradeArcherTowerData();
					}
				}

				return upgradeData;
            }
        }

		/// <summary>
		/// Example: max ranged damage 20 with a damage percent of 0.5 gives 20 * 1.5 = 30. The unit
		/// level argument is ignored.
		/// </summary>
		public override float GetTotalMaxRangeDamage(int levelUnit = 0, int levelUpgrade = 0)
		{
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
		public int GetTotalCost(int levelUnit = 0, int levelUpgrade = 0)
		{
			// Example: cost 90 with a 0.25 reduction gives 90 * 0.75 = 67.5, which the int cast
			// truncates to 67.
			return (int)(Cost * (1f - UpgradeData.GetCostReducedPercent(levelUpgrade)));
		}

		public int GetTotalSellCost(int levelUnit = 0, int levelUpgrade = 0)
        {
			// Both levels are ignored, and the parsed sell cost is returned unchanged.
			return sellCost;
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

			// Keys that are absent leave their fields at the previous values. int.Parse throws on
			// non-numeric text.
			if(data == null)
            {
				return;
            }

            if(data.ContainsKey("cost"))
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
