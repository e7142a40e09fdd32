/*
 * PlaySkill triggers SKILL2; ReadyAttack clears the enemy's isAnim lock.
 */
using UnityEngine;

namespace Skill
{
	public class BossYetiSkill2 : BaseSkillEnemy
	{
		public override void PlaySkill ()
		{
			base.PlaySkill ();
			enemy.myAnim.SetTrigger (ConstantAnim.SKILL2);
		}

		private void ReadyAttack ()
		{
			enemy.isAnim = false;
		}
	}
}
