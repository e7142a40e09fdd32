/*
 * Barracks tower parameters parsed from a string dictionary, plus totals that add the barracks
 * upgrade bonuses for an upgrade level. The upgrade table is resolved once from the inherited
 * UpgradeUnitData, falling back to an empty table. Health and damage scale by one plus a percent,
 * armor and resistance gain the same flat bonus, and training time drops by a flat amount.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Data;

namespace LocalData
{
	public class BarrackTowerData : BaseTowerData
	{
		float timeTrainNewSoldier;

		int cost;

		int sellCost;

		float rallyRange;

		UpgradeBarrackTowerData upgradeData;

		public BarrackTowerData()
		{

		}

		public float TimeTrainNewSoldier
        {
			get
            {
				return timeTrainNewSoldier;
            }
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

		public float RallyRange
        {
			get
            {
				return rallyRange;
            }
        }

		UpgradeBarrackTowerData UpgradeData
        {
			get
            {
				if(upgradeData == null)
                {
					upgradeData = this.UpgradeUnitData as UpgradeBarrackTowerData;

					if (upgradeData == null)
					{
						upgradeData = new UpgradeBarrackTowerData();
					}
				}

				return upgradeData;
            }
        }

		/// <summary>
		/// Example: health 200 with an hp percent of 0.25 gives 200 * 1.25 = 250.
		/// </summary>
		public override float GetTotalHealth(int levelUnit = 0, int levelUpgrade = 0)
        {
			return Health * (1 + UpgradeData.GetHpPercent(levelUpgrade));
		}
		
		public float GetTotalTimeTrainNewSoldier(int levelUnit = 0, int levelUpgrade = 0)
		{
			// This subtracts time rather than scaling it: a base of 10 minus a bonus of 2.5 gives
			// 7.5, and the result is not clamped.
			return TimeTrainNewSoldier - UpgradeData.GetTrainFaster(levelUpgrade);
		}

		public override float GetTotalArmor(int levelUnit = 0, int levelUpgrade = 0)
		{
			// Armor and resistance share one bonus, so armor 10 with a bonus of 5 gives 15.
			return Armor + UpgradeData.GetArmorResistanceBonus(levelUpgrade);
		}
		public override float GetTotalResistance(int levelUnit = 0, int levelUpgrade = 0)
		{
			return Resistance + UpgradeData.GetArmorResistanceBonus(levelUpgrade);
		}

		public override float GetTotalMaxDamage(int levelUnit = 0, int levelUpgrade = 0)
		{
			return MaxDamage * (1 + UpgradeData.GetDamagePercent(levelUpgrade));
		}
		public override float GetTotalMinDamage(int levelUnit = 0, int levelUpgrade = 0)
		{
			return MinDamage * (1 + UpgradeData.GetDamagePercent(levelUpgrade));
		}

		public override void ParseData(Dictionary<string, string> data)
		{
			base.ParseData(data);

			// Keys that are absent keep the previous field values. float.Parse reads the text
			// using the current culture.
			if (data.ContainsKey("time_train_soldier"))
			{
				timeTrainNewSoldier = float.Parse(data["time_train_soldier"]);
			}

			if (data.ContainsKey("cost"))
			{
				cost = int.Parse(data["cost"]);
			}

			if (data.ContainsKey("sell_cost"))
			{
				sellCost = int.Parse(data["sell_cost"]);
			}

			if (data.ContainsKey("rally_range"))
			{
				rallyRange = float.Parse(data["rally_range"]);
			}
		}
	}
}
