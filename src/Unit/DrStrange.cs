/*
 * A mage that adds two levelled skills to its ranged attack: a big fireball for ground targets,
 * and a silence for bosses or casters. Detection picks a target and prefers bosses or casters.
 * Each frame, Update tries the skills in list order and falls back to a plain fireball. Update
 * stores the unit it aimed at in tempTarget. The spawning methods read tempTarget and the skill's
 * current level, and a MEC coroutine marks a skill ready again once its cooldown has passed.
 */
using System.Collections.Generic;
using MovementEffects;
using Skill;
using UnityEngine;

namespace Unit
{
	public class DrStrange : Mage
	{
		public Bullet.FireBall myFireBall;
		public Bullet.BigFireBall bigFireBall;
		/// <summary>
		/// Indexed by position: CheckSkillCondition, ThrowBigFireBall and Silent treat entry 0 as
		/// the big fireball and entry 1 as the silence.
		/// </summary>
		public List<Skill.Skills> mySkills;
		public DynamicEffect magicCircle;
		public SilentEffect silentEffect;
		[SerializeField]
		private AudioClip silentSound;
		[SerializeField]
		private AudioClip[] castFireballSound;
		/// <summary>
		/// Set only when a unit first becomes the target here. CheckSkillCondition reads it to keep
		/// the big fireball off flying units.
		/// </summary>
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
			} else if (enemy.myType.Contains (BaseUnit.UNIT_TYPE.BOSS) || enemy.myType.Contains (BaseUnit.UNIT_TYPE.CASTER)) {
				if (!target.myType.Contains(BaseUnit.UNIT_TYPE.BOSS) && !target.myType.Contains (BaseUnit.UNIT_TYPE.CASTER)) {
					target = enemy;
				}
			}
		}

		public override void Attack ()
		{
			if (tempTarget) {
				// The float overload of Random.Range includes both ends, so the +1 widens the
				// roll: min 10 and max 14 gives a value from 10 to 15.
				float damage = Random.Range (minRangedDamage, maxRangedDamage + 1);
				if (damage < 0f) {
					damage = 0f;
				}
				Bullet.FireBall f = (Bullet.FireBall)BulletSpawner.Instance.GetBullet (myFireBall.id);
				f.myTransform.position = firePoint.position;
				// Flight time is distance over speed: 6 units at speed 12 gives 0.5 seconds.
				float time = Vector3.Distance (tempTarget.myTransform.position, firePoint.position) / f.speed;
				f.Init (damage, time, this, tempTarget);
			}
		}

		void Update ()
		{
			// Skills are skipped while silenced. The first skill that passes its check clears
			// readyToAttack, so the plain attack below does not also fire in the same frame.
			if (AIState == AI_STATE.ATTACK && canAttack && target && !isStun && readyToAttack) {
				if (!isSilent) {
					for (int i = 0; i < mySkills.Count; i ++) {
						if (CheckSkillCondition(i)) {
							Vector3 direction = target.myTransform.position - myTransform.position;
							// Quadrant facing, for example: direction (-1, 1) gives 135°, so left
							// and not down; (1, -1) gives -45°, so down and not left.
							float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;
							if (angle > 90f) {
								myAnim.SetBool (Animator.StringToHash("left"), true);
								myAnim.SetBool ("down", false);
							} else if (angle > 0f) {
								myAnim.SetBool (Animator.StringToHash("left"), false);
								myAnim.SetBool ("down", false);
							} else if (angle > -90f) {
								myAnim.SetBool (Animator.StringToHash("left"), false);
								myAnim.SetBool ("down", true);
							} else {
								myAnim.SetBool (Animator.StringToHash("left"), true);
								myAnim.SetBool ("down", true);
							}
							// Each skill's own trigger name drives its animation, and the cooldown
							// coroutine runs separately from the attack timer.
							myAnim.SetTrigger (Animator.StringToHash(mySkills[i].skill.trigger));
							Timing.RunCoroutine(StartCooldown(mySkills[i]));
							readyToAttack = false;
							tempTarget = target;
							break;
						}
					}
				}
				if (readyToAttack) {
					readyToAttack = false;
					tempTarget = target;
					SoundManager.Instance.PlayMageCast ();
					Vector3 direction = target.myTransform.position - myTransform.position;
					float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;
					if (angle > 90f) {
						myAnim.SetBool (Animator.StringToHash("left"), true);
						myAnim.SetBool ("down", false);
					} else if (angle > 0f) {
						myAnim.SetBool (Animator.StringToHash("left"), false);
						myAnim.SetBool ("down", false);
					} else if (angle > -90f) {
						myAnim.SetBool (Animator.StringToHash("left"), false);
						myAnim.SetBool ("down", true);
					} else {
						myAnim.SetBool (Animator.StringToHash("left"), true);
						myAnim.SetBool ("down", true);
					}
					myAnim.SetTrigger (Animator.StringToHash("attack"));
					// The plain attack becomes available again after attackSpeed seconds, through
					// Unity's Invoke by method name.
					Invoke("ReadyToAttack", attackSpeed);
				}
			}
		}

		public bool CheckSkillCondition(int id)
		{
			// A level below zero means the skill is not learned. Level also indexes the skill's
			// per-level arrays.
			if (mySkills [id].level < 0) {
				return false;
			}
			if (!mySkills [id].isReady) {
				return false;
			}
			// Skill 0 needs a ground target. Skill 1 needs a boss or caster that is not already
			// silenced.
			switch (id) {
			case 0:
				if (isTargetFly) {
					return false;
				}
				break;
			case 1:
				if (!target.myType.Contains (BaseUnit.UNIT_TYPE.BOSS) && !target.myType.Contains (BaseUnit.UNIT_TYPE.CASTER)) {
					return false;
				}
				if (target.isSilent) {
					return false;
				}
				break;
			}

			return true;
		}

		private IEnumerator<float> StartCooldown(Skill.Skills s)
		{
			s.isReady = false;
			// The cooldown is picked by the current level, so the level must be a valid index into
			// the cooldown array.
			yield return Timing.WaitForSeconds (s.skill.cooldown[s.level]);
			s.isReady = true;
		}

		private void ThrowBigFireBall()
		{
			SoundManager.Instance.PlaySoundFX(castFireballSound[Random.Range(0, castFireballSound.Length)]);
			Bullet.BigFireBall f = (Bullet.BigFireBall)BulletSpawner.Instance.GetBullet (bigFireBall.id);
			f.myTransform.position = firePoint.position;
			Skill.BigFireBallSkill s = (Skill.BigFireBallSkill)mySkills [0].skill;
			int level = mySkills[0].level;
			// Aims where the enemy will be in one second, the same 1f passed to Init below.
			// tempTarget must be a BaseEnemy for the cast to succeed.
			Vector3 tPos = ((BaseEnemy)tempTarget).GetFuturePosition (1f);
			f.Init (s.initDamage [level], s.damageRadius [level], s.duration [level], s.slowAmount [level], s.burnDamage [level], 1f, this, tPos);
		}

		private void Silent()
		{
			// A target that died before this point gets no effect.
			if (!tempTarget.isDead) {
				SoundManager.Instance.PlaySoundFX (silentSound);
				SilentEffect e = (SilentEffect)EffectSpawner.Instance.GetEffect (silentEffect.id);
				e.myTransform.position = tempTarget.myTransform.position;
				Skill.SilentSkill s = (Skill.SilentSkill)mySkills [1].skill;
				int level = mySkills [1].level;
				e.Init (s.armorReducedPercent [level], s.resistanceReducedPercent [level], s.duration [level], tempTarget);
			}
		}

		private void SilentEffect()
		{
			// Places the magic-circle effect on tempTarget and binds it to that unit.
			DynamicEffect e = (DynamicEffect)EffectSpawner.Instance.GetEffect (magicCircle.id);
			e.myTransform.position = tempTarget.myTransform.position;
			e.target = tempTarget;
			e.Init ();
		}
	}
}
