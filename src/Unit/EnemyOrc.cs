/*
 * Orc enemy with swappable animator controllers and a control lock. SetState installs anims[id]
 * and re-reads the animator state, and OnEnable returns to controller 0. DeplayMove clears
 * isControl for the given time, which stops Update from moving or attacking. SetControl then
 * restores control and triggers MOVE if the unit is still walking.
 */
using UnityEngine;
using Skill;

namespace Unit
{
	public class EnemyOrc : BaseEnemy
	{
		public RuntimeAnimatorController[] anims;

		bool isControl = true;

		public override void OnEnable()
		{
			base.OnEnable();
			SetState(0);
			isAnim = false;
			isControl = true;
		}

		public void SetState(int id)
		{
			myAnim.runtimeAnimatorController = anims[id];
			ResetAnimMove();
			infoAnim = myAnim.GetCurrentAnimatorStateInfo(0);
		}

		void Update(){
			// Does nothing once dead, which includes a unit that reached the last point.
			if(isDead){
				return;
			}
			if (AIState == AI_STATE.MOVE)
			{
				if (!isStun && isControl)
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
			else if (AIState == AI_STATE.ATTACK && canAttack && !isStun && isControl && readyToAttack) //can attack = true
			{
				//Nhảy skill
				BaseSkillEnemy skill = GetSkillActiveReady();
				// This branch ignores isAnim for plain attacks and checks it only for the skill;
				// the skill sets isAnim, so no second skill starts until ReadyToAttack clears it.
				readyToAttack = false;
				Invoke("ReadyToAttack", attackSpeed);
				if(!isSilent && skill != null && !isAnim){
					isAnim = true;
					skill.PlaySkill();	
				}
				else{
					//Attack
					if(target){
						UpdateDirection();
					}
					myAnim.SetTrigger(ConstantAnim.ATTACK);	
				}
			}
		}

		public void DeplayMove(float time)
		{
			isControl = false;
			myAnim.SetTrigger(ConstantAnim.IDLE);
			ResetAnimMove();
			infoAnim = myAnim.GetCurrentAnimatorStateInfo(0);
			Invoke("SetControl", time);
		}

		void SetControl()
		{
			isControl = true;
			if (AIState == AI_STATE.MOVE)
			{
				myAnim.SetTrigger(ConstantAnim.MOVE);
			}
			infoAnim = myAnim.GetCurrentAnimatorStateInfo(0);
		}

		protected override void HandleOnGetKilled(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target = null)
		{
			base.HandleOnGetKilled(damage, damageType, attackType, attacker, target);
			// A pending SetControl is dropped on death.
			CancelInvoke("SetControl");
		}
	}
}
