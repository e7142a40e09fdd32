/*
 * A mage that summons and upgrades a dragon for its temple and opens a space hole beside ground
 * enemies. Init marks all skills unlearned. Skill 0 is the dragon summon and skill 1 the space
 * hole. Update casts the space hole when it is learned and ready, and otherwise fires paired light
 * balls. The dragon is created once and then reused. Its death re-summons it at once if the summon
 * cooldown is over. If the cooldown is still running, ReadyToSummon re-summons it when the
 * cooldown ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Skill;
using Map;
using MovementEffects;

namespace Unit
{
	public class VoodooMaster : Mage
	{
		public Bullet.LightBall myLightBall;
		public List<Skill.Skills> mySkill;
		public MageDragon myDragonSample;
		private MageDragon myDragon;
		public DruidTemple myTemple;
		public Bullet.SpaceHole mySpaceHole;
		private bool isTargetFly;

		public override void OnDetectEnemyInRange (BaseUnit enemy)
		{
			enemyInSight.Add (enemy);
			if (!target) {
				target = enemy;
				if (target.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
				{
					isTargetFly = true;
				}
				else
				{
					isTargetFly = false;
				}
				AIState = AI_STATE.ATTACK;
			}
		}

		public override void Init ()
		{
			base.Init ();
			// Every skill starts unlearned at level -1 and marked ready, so Update skips the space
			// hole until a level is set.
			for (int i = 0; i < mySkill.Count; i++) {
				mySkill [i].isReady = true;
				mySkill [i].level = -1;
			}
		}

		void Update ()
		{
			if (AIState == AI_STATE.ATTACK && canAttack && !isStun && target) {
				if (!isSilent) {
					tempTarget = target;
					// Needs a learned, ready skill and a ground target. The plain attack timer
					// restarts from attackSpeed, so no plain attack follows at once.
					if (mySkill [1].isReady && mySkill [1].level > -1 && !isTargetFly) {
						mySkill [1].isReady = false;
						Invoke ("SpaceHoleReady", mySkill [1].skill.cooldown [mySkill [1].level]);
						readyToAttack = false;
						CancelInvoke ("ReadyToAttack");
						Invoke ("ReadyToAttack", attackSpeed);
						myAnim.ResetTrigger(ConstantAnim.ATTACK);
						myAnim.SetTrigger (Animator.StringToHash("timegate"));
					}
				}
				if (readyToAttack) {
					readyToAttack = false;
					tempTarget = target;
					SoundManager.Instance.PlayMageCast ();
					Vector3 direction = target.myTransform.position - myTransform.position;
					float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;
					// Sends the raw angle to the animator, unlike the boolean facing used in Mage.
					myAnim.SetFloat (Animator.StringToHash("angle"), angle);
					myAnim.SetTrigger (ConstantAnim.ATTACK);
					Invoke("ReadyToAttack", attackSpeed);
				}
			}
		}

		public override void Attack ()
		{
			if (tempTarget) {
				float damage = Random.Range (minRangedDamage, maxRangedDamage + 1);
				if (damage < 0f) {
					damage = 0f;
				}
				Bullet.LightBall f = (Bullet.LightBall)BulletSpawner.Instance.GetBullet (myLightBall.id);
				f.myTransform.position = firePoint.position;
				// Splits the rolled damage between two light balls with opposite side arguments,
				// so 11 damage becomes 5.5 each.
				f.Init(damage / 2, -1, this, tempTarget);
				Bullet.LightBall f2 = (Bullet.LightBall)BulletSpawner.Instance.GetBullet (myLightBall.id);
				f2.myTransform.position = firePoint.position;
				f2.Init(damage / 2, 1, this, tempTarget);
			}
		}

		public void OnDragonLevelUp()
		{
			// An active dragon takes the new level's stats in place. A dragon never created is
			// summoned. One that exists but is inactive is not touched here.
			if (myDragon && myDragon.isActiveAndEnabled) {
				SummonDragonSkill s = (SummonDragonSkill)mySkill [0].skill;
				int level = mySkill [0].level;
				myDragon.OnUpgrade (s.hp [level], s.damage [level], s.armor [level], s.resistance [level], s.moveSpeed [level], s.atkSpeed [level], s.burnDamage [level], s.skillDuration [level], s.skillCooldown [level]);
			} else if(!myDragon) {
				StartSummonDragon ();
			}
		}

		private void ReadyToSummon()
		{
			mySkill [0].isReady = true;
			// Once the cooldown ends, a missing or dead dragon is summoned again.
			if (!myDragon || myDragon.isDead) {
				StartSummonDragon ();
			}
		}

		private void StartSummonDragon()
		{
			// Blocks plain attacks for attackSpeed seconds while the summon animation plays.
			readyToAttack = false;
			CancelInvoke ("ReadyToAttack");
			Invoke ("ReadyToAttack", attackSpeed);
			myAnim.ResetTrigger(ConstantAnim.ATTACK);
			myAnim.SetTrigger (Animator.StringToHash("summon"));
			mySkill [0].isReady = false;
			Invoke ("ReadyToSummon", mySkill [0].skill.cooldown [mySkill [0].level]);
		}

		private void SummonDragon()
		{
			SoundManager.Instance.PlayMageCast ();
			// The dragon is created only once. The kill handler is subscribed only then, so it is
			// never added twice.
			if (myDragon == null) {
				myDragon = Instantiate (myDragonSample);
				myTemple.myDragon = myDragon;
				myDragon.OnGetKilled += HandleOnDragonGetKilled;
			} else {
				myDragon.gameObject.SetActive (true);
			}
			myDragon.myTransform.position = firePoint.position;
			// The state is set to EGG before the rally point. In EGG the rallyPoint setter does
			// not switch to MOVE, so the egg flies to the rally point and hatches there.
			myDragon.myAIState = MageDragon.AI_STATE.EGG;
			myDragon.rallyPoint = myTemple.rallyPoint;
			Skill.SummonDragonSkill s = (SummonDragonSkill)mySkill [0].skill;
			int level = mySkill [0].level;
			myDragon.Init (s.hp [level], s.damage [level], s.armor [level], s.resistance [level], s.moveSpeed [level], s.atkSpeed [level], s.burnDamage [level], s.skillDuration [level], s.skillCooldown [level]);
		}

		private void HandleOnDragonGetKilled (float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
		{
			// If the summon cooldown has already finished, summons again after one second.
			// Otherwise ReadyToSummon does it when the cooldown ends.
			if (mySkill [0].isReady) {
				Invoke ("StartSummonDragon", 1f);
			}
		}

		private void SpaceHoleReady()
		{
			mySkill [1].isReady = true;
		}

		private void SetSpaceHole()
		{
			SoundManager.Instance.PlayMageCast ();
			BaseEnemy target = (BaseEnemy)tempTarget;
			Bullet.SpaceHole s = (Bullet.SpaceHole)BulletSpawner.Instance.GetBullet (mySpaceHole.id);
			Vector3 dir = new Vector3();
			// Offsets the hole 0.48 units sideways, turned from the enemy's heading by lane. For a
			// LEFT lane and direction (1, 0, 0), a -90° turn gives (0, -0.48, 0). Other lanes get
			// no offset.
			if (target.path.myLane == WayPoint.LANE.LEFT) {
				dir = (Quaternion.Euler (0, 0, -90f) * target.direction).normalized * 0.48f;
			} else if (target.path.myLane == WayPoint.LANE.RIGHT) {
				dir = (Quaternion.Euler (0, 0, 90f) * target.direction).normalized * 0.48f;
			}
			// z follows y at a tenth of its value: y of -0.48 gives z of -0.048.
			dir.z = dir.y / 10f;
			s.myTransform.position = target.myTransform.position + dir;
			s.Init (((SpaceHoleSkill)mySkill [1].skill).duration [mySkill [1].level]);
		}
	}
}
