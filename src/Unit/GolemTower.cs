/*
 * Runs a rock-throwing tower that ignores flying enemies. The range callbacks skip any unit with
 * the FLY type, so such units never enter enemyInSight or become the target. Update starts an
 * attack by aiming the animator at where the target will be in 0.8 seconds and storing that target
 * in tempTarget. Attack, an override of the base unit method, then spawns a RockThrow at firePoint
 * aimed at tempTarget with the explodeRange radius. InitData and SetData fill in cost, sell value
 * and explode range from the Golem data.
 */
using DarkTonic.MasterAudio;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
	public class GolemTower : BaseTower, HasRangeUnit
	{
		public enum AI_STATE
		{
			NONE,
			ATTACK
		}

		public Transform firePoint;

		public range myRange;

		public Bullet.RockThrow myRock;

		public AI_STATE AIState;

		public float explodeRange;

		protected bool readyToAttack;

		/// <summary>
		/// The target captured when the throw starts, so the rock goes to it even if target changes
		/// before Attack runs.
		/// </summary>
		protected BaseUnit tempTarget;

		public void OnDetectEnemyInRange(BaseUnit enemy)
		{
			if (!enemy.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
			{
				enemyInSight.Add(enemy);
				if (!target)
				{
					target = enemy;
					AIState = AI_STATE.ATTACK;
				}
			}
		}

		public void OnEnemyGetOutRange(BaseUnit enemy)
		{
			if (!enemy.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
			{
				enemyInSight.Remove(enemy);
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
		}

		protected BaseUnit FindTarget()
		{
			if (enemyInSight.Count == 0)
			{
				return null;
			}
			return enemyInSight[0];
		}

		public override void InitTower(TowerPointController point)
		{
			base.InitTower(point);
			canAttack = true;
			readyToAttack = true;
			tempTarget = null;
			myRange.myCircle.radius = maxAttackRange;
			// Resets the animator's aim angle and idle state so a reused tower starts from a fixed
			// pose.
			myAnim.SetFloat("angle", -91f);
			myAnim.SetTrigger("idle");
		}

		public override void OnUpgrade(int branch)
		{
			
			GolemTower golemTower = (GolemTower)SingletonMonoBehaviour<TowerSpawner>.Instance.GetTower(id, level + 1, branch);
			golemTower.myTransform.position = myTransform.position;
			myPoint.myTower = golemTower;
			golemTower.InitTower(myPoint);
			OnInactive();
		}

		private void Update()
		{
			if (AIState == AI_STATE.ATTACK && canAttack && !isStun && readyToAttack && (bool)target)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayGolemCast();
				readyToAttack = false;
				tempTarget = target;
				// The cast assumes the target is a BaseEnemy, whose GetFuturePosition predicts
				// where it will be.
				BaseEnemy baseEnemy = (BaseEnemy)target;
				Vector3 futurePosition = baseEnemy.GetFuturePosition(0.8f);
				Vector3 vector = futurePosition - myTransform.position;
				// Aim angle in degrees from the tower to the predicted position; 57.29578 is
				// 180/π, so a point straight above gives atan2(1, 0) = π/2, which is 90 degrees.
				float num = Mathf.Atan2(vector.y, vector.x) * 57.29578f;
				myAnim.SetFloat("angle", num);
				myAnim.SetTrigger("attack");
				Invoke("ReadyToAttack", attackSpeed);
			}
		}

		protected void ReadyToAttack()
		{
			readyToAttack = true;
		}

		public override void Attack()
		{
			if ((bool)tempTarget)
			{
				// Damage is a random float from min to max + 1 with a floor of 0; min 10 and max
				// 20 give a value from 10 to 21.
				float num = UnityEngine.Random.Range(minRangedDamage, maxRangedDamage + 1f);
				if (num < 0f)
				{
					num = 0f;
				}
				Bullet.RockThrow rockThrow = (Bullet.RockThrow)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet(myRock.id);
				rockThrow.myTransform.position = firePoint.position;
				// The 0.8 here matches the prediction time used when aiming in Update.
				rockThrow.Init(num, explodeRange, 0.8f, this, tempTarget);
			}
		}

		public override void InitData()
		{
			base.InitData();
			LocalData.GolemTowerData localData = Data.BaseData.Instance.GetLocalData<LocalData.GolemTowerData>(Data.LocalDataType.Golem, level + branch);
			int levelUpgrade = Data.BaseUser.Instance.InfoData.GetLevelUpgrade(Data.UpgradeType.Golem);
			if (localData == null)
			{
				return;
			}
			int id = localData.Id;
			InitBaseTowerData(localData, levelUpgrade);
			// Cost uses the upgrade-adjusted total, while sell value stays at the data's base
			// value.
			cost = localData.GetTotalCost(id, levelUpgrade);
			sellValue = localData.SellCost;
			explodeRange = localData.ExplodeRange;
			for (int i = 0; i < mySkills.Count; i++)
			{
				Skill.BaseSkill skill = mySkills[i].skill;
				skill.SetPriceFromCached();
				for (int j = 0; j < 3; j++)
				{
					skill.price[j] -= (int)(skill.price[j] * localData.GetCostReducedPercent(levelUpgrade));
				}
			}
		}

		public override void SetData(LocalData.BaseUnitData data)
		{
			base.SetData(data);
			// Reads the Golem data by level + branch instead of from the data argument to get
			// cost, sell value and explode range.
			LocalData.GolemTowerData localData = Data.BaseData.Instance.GetLocalData<LocalData.GolemTowerData>(Data.LocalDataType.Golem, level + branch);
			if (localData != null)
			{
				cost = (localData.Cost);
				sellValue = localData.SellCost;
				explodeRange = localData.ExplodeRange;
			}
		}
	}
}
