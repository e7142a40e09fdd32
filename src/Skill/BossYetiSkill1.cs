/*
 * PlaySkill triggers SKILL1; ReadyAttack clears the enemy's isAnim lock.
 */
using UnityEngine;

namespace Skill
{
	public class BossYetiSkill1 : BaseSkillEnemy
	{
		public override void PlaySkill ()
		{
			base.PlaySkill ();
			enemy.myAnim.SetTrigger (ConstantAnim.SKILL1);
		}

		private void ReadyAttack ()
		{
			enemy.isAnim = false;
		}
	}
}
