/*
 * Summons warg minions beside the owning enemy and kills them when it dies. ReadySkill1 takes
 * data.value wargs from the spawner, places each near the owner's spot on its current segment,
 * holds it still briefly and plays an effect there. The batch is kept in minions, so
 * Enemy_OnGetKilled can deal 9999 direct damage to each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using Unit;

namespace Skill {
	public class SummonWargSkill : BaseSkillEnemy {
		public BaseEnemy target;
		public BaseEffect effectOrc;
		List<BaseEnemy> minions = new List<BaseEnemy>();

		void Start() {
			enemy.OnGetKilled += Enemy_OnGetKilled;
		}

		void Enemy_OnGetKilled (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target) {
			for (int i = 0; i < minions.Count; i++) {
				minions[i].EventGetAttacked(9999, BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, null, minions[i]);
			}
		}

		void ReadySkill1(){
			enemy.PlaySkillSound(Random.Range(1,3));
			// Clearing here means only the latest batch is killed when the owner dies.
			minions.Clear();
			for (int i = 0; i < data.value; i++)
			{
				EnemyWarg e = (EnemyWarg)EnemySpawner.Instance.GetEnemy(target.id);
				e.Init(Map.MapController.Instance.GetWayPoint(enemy.gate));

				minions.Add(e);

				// Fraction of the current segment the owner has covered; 3 units along a 12-unit
				// segment gives 0.25.
				float progress = (enemy.myTransform.position - enemy.path.points[enemy.currentPoint]).magnitude / (enemy.path.points[enemy.nextPoint] - enemy.path.points[enemy.currentPoint]).magnitude;
				EventManager.OnNewEnemySpawned(e);
				e.FindPoint(enemy.currentPoint, progress, 0.3f);

				// The tag is this component's instance ID, so OnDestroy can stop every pending
				// delay it started.
				Timing.RunCoroutine(DelayMinion(e, 0.5f), Segment.Update, GetInstanceID().ToString());

				BaseEffect minionEffectOrc = EffectSpawner.Instance.GetEffect(effectOrc.id);
				minionEffectOrc.myTransform.position = e.myTransform.position;
                minionEffectOrc.Init();
			}
			enemy.isAnim = false;
		}

		/// <summary>
		/// Holds the warg at speed 0 for time seconds, then gives it back maxMoveSpeed.
		/// </summary>
		IEnumerator<float> DelayMinion(BaseEnemy e, float time){
			e.moveSpeed = 0;
			yield return Timing.WaitForSeconds(time);
			e.moveSpeed = e.maxMoveSpeed;
		}

		void OnDestroy(){
			Timing.KillCoroutines(GetInstanceID().ToString());
		}
	}
}
