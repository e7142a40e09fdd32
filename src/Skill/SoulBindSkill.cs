/*
 * Units entering soulBindRange are collected in soulBindTarget, and the skill reports ready while
 * any are listed. CastSkill binds up to data.value victims, heroes first, and links each to the
 * boss with an effect. It then stops the range detecting by moving it to the nothing layer and
 * schedules StopSkill after data.time. Victims killed meanwhile drop out through OnGetKilled.
 * CloseSkill unsubscribes the rest and hits each for 9999 direct damage, and SetReady re-arms the
 * range on the ally_only layer with an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Skill
{
	public class SoulBindSkill : BaseSkillEnemy
	{
		public List<Unit.BaseUnit> soulBindTarget;
		public Unit.RangeUnit soulBindRange;
		public List<Unit.BaseUnit> soulBindVictim;
		public AudioClip[] startSound;
		public AudioClip[] loopSound;
		public AudioClip[] endSound;

		private void Start ()
		{
			soulBindRange.EnemyInRange += EnemyEnterSoulBindRange;
			// Also reads data.range, so data must be assigned before Start.
			soulBindRange.myCircle.radius = data.range;
		}

		private void EnemyEnterSoulBindRange (Unit.BaseUnit unit)
		{
			// Entries are only cleared in SetReady, so a unit re-entering is not listed again.
			if (!soulBindTarget.Contains (unit)) {
				soulBindTarget.Add (unit);
			}
		}

		public override bool CheckCondition ()
		{
			if (isReady && soulBindTarget.Count > 0) {
				return true;
			}
			return false;
		}

		private void StopSkill ()
		{
			enemy.myAnim.SetTrigger (ConstantAnim.SKILL0_End);
		}

		private void SetReady ()
		{
			isReady = true;
			soulBindTarget.Clear ();
			soulBindRange.gameObject.layer = ConstantLayer.ally_only;
			Debug.Log ("override SetReady");
		}

		public void CastSkill ()
		{
			PlayLoopSound ();
			soulBindVictim.Clear ();
			// Walking backward lets RemoveAt drop heroes without skipping the next entry. With
			// data.value 2 and targets [A, H1, B, H2], it takes H2 then H1 and leaves [A, B].
			for (int i = soulBindTarget.Count - 1; i > -1; i--) {
				if (soulBindTarget [i] is Unit.BaseHero && soulBindVictim.Count < data.value) {
					soulBindVictim.Add (soulBindTarget [i]);
					soulBindTarget.RemoveAt (i);
				}
			}
			// Fills the remaining slots from the front of the non-hero list. In the example above
			// 2 - 2 = 0 adds none; with data.value 3, A is added.
			for (int i = 0, l = Mathf.Min (soulBindTarget.Count, (int)data.value - soulBindVictim.Count); i < l; i++) {
				soulBindVictim.Add (soulBindTarget [i]);
			}
			for (int i = 0; i < soulBindVictim.Count; i++) {
				Unit.SoulBindEffect e = (Unit.SoulBindEffect)SingletonMonoBehaviour<Unit.EffectSpawner>.Instance.GetEffect (72);
				// The link starts 1.6 above the boss and one unit toward its facing side: x -1
				// normally, +1 when flipped.
				Vector3 v = new Vector3 (-1, 1.6f, 0);
				if (enemy.myRenderer.flipX) {
					v.x = 1;
				}
				e.Init (enemy.myTransform.position + v, soulBindVictim [i]);
				// Each subscription is removed either in HandleOnVictimGetKilled or in CloseSkill.
				soulBindVictim [i].OnGetKilled += HandleOnVictimGetKilled;
			}
			soulBindRange.gameObject.layer = ConstantLayer.nothing;
			Unit.BaseEffect ef = SingletonMonoBehaviour<Unit.EffectSpawner>.Instance.GetEffect (71);
			ef.myTransform.position = enemy.myTransform.position;
			ef.liveTime = data.time;
			ef.Init ();
			// StopSkill only sets the SKILL0_End trigger.
			Invoke ("StopSkill", data.time);
		}

		private void HandleOnVictimGetKilled (float damage, Unit.BaseUnit.DAMAGE_TYPE damageType, Unit.BaseUnit.ATTACK_TYPE attackType, Unit.BaseUnit attacker, Unit.BaseUnit target)
		{
			// A dead victim leaves the list, so CloseSkill does not hit it.
			soulBindVictim.Remove (target);
			target.OnGetKilled -= HandleOnVictimGetKilled;
		}

		public void CloseSkill ()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX (endSound [Random.Range (0, endSound.Length)]);
			for (int i = 0; i < soulBindVictim.Count; i++) {
				// Unsubscribing before the hit keeps a kill from reentering
				// HandleOnVictimGetKilled and shrinking the list mid-loop.
				soulBindVictim [i].OnGetKilled -= HandleOnVictimGetKilled;
				soulBindVictim [i].EventGetAttacked (9999, Unit.BaseUnit.DAMAGE_TYPE.DIRECT, Unit.BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, enemy, soulBindVictim [i]);
			}
		}

		private void PlayStartSound ()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX (startSound [Random.Range (0, startSound.Length)]);
		}

		private void PlayLoopSound ()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX (loopSound [Random.Range (0, loopSound.Length)]);
		}
	}
}
