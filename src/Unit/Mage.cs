/*
 * The base ranged caster. It keeps units seen by its range trigger in enemyInSight, aims at one
 * target and fires a magic ball. Update starts the attack animation when readyToAttack is set, and
 * a delayed ReadyToAttack call re-arms it. Attack spawns the projectile at tempTarget, the unit
 * captured when the swing began. HandleOnAttack scales outgoing damage by the caster's resistance
 * penetration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
	public class Mage : BaseUnit, HasRangeUnit
	{
		public Transform firePoint;
		public range myRange;
		public Bullet.MagicBall myMagicBall;
		public AI_STATE AIState;
		[HideInInspector]
		public float resistPenetrate;

		[SerializeField]
		protected bool readyToAttack;

		/// <summary>
		/// Captured when an attack starts, so the projectile goes to the unit aimed at even if
		/// target changes mid-animation.
		/// </summary>
		protected BaseUnit tempTarget;

		public virtual void OnDetectEnemyInRange (BaseUnit enemy)
		{
			enemyInSight.Add (enemy);
			if (!target) {
				target = enemy;
				AIState = AI_STATE.ATTACK;
			}
		}

		public virtual void OnEnemyGetOutRange (BaseUnit enemy)
		{
			enemyInSight.Remove (enemy);
			// Units are matched by GameObject instance ID. Only losing the current target triggers
			// a new choice.
			if (enemy.gameObject.GetInstanceID () == target.gameObject.GetInstanceID ()) {
				target = null;
				target = FindTarget ();
				if (target == null) {
					AIState = AI_STATE.NONE;
					myAnim.SetTrigger (ConstantAnim.IDLE);
				} else {
					AIState = AI_STATE.ATTACK;
				}
			}
		}

		/// <summary>
		/// Returns the earliest added unit still in enemyInSight, or null when the list is empty.
		/// </summary>
		protected BaseUnit FindTarget ()
		{
			if (enemyInSight.Count == 0) {
				return null;
			}
			return enemyInSight [0];
		}

		void Update ()
		{
			if (AIState == AI_STATE.ATTACK && canAttack && !isStun && readyToAttack && target) {
				readyToAttack = false;
				tempTarget = target;
				SoundManager.Instance.PlayMageCast ();
				Vector3 direction = target.myTransform.position - myTransform.position;
				float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;
				// Picks the animator's facing from the quadrant of the direction to the target:
				// above 90° is up-left, 0 to 90° up-right, -90 to 0° down-right, below -90°
				// down-left.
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
				myAnim.SetTrigger (ConstantAnim.ATTACK);
				Invoke("ReadyToAttack", attackSpeed);
			}
		}

		protected void ReadyToAttack()
		{
			readyToAttack = true;
		}

		public override void Attack ()
		{
			if (tempTarget) {
				float damage = Random.Range (minRangedDamage, maxRangedDamage + 1);
				if (damage < 0f) {
					damage = 0f;
				}
				Bullet.MagicBall f = (Bullet.MagicBall)BulletSpawner.Instance.GetBullet (myMagicBall.id);
				f.myTransform.position = firePoint.position;
				f.Init (damage, this, tempTarget);
			}
		}

		public override void Init ()
		{
			base.Init ();
			canAttack = true;
			readyToAttack = true;
			// The detection circle is sized to the maximum attack range.
			myRange.myCircle.radius = maxAttackRange;
		}

		protected override void HandleOnAttack(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
		{
			// Penetration lowers the effective resistance in the divisor. For resistance 50 and
			// resistPenetrate 0.5: 150 / (25 + 100) = 1.2, so 10 damage becomes 12. With 0
			// penetration the factor is 1.
			damage *= (target.resistance + 100f) / (target.resistance * (1f - resistPenetrate) + 100f);
			base.HandleOnAttack(damage, damageType, attackType, attacker, target);
		}

		public enum AI_STATE
		{
			NONE,
			ATTACK
		}
	}
}
