/*
 * Boss area stun: CheckCondition spends the first ready moment on a cooldown without casting, and
 * after that fires only when the range holds units. PlaySkill plays SKILL0 and turns on the range.
 * ReadySkill0 spawns an effect at the boss, hits each non-flying unit in range for data.value, and
 * stuns the survivors for data.time.
 */
using UnityEngine;

namespace Skill
{
	public class BossMoggunSkill0 : BaseSkillEnemy
	{
		public Unit.RangeUnit range;
		public Unit.StunEffect stunEffect;
		public Unit.BaseEffect effect;
		/// <summary>
		/// Stays false until the first ready CheckCondition, which spends that readiness on a
		/// cooldown instead of a cast.
		/// </summary>
		private bool isRong;

		public void Start ()
		{
			// Reads data.range, so data must be set before Start runs.
			range.myCircle.radius = data.range;
			isRong = false;
		}

		public override void SetData (SkillData data)
		{
			base.SetData (data);
		}

		public override void PlaySkill ()
		{
			base.PlaySkill ();
			enemy.myAnim.SetTrigger (ConstantAnim.SKILL0);
			range.gameObject.SetActive (true);
			enemy.PlaySkillSound (0);
		}

		public override bool CheckCondition ()
		{
			if (isReady) {
				if (!isRong) {
					isRong = true;
					isReady = false;
					StartCooldown ();
					return false;
				} else {
					// isReady is already true here, so the result depends only on range.list being
					// non-empty.
					return isReady && range.list.Count > 0;
				}

			}
			return false;
		}

		private void ReadySkill0 ()
		{
			Unit.BaseEffect ef  = SingletonMonoBehaviour<Unit.EffectSpawner>.Instance.GetEffect (effect.id);
			ef.myTransform.position = enemy.myTransform.position;
			ef.Init ();
			foreach (Unit.BaseUnit unit in range.list) {
				// Flying units get neither damage nor stun.
				if (!unit.myType.Contains (Unit.BaseUnit.UNIT_TYPE.FLY)) {
					unit.EventGetAttacked (data.value, Unit.BaseUnit.DAMAGE_TYPE.PHYSIC, Unit.BaseUnit.ATTACK_TYPE.MELEE, null, unit);
					if (!unit.isDead) {
						Unit.StunEffect sef = SingletonMonoBehaviour<Unit.EffectSpawner>.Instance.GetEffect (stunEffect.id) as Unit.StunEffect;
						sef.target = unit;
						sef.liveTime = data.time;
						sef.typePoint = Unit.DynamicEffect.EFFECT_POINT.HEAD;
						sef.gameObject.SetActive (true);
						sef.Init ();
					}
				}
			}
		}
	}
}
