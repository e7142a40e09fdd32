/*
 * Runs an archer tower that tracks the enemies its range trigger reports, holds one target and
 * fires by switching between its archers. OnDetectEnemyInRange and OnEnemyGetOutRange keep
 * enemyInSight up to date and move AIState between NONE and ATTACK. Update fires only when the
 * state, canAttack, stun and readyToAttack all allow it. It then clears readyToAttack and
 * schedules ReadyToAttack after attackSpeed seconds. InitTower must run first, because it sets
 * canAttack, readyToAttack and the range radius, and copies the tower's stats to the archers.
 * InitData and SetData fill in cost, sell value and stats from local data.
 */
using DarkTonic.MasterAudio;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
	public class ArcherTower : BaseTower, HasRangeUnit
	{
		public enum AI_STATE
		{
			NONE,
			ATTACK,
			SKILL
		}

		public Archer[] myArchers;

		public AI_STATE AIState;

		protected bool readyToAttack;

		protected int currentArcher;

		public range myRange;

		/// <summary>
		/// Only an enemy seen while no target is held becomes the target; later arrivals wait in
		/// enemyInSight.
		/// </summary>
		public virtual void OnDetectEnemyInRange(BaseUnit enemy)
		{
			enemyInSight.Add(enemy);
			if (!target)
			{
				target = enemy;
				AIState = AI_STATE.ATTACK;
			}
		}

		public virtual void OnEnemyGetOutRange(BaseUnit enemy)
		{
			enemyInSight.Remove(enemy);
			// Enemies are matched by instance ID. When the leaving enemy was the target,
			// FindTarget takes the front of enemyInSight, or the tower goes idle if the list is
			// empty.
			if (enemy.gameObject.GetInstanceID() == target.gameObject.GetInstanceID())
			{
				target = null;
				target = FindTarget();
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

		private void Update()
		{
			if (AIState == AI_STATE.ATTACK && canAttack && !isStun && readyToAttack)
			{
				myArchers[currentArcher].BeginAttack(target);
				// currentArcher toggles between 0 and 1, so only the first two archers take turns,
				// in the order 0, 1, 0, 1.
				if (currentArcher == 0)
				{
					currentArcher = 1;
				}
				else
				{
					currentArcher = 0;
				}
				readyToAttack = false;
				Invoke("ReadyToAttack", attackSpeed);
			}
		}

		public override void InitTower(TowerPointController point)
		{
			base.InitTower(point);
			canAttack = true;
			readyToAttack = true;
			myRange.myCircle.radius = maxAttackRange;
			for (int i = 0; i < myArchers.Length; i++)
			{
				myArchers[i].minRangedDamage = minRangedDamage;
				myArchers[i].maxRangedDamage = maxRangedDamage;
				myArchers[i].maxAttackRange = maxAttackRange;
				// Each archer gets double the tower's maxAttackSpeed; with two archers
				// alternating, each one shoots on every second tower cycle.
				myArchers[i].maxAttackSpeed = maxAttackSpeed * 2f;
				myArchers[i].maxCritChance = maxCritChance;
				myArchers[i].maxCritDamage = maxCritDamage;
				// Each archer is initialised with the vector from the tower to its point's default
				// position.
				myArchers[i].Init(myPoint.defaultPos - myTransform.position);
			}
		}

		public override void OnUpgrade(int branch)
		{
			
			// Fetches the next-level tower with the same id for the chosen branch, places it here,
			// rebinds the tower point to it and initialises it; only then is this tower
			// deactivated and pooled.
			ArcherTower archerTower = (ArcherTower)SingletonMonoBehaviour<TowerSpawner>.Instance.GetTower(id, level + 1, branch);
			archerTower.myTransform.position = myTransform.position;
			myPoint.myTower = archerTower;
			archerTower.InitTower(myPoint);
			OnInactive();
		}

		public override void OnUpgradeSkill(int id)
		{
			mySkills[id].level++;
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

		public override void InitData()
		{
			base.InitData();
			// Local data is keyed by level + branch, so level 2 branch 1 and level 3 branch 0 read
			// the same entry (key 3).
			LocalData.ArcherTowerData localData = Data.BaseData.Instance.GetLocalData<LocalData.ArcherTowerData>(Data.LocalDataType.Archer, level + branch);
			int levelUpgrade = Data.BaseUser.Instance.InfoData.GetLevelUpgrade(Data.UpgradeType.Archer);
			if (localData != null)
			{
				int id = localData.Id;
				InitBaseTowerData(data:localData, levelUpgrade:levelUpgrade);
				cost = localData.GetTotalCost(id, levelUpgrade);
				sellValue = localData.GetTotalSellCost(id, levelUpgrade);
				for (int i = 0; i < mySkills.Count; i++)
				{
					Skill.BaseSkill skill = mySkills[i].skill;
					skill.SetPriceFromCached();

					// Prices are reset from the cache before the discount, so repeated calls do
					// not stack reductions. The first three prices are each cut and truncated to
					// int: 200 with a 0.15 reduction becomes 200 - 30 = 170.
					for (int k = 0; k < 3; k++)
					{
						skill.price[k] -= (int)(skill.price[k] * localData.GetCostReducedPercent(levelUpgrade));
					}
				}
			}
		}

		public override void SetData(LocalData.BaseUnitData data)
		{
			base.SetData(data);
			if (data is LocalData.ArcherTowerData)
			{
				LocalData.ArcherTowerData archerTowerData = data as LocalData.ArcherTowerData;
				cost = archerTowerData.Cost;
				sellValue = archerTowerData.SellCost;
			}
		}

	}
}
