/*
 * Boss that walks its path and, in combat, uses a ready skill or a basic attack, each limited by
 * ReadyToAttack after attackSpeed. While the skill in slot 0 plays, the boss stops walking and
 * keeps its direction. That skill attaches BossYeti_OnNewEffectAdded, which rejects every non-buff
 * effect until SetIsAnim clears isAnim and detaches it. Smash, Roar, Charge and IceAge spawn
 * bullets and effects sized from the data of skills 1, 2 and 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Unit
{
	public class BossYeti : BaseEnemy
	{

		public Text hpText;

		public override void Init (Map.WayPoint p)
		{
			base.Init (p);
			healthBarBg.SetActive (true);
			ShowHealthBar ();
		}

		private void Update ()
		{
			if (AIState == AI_STATE.MOVE) {
				// skills[0] must be a BossYetiSkill0; walking halts while its IsPlaySkill is set.
				if (!isStun && !(skills [0] as Skill.BossYetiSkill0).IsPlaySkill) {
					if (Vector3.Distance (myTransform.position, path.points [nextPoint]) < Time.deltaTime * moveSpeed) {
						myTransform.position = path.points [nextPoint];
						if (nextPoint == path.points.Count - 1) {
							OnGetLastPoint ();
						} else {
							OnStepComplete ();
						}
					} else if (infoAnim.tagHash.Equals (ConstantAnim.MOVE_TAG_HASH)) {
						myTransform.position = Vector3.MoveTowards (myTransform.position, path.points [nextPoint], Time.deltaTime * moveSpeed);
					} else {
						infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
					}
				}
			} else if (AIState == AI_STATE.ATTACK) {
				// Here isAnim blocks every new attack, not only skills.
				if (canAttack && !isStun && !isAnim && readyToAttack) {
					Skill.BaseSkillEnemy skill = GetSkillActiveReady ();
					readyToAttack = false;
					Invoke ("ReadyToAttack", attackSpeed);
					if (!isSilent && skill) {
						UpdateDirection ();
						skill.PlaySkill ();
					} else {
						UpdateDirection ();
						myAnim.SetTrigger (ConstantAnim.ATTACK);
					}
				}
			} 

		}

		public override void OnCancelCombat ()
		{
			if (!isDead) {
				AIState = AI_STATE.MOVE;
				// Direction is left alone while skill 0 plays.
				if (!(skills [0] as Skill.BossYetiSkill0).IsPlaySkill) {
					direction = (path.points [nextPoint] - myTransform.position).normalized;
				}
			}
			target = null;
		}

		private void Smash ()
		{
			Bullet.BlowUp blowUp = (Bullet.BlowUp)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet (30);
			PlaySkillSound (2);
			// The bullet starts 0.643 toward the facing side with direction +1 when flipped, -1
			// otherwise, and skill 1's range.
			if (myRenderer.flipX) {
				blowUp.myTransform.position = myTransform.position + new Vector3 (0.643f, 0, 0);
				blowUp.Init (1, skills [1].GetData ().range);
			} else {
				blowUp.myTransform.position = myTransform.position + new Vector3 (-0.643f, 0, 0);
				blowUp.Init (-1, skills [1].GetData ().range);
			}

		}

		private void Roar ()
		{
			BaseEffect e = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect (63);
			PlaySkillSound (3);
			if (myRenderer.flipX) {
				e.myTransform.position = myTransform.position + new Vector3 (0.147f, 0.994f, 0);
			} else {
				e.myTransform.position = myTransform.position + new Vector3 (-0.147f, 0.994f, 0);
			}
			e.myRenderer.flipX = myRenderer.flipX;
			e.Init ();
			Bullet.BuffDamage b = (Bullet.BuffDamage)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet (31);
			b.myTransform.position = myTransform.position;
			// Value and ratio become fractions: a value of 20 becomes 0.2.
			b.Init (skills [2].GetData ().range, skills [2].GetData ().value / 100f, skills [2].GetData ().ratio / 100f, skills [2].GetData ().time);
		}

		private void Charge ()
		{
			PlaySkillSound (0);
			BaseEffect e1 = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect (66);

			e1.myTransform.position = myTransform.position;
			e1.Init ();

			BaseEffect e2 = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect (67);

			e2.myTransform.position = myTransform.position + effectPoint;
			e2.Init ();
		}

		private void IceAge ()
		{
			PlaySkillSound (1);
			BaseEffect e1 = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect (65);
			if (myRenderer.flipX) {
				e1.myTransform.position = myTransform.position + new Vector3 (1.1f, 0, 0);
			} else {
				e1.myTransform.position = myTransform.position + new Vector3 (-1.1f, 0, 0);
			}
			e1.myRenderer.flipX = myRenderer.flipX;
			e1.Init ();

			Bullet.IceAge ia = (Bullet.IceAge)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet (32);
			ia.myTransform.position = myTransform.position;
			ia.Init (skills [0].GetData ().value, skills [0].GetData ().time, skills [0].GetData ().range);
		}

		protected override void ReadyToAttack ()
		{
			// Only re-arms readyToAttack.
			readyToAttack = true;
		}

		private void SetIsAnim (int isAnim)
		{
			// Any positive argument counts as true.
			this.isAnim = isAnim > 0 ? true : false;
			if (!this.isAnim) {
				// Removing a handler that is not attached leaves the event unchanged.
				OnNewEffectAdded -= BossYeti_OnNewEffectAdded;
			}
		}

		public void BossYeti_OnNewEffectAdded (DynamicEffect effect)
		{
			// Everything but BUFF effects is refused while this filter is attached.
			if (effect.myType != DynamicEffect.EFFECT_TYPE.BUFF) {
				effect.isAcceptable = false;
			}
		}

		/// <summary>
		/// Index of the first ready skill, or -1 when none is ready.
		/// </summary>
		public int GetReadySkill ()
		{
			for (int i = 0; i < skills.Count; i++) {
				if (skills [i].isReady) {
					return i;
				}
			}
			return -1;
		}

		public override void ShowHealthBar ()
		{
			if (health == 0) {
				healthBarBg.SetActive (false);
			} else {
				hpText.text = ((int)health).ToString ();
				healthBar.fillAmount = health / maxHealth;
			}

		}
	}
}
