/*
 * Combines a barracks squad with a single archer that shoots enemies in range and can cast a
 * skill. The range callbacks keep enemyInSight and pass the current target to myArcher. Update
 * casts skill 0 when it is learned and ready and the tower is not silenced; otherwise it fires a
 * normal shot. Both paths are gated by readyToAttack and timed by rangedAttackSpeed. InitData
 * reads the elf data at key 0. It applies the barracks upgrade level to soldier stats and the
 * archer upgrade level to ranged stats, cost and skill discounts.
 */
using DarkTonic.MasterAudio;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
	public class ElfSentinelTower : BarrackTower, HasRangeUnit
	{
		public enum AI_STATE
		{
			NONE,
			ATTACK,
			SKILL
		}

		/// <summary>
		/// Base interval between archer shots, read from data; InitTower copies it into
		/// rangedAttackSpeed.
		/// </summary>
		public float maxRangedAttackSpeed;

		public float rangedAttackSpeed;

		public range myRange;

		public Archer myArcher;

		public AI_STATE AIState;

		protected bool readyToAttack;

		public void OnDetectEnemyInRange(BaseUnit enemy)
		{
			enemyInSight.Add(enemy);
			if (!target)
			{
				target = enemy;
				// The archer's target is kept in step with the tower's, both here and when the
				// target leaves range.
				myArcher.target = enemy;
				AIState = AI_STATE.ATTACK;
			}
		}

		public void OnEnemyGetOutRange(BaseUnit enemy)
		{
			enemyInSight.Remove(enemy);
			if (enemy.gameObject.GetInstanceID() == target.gameObject.GetInstanceID())
			{
				target = null;
				target = FindTarget();
				myArcher.target = target;
				if (target == null)
				{
					AIState = AI_STATE.NONE;
				}
				else
				{
					AIState = AI_STATE.ATTACK;
				}
			}
		}

		public override void InitTower(TowerPointController tpc)
		{
			base.InitTower(tpc);
			readyToAttack = true;
			myRange.myCircle.radius = maxAttackRange;
			rangedAttackSpeed = maxRangedAttackSpeed;
			myArcher.minRangedDamage = minRangedDamage;
			myArcher.maxRangedDamage = maxRangedDamage;
			myArcher.maxCritChance = maxCritChance;
			myArcher.maxCritDamage = maxCritDamage;
			// The archer gets the tower's ranged stats and a back-reference to the tower before
			// Init, along with the vector to the point's default position.
			myArcher.myTower = this;
			myArcher.Init(myPoint.defaultPos - myTransform.position);
		}

		public override void OnUpgradeSkill(int id)
		{
			mySkills[id].level++;
			if (id == 1)
			{
				for (int i = 0; i < currentSoldiers.Count; i++)
				{
					// Only skill 1 affects soldiers, and it sets the level of each soldier's first
					// own skill.
					currentSoldiers[i].myOwnSkill[0].level = mySkills[id].level;
				}
			}
		}

		protected BaseUnit FindTarget()
		{
			if (enemyInSight.Count == 0)
			{
				return null;
			}
			return enemyInSight[0];
		}

		protected void ReadyToAttack()
		{
			readyToAttack = true;
		}

		protected void SkillCooldown0()
		{
			mySkills[0].isReady = true;
		}

		private void Update()
		{
			if (AIState == AI_STATE.ATTACK && canAttack && readyToAttack)
			{
				if (!isSilent && CheckSkillCondition())
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlayArcherCast();
					myArcher.myAnim.SetTrigger(ConstantAnim.SKILL0);
					// Clearing readyToAttack stops the normal shot below from also firing this
					// frame. The cast uses the ranged interval, then a cooldown indexed by the
					// skill's current level.
					readyToAttack = false;
					mySkills[0].isReady = false;
					Invoke("ReadyToAttack", rangedAttackSpeed);
					Invoke("SkillCooldown0", mySkills[0].skill.cooldown[mySkills[0].level]);
				}
				if (readyToAttack)
				{
					myArcher.BeginAttack(target);
					readyToAttack = false;
					Invoke("ReadyToAttack", rangedAttackSpeed);
				}
			}
		}

		public virtual bool CheckSkillCondition()
		{
			// A level below 0 means the skill has not been learned.
			if (mySkills[0].level < 0)
			{
				return false;
			}
			if (!mySkills[0].isReady)
			{
				return false;
			}
			return true;
		}

		public override void InitData()
		{
			int savedLevel = level;
			int savedBranch = branch;
			// Level and branch are zeroed so the lookup uses key 0 whatever the tower's level;
			// they are restored at the end.
			level = (branch = 0);
			LocalData.ElfSentinelTowerData localData = Data.BaseData.Instance.GetLocalData<LocalData.ElfSentinelTowerData>(Data.LocalDataType.ElfBarrack, level + branch);
			if (localData == null)
			{
				return;
			}
			int id = localData.Id;
			int levelUpgrade = Data.BaseUser.Instance.InfoData.GetLevelUpgrade(Data.UpgradeType.Barrack);
			InitBaseTowerData(localData, levelUpgrade);
			timeTrainNewSoldier = localData.GetTotalTimeTrainNewSoldier(id, levelUpgrade);
			cost = localData.Cost;
			sellValue = localData.SellCost;
			rallyRange = localData.RallyRange;
			mySoldier.InitBaseTowerData(localData, levelUpgrade);
			// The soldier id is fixed at 5 here, unlike the level + branch id in BarrackTower.
			mySoldier.id = 5;
			// Ranged damage, attack range, cost and skill discounts use the archer upgrade level;
			// health and training time above use the barracks level.
			int archerLevelUpgrade = Data.BaseUser.Instance.InfoData.GetLevelUpgrade(Data.UpgradeType.Archer);
			maxRangedAttackSpeed = localData.RangedAttackSpeed;
			maxRangedDamage = localData.GetTotalMaxRangeDamage(id, archerLevelUpgrade);
			minRangedDamage = localData.GetTotalMinRangeDamage(id, archerLevelUpgrade);
			maxAttackRange = localData.GetTotalAttackRange(id, archerLevelUpgrade);
			sellValue = localData.SellCost;
			// Cost is overwritten here with the archer-upgraded total, replacing the base cost set
			// above.
			cost = localData.GetTotalCost(id, archerLevelUpgrade);
			for (int i = 0; i < mySkills.Count; i++)
			{
				Skill.BaseSkill skill = mySkills[i].skill;
				skill.SetPriceFromCached();

				for (int k = 0; k < 3; k++)
				{
					skill.price[k] -= (int)(skill.price[k] * localData.GetCostReducedPercent(archerLevelUpgrade));
				}
			}
			if (myArcher != null)
			{
				myArcher.SetData(localData);
			}
			level = savedLevel;
			branch = savedBranch;
			// The display name is built from the data id and the restored level + branch.
			myName = GlobalFunction.GetText("gameplay/tower_name_" + id + "_" + (level + branch));
		}

		public override void SetData(LocalData.BaseUnitData data)
		{
			base.SetData(data);
			LocalData.ElfSentinelTowerData elfSentinelTowerData = data as LocalData.ElfSentinelTowerData;
			if (elfSentinelTowerData != null)
			{
				maxRangedAttackSpeed = elfSentinelTowerData.RangedAttackSpeed;
				if (myArcher != null)
				{
					myArcher.SetData(elfSentinelTowerData);
				}
			}
		}
	}
}
