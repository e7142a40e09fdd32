/*
 * Single-target strike: PlaySkill stores the current target, faces it and plays sound 1 or 2.
 * ReadySkill1 spawns an effect mirrored to the boss's facing. ReadySkill1_DealDamage hits the
 * stored target once for 10000 physical melee damage.
 */
using UnityEngine;

namespace Skill
{
	public class BossMoggunSkill1 : BaseSkillEnemy
	{
		public Unit.BaseEffect effect;
		private Unit.BaseUnit target;

		public override void PlaySkill ()
		{
			base.PlaySkill ();
			enemy.myAnim.SetTrigger (ConstantAnim.SKILL1);
			// Caching the target keeps the damage step on this unit even if enemy.target changes
			// before it.
			target = enemy.target;
			enemy.UpdateDirection ();
			enemy.PlaySkillSound (Random.Range (1, 3));
		}

		public override bool CheckCondition ()
		{
			return isReady && enemy.target;
		}

		private void ReadySkill1 ()
		{
			Unit.BaseEffect ef = SingletonMonoBehaviour<Unit.EffectSpawner>.Instance.GetEffect (effect.id);
			ef.myTransform.position = enemy.myTransform.position;
			Vector3 sc = ef.myTransform.localScale;
			sc.x = enemy.myRenderer.flipX ? -Mathf.Abs (sc.x) : Mathf.Abs (sc.x);
			ef.myTransform.localScale = sc;
			ef.Init ();
		}

		private void ReadySkill1_DealDamage ()
		{
			if (target) {
				target.EventGetAttacked (10000, Unit.BaseUnit.DAMAGE_TYPE.PHYSIC, Unit.BaseUnit.ATTACK_TYPE.MELEE, null, target);
				// Clearing the target means a repeat call deals nothing until the next PlaySkill.
				target = null;
			}
		}
	}
}
