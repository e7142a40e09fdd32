/*
 * An archer tower whose skill 1 switches it into the SKILL state. The current archer plays a skill
 * animation facing the target, and the normal alternating shots pause. Timers later end the skill
 * after its duration and make it ready again after its cooldown. While in SKILL, range changes
 * only retarget the casting archer and leave the state as it is.
 */
using DarkTonic.MasterAudio;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
	public class HighElfTower : ArcherTower
	{
		public override void OnDetectEnemyInRange(BaseUnit enemy)
		{
			enemyInSight.Add(enemy);
			if (!target)
			{
				target = enemy;
				// A new target during the skill only redirects the casting archer; the state stays
				// SKILL.
				if (AIState == AI_STATE.NONE)
				{
					AIState = AI_STATE.ATTACK;
				}
				else if (AIState == AI_STATE.SKILL)
				{
					myArchers[currentArcher].target = enemy;
				}
			}
		}

		public override void OnEnemyGetOutRange(BaseUnit enemy)
		{
			enemyInSight.Remove(enemy);
			if (enemy.gameObject.GetInstanceID() == target.gameObject.GetInstanceID())
			{
				target = null;
				target = FindTarget();
				// Losing every target ends ATTACK but leaves a running skill alone; StopSkill
				// later chooses between NONE and ATTACK.
				if (!target && AIState == AI_STATE.ATTACK)
				{
					AIState = AI_STATE.NONE;
				}
				if ((bool)target && AIState == AI_STATE.SKILL)
				{
					myArchers[currentArcher].target = target;
				}
			}
		}

		private void Update()
		{
			if (AIState == AI_STATE.ATTACK && canAttack && !isStun)
			{
				if (mySkills[1].level > -1 && mySkills[1].isReady && !isSilent)
				{
					AIState = AI_STATE.SKILL;
					mySkills[1].isReady = false;
					myArchers[currentArcher].target = target;
					// The archer sprite is flipped when the target is to the right of the tower.
					if (target.myTransform.position.x > myTransform.position.x)
					{
						myArchers[currentArcher].myRenderer.flipX = true;
					}
					else
					{
						myArchers[currentArcher].myRenderer.flipX = false;
					}
					myArchers[currentArcher].myAnim.SetTrigger("skill");
					// Duration and cooldown are both indexed by the skill's current level.
					// currentArcher does not toggle on a cast, so the archer that cast gets the
					// idle trigger in StopSkill.
					Invoke("StopSkill", (mySkills[1].skill as Skill.ComboShotSkill).duration[mySkills[1].level]);
					Invoke("ReadyToSkill", mySkills[1].skill.cooldown[mySkills[1].level]);
				}
				else if (readyToAttack)
				{
					myArchers[currentArcher].BeginAttack(target);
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
		}

		private void StopSkill()
		{
			myArchers[currentArcher].myAnim.SetTrigger("idle");
			if ((bool)target)
			{
				AIState = AI_STATE.ATTACK;
			}
			else
			{
				AIState = AI_STATE.NONE;
			}
		}

		private void ReadyToSkill()
		{
			mySkills[1].isReady = true;
		}
	}
}
