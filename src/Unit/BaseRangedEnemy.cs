/*
 * Adds a ranged attack to the path-following enemy. OnDetectEnemyInRange and OnEnemyGetOutRange
 * keep enemyInSight current, and the first unit detected becomes rangeTarget and switches the AI
 * to ATTACK. Update prefers a ready skill, then a melee target set by a challenge, then the ranged
 * target, which is copied to tempRangeTarget for the AttackRange override. A challenge moves the
 * range detector to the nothing layer until combat is cancelled.
 */
using System.Collections.Generic;
using UnityEngine;
using Map;
using Skill;

namespace Unit
{
	public class BaseRangedEnemy : BaseEnemy, AttackableTarget, HasRangeUnit
	{
		public EnemySounds AttackRangeSounds;

		public Transform firePoint;

		public CircleCollider2D myRange;

		protected BaseUnit rangeTarget;
		protected BaseUnit tempRangeTarget;
		protected bool isChallenged;

		//EVENT
		public void OnDetectEnemyInRange(BaseUnit enemy)
		{
			enemyInSight.Add(enemy);
			DetectNewEnemy(enemy);
		}

		/// <summary>
		/// A new target is searched for only when the unit leaving was rangeTarget and no melee
		/// challenge is active.
		/// </summary>
		public void OnEnemyGetOutRange(BaseUnit enemy)
		{
			enemyInSight.Remove(enemy);
			if (!isDead && rangeTarget && rangeTarget.GetInstanceID() == enemy.GetInstanceID() && !isChallenged)
			{
				FindEnemy();
			}
		}

		/// <summary>
		/// Removes the melee attack sound that BaseEnemy.Awake added; ranged shots play
		/// AttackRangeSounds instead.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			if(AttackSound.Audios.Length > 0){
				OnAttack -= HandleOnAttackSound;
			}
		}

		void Update()
		{
			if (AIState == AI_STATE.MOVE)
			{
				if (!isStun)
				{
					if (Vector3.Distance(myTransform.position, path.points[nextPoint]) < Time.deltaTime * moveSpeed)
					{
						myTransform.position = path.points[nextPoint];
						if (nextPoint == path.points.Count - 1)
						{
							OnGetLastPoint();
						}
						else
						{
							OnStepComplete();
						}
					}
					else
					{
						if (infoAnim.tagHash.Equals(ConstantAnim.MOVE_TAG_HASH))
						{
							myTransform.position = Vector3.MoveTowards
							(myTransform.position, path.points[nextPoint], Time.deltaTime * moveSpeed);
						}
						else
						{
							infoAnim = myAnim.GetCurrentAnimatorStateInfo(0);
						}
					}
				}
			}
			else if (AIState == AI_STATE.ATTACK && canAttack && !isStun && !isAnim && readyToAttack)//can attack = true
			{
				// Unlike in BaseEnemy, the cooldown is set after the branch, even when no branch
				// fires.
				BaseSkillEnemy skill = GetSkillActiveReady();
				if(skill && !isSilent){
						skill.PlaySkill();	
				}
				else if(target){
					UpdateDirection();
					myAnim.SetTrigger(ConstantAnim.ATTACK);	
				}
				else if(rangeTarget){
					//set direction
					tempRangeTarget = rangeTarget;
					UpdateDirectionRange();
					myAnim.SetTrigger(ConstantAnim.ATTACK_RANGE);
					PlayAttackRangeSound();
				}
				readyToAttack = false;
				Invoke("ReadyToAttack", attackSpeed);
			}
		}

		public virtual void UpdateDirectionRange()
		{
			if (tempRangeTarget)
			{
				_direction = (tempRangeTarget.myTransform.position - myTransform.position).normalized;
				myRenderer.flipX = _direction.x > 0;
			}
		}

		/// <summary>
		/// A target is taken only when none is held, so later arrivals wait in enemyInSight until
		/// FindEnemy.
		/// </summary>
		protected void DetectNewEnemy(BaseUnit enemy)
		{
			if (!rangeTarget)
			{
				rangeTarget = enemy;
				if (AIState == AI_STATE.MOVE)
				{
					ResetAnimMove();
					myAnim.SetTrigger(ConstantAnim.IDLE);
				}
				AIState = AI_STATE.ATTACK;
			}
		}

		/// <summary>
		/// After the base reset, the detector radius is drawn within 0.2 of attackRange, so 2 gives
		/// 1.8 to 2.2, and the detector goes back to the ally_only layer.
		/// </summary>
		public override void Init(WayPoint p)
		{
			base.Init(p);
			isChallenged = false;

			//SET ALLY ENEMY DETECTOR
			myRange.radius = Random.Range(attackRange-0.2f, attackRange+0.2f);
			rangeTarget = null;
			myRange.gameObject.layer = ConstantLayer.ally_only;
		}

		/// <summary>
		/// Melee takes over: rangeTarget is dropped and the detector moves to the nothing layer.
		/// </summary>
		public override void GetChallenged(BaseUnit challenger)
		{
			base.GetChallenged(challenger);
			
			isChallenged = true;
			rangeTarget = null;
			myRange.gameObject.layer = ConstantLayer.nothing;
		}

		/// <summary>
		/// The detector is restored only if the unit is alive; canAttack, which the base
		/// GetChallenged turned off, is set again.
		/// </summary>
		public override void OnCancelCombat()
		{
			base.OnCancelCombat();
			if(!isDead){
				isChallenged = false;
				myRange.gameObject.layer = ConstantLayer.ally_only;
			}
			rangeTarget = null;
			canAttack = true;
		}

		protected void FindEnemy()
		{
			//neu trong pham vi tan cong nguoi choi --> Attack
			if(enemyInSight.Count > 0 ){
				rangeTarget = enemyInSight[0];
				AIState = AI_STATE.ATTACK;
			}
			//khong gap nguoi choi --> move
			else{
				rangeTarget = null;
				AIState = AI_STATE.MOVE;
				direction = (path.points[nextPoint] - myTransform.position).normalized;
			}
		}

		/// <summary>
		/// Empty here; subclasses override it to spawn their projectile at tempRangeTarget.
		/// </summary>
		public virtual void AttackRange(){

		}

		protected override void HandleOnGetKilled(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target = null)
		{
			base.HandleOnGetKilled(damage, damageType, attackType, attacker, target);
			myRange.gameObject.layer = ConstantLayer.nothing;
		}

		protected void PlayAttackRangeSound()
		{
			if (AttackRangeSounds.Audios.Length > 0 && Random.Range(0, 100) < AttackRangeSounds.ratio)
			{
				SoundManager.Instance.PlaySound(AttackRangeSounds.Audios[Random.Range(0, AttackRangeSounds.Audios.Length)]);
			}
		}
	}
}
