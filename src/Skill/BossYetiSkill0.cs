/*
 * PlaySkill sets IsPlaySkill, attaches BossYeti's effect filter and schedules ReadyAttack after 3
 * s. ReadyAttack clears the flag and isAnim, and leaves combat if no target remains.
 */
using UnityEngine;

namespace Skill
{
	public class BossYetiSkill0 : BaseSkillEnemy
	{
		public bool IsPlaySkill;

		private void OnEnable ()
		{
			IsPlaySkill = false;
		}

		public override void PlaySkill ()
		{
			base.PlaySkill ();
			IsPlaySkill = true;
			enemy.OnNewEffectAdded += (enemy as Unit.BossYeti).BossYeti_OnNewEffectAdded;
			// Cancelling first leaves one pending ReadyAttack when the skill restarts within 3 s.
			CancelInvoke ("ReadyAttack");
			Invoke ("ReadyAttack", 3);
			enemy.myAnim.SetTrigger (ConstantAnim.SKILL0);

		}

		private void ReadyAttack ()
		{
			IsPlaySkill = false;
			enemy.isAnim = false;
			if (!enemy.isDead && !enemy.target) {
				enemy.OnCancelCombat ();
			}
		}
	}
}
