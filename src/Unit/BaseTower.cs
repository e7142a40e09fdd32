/*
 * Holds the state and lifecycle shared by the tower types: placement on a TowerPointController,
 * skill levels, sell value and stats read from data. InitTower resets the unit, puts it on the
 * tower layer, sets every skill to level -1 and ready, and plays a spawn effect. It then calls the
 * SubInitTower hook for subclasses. OnSell leads to OnInactive, which moves the tower to the
 * nothing layer, disables attacking and returns it to the TowerSpawner pool.
 */
using DarkTonic.MasterAudio;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
	public class BaseTower : BaseUnit
	{
		public int branch;

		public int level;

		public BaseTower[] nextLevelTower;

		public int sellValue;

		public bool unsellable;

		public float rallyRange;

		public float maxRallyRange;

		public TowerPointController myPoint;

		public List<Skill.Skills> mySkills;

		public virtual void InitTower(TowerPointController point)
		{
			base.Init();
			gameObject.layer = ConstantLayer.tower;
			myPoint = point;
			// The rally range is reset to its maximum each time the tower is placed.
			rallyRange = maxRallyRange;
			for (int i = 0; i < mySkills.Count; i++)
			{
				// Level -1 marks a skill as not learned; OnUpgradeSkill raises it to 0 on the
				// first purchase.
				mySkills[i].level = -1;
				mySkills[i].isReady = true;
			}
			BaseEffect effect = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(7);
			effect.myTransform.position = myTransform.position;
			effect.Init();
			SubInitTower();
		}

		public virtual void InitData()
		{
		}

		public void InitBaseTowerData(LocalData.BaseUnitData data, int levelUpgrade)
		{
			if (data != null)
			{
				// Stats are looked up with the data's own Id and the player's upgrade level; null
				// data leaves every stat unchanged.
				id = data.Id;
				int unitId = this.id;
				maxHealth = data.GetTotalHealth(unitId, levelUpgrade);
				maxMoveSpeed = data.GetTotalMoveSpeed(unitId, levelUpgrade);
				maxAttackSpeed = data.GetTotalAttackSpeed(unitId, levelUpgrade);
				maxArmor = data.GetTotalArmor(unitId, levelUpgrade);
				maxResistance = data.GetTotalResistance(unitId, levelUpgrade);
				minDamage = data.GetTotalMinDamage(unitId, levelUpgrade);
				maxDamage = data.GetTotalMaxDamage(unitId, levelUpgrade);
				minRangedDamage = data.GetTotalMinRangeDamage(unitId, levelUpgrade);
				maxRangedDamage = data.GetTotalMaxRangeDamage(unitId, levelUpgrade);
				maxAttackRange = data.GetTotalAttackRange(unitId, levelUpgrade);
				// The crit chance is truncated to an int.
				maxCritChance = (int)data.GetTotalCritChance(unitId, levelUpgrade);
				maxCritDamage = data.GetTotalCritDamage(unitId, levelUpgrade);
				maxRegenRate = data.GetTotalRegentRate(unitId, levelUpgrade);
			}
		}

		public virtual void SubInitTower()
		{
		}

		public override void SelectUnit()
		{
			myPoint.OnPressed();
		}

		public virtual void OnUpgrade(int branch)
		{
		}

		public virtual void OnUpgradeSkill(int id)
		{
		}

		public virtual void OnSell()
		{
			OnInactive();
		}

		public virtual void OnInactive()
		{
			gameObject.layer = ConstantLayer.nothing;
			canAttack = false;
			SingletonMonoBehaviour<TowerSpawner>.Instance.PushTower(this);
		}

		public int GetID()
		{
			// Combines id, level and branch into one number, with MaxLevelTower slots per id: with
			// MaxLevelTower 10, id 2, level 3 and branch 1 give 20 + 3 + 1 = 24.
			return id * Data.BaseData.Instance.configUpgrade.MaxLevelTower + level + branch;
		}
	}
}
