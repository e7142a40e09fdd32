/*
 * Two-phase boss. It starts as WOLF with max health, armor and resistance scaled by ratio and its
 * skills off. A WOLF kill is not final: the boss leaves collision layers, and 0.9 s later
 * UpdateWolfDead swaps the animator, spawns a death effect and revives it as ALONE. ALONE divides
 * the stats by ratio, readies the skills and enables rangeAttack. isControl blocks movement and
 * attacks in Update until InitAlone runs 1.8 s later. In the ALONE phase a basic attack hits every
 * unit in rangeAttack, and a second kill is final.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Unit
{
	public class BossMoggun : BaseEnemy
	{
		public RuntimeAnimatorController[] anims;
		public BaseEffect effectDead;
		public RangeUnit rangeAttack;
		private BossState state;
		/// <summary>
		/// Gates movement, attacks and idle resets; false from a WOLF kill until InitAlone.
		/// </summary>
		private bool isControl;
		private enum BossState
		{
			WOLF,
			ALONE,
		}
		private float ratio = 0.5f;
		public override void OnEnable ()
		{
			base.OnEnable ();
			// Each enable restores the wolf controller anims[0].
			myAnim.runtimeAnimatorController = anims [0];
			infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
			isControl = true;
		}

		public override void Init (Map.WayPoint wp)
		{
			base.Init (wp);
			state = BossState.WOLF;
			SetData (state);
			healthBarBg.SetActive (true);
			ShowHealthBar ();
		}

		public override void Attack ()
		{
			if (state == BossState.ALONE) {
				foreach (BaseUnit unit in rangeAttack.list) {
					// Float roll from minDamage up to maxDamage + 1; negative rolls clamp to 0.
					float dam = Random.Range (minDamage, maxDamage + 1f);
					if (dam < 0) {
						dam = 0;
					}
					EventAttack (dam, DAMAGE_TYPE.PHYSIC, ATTACK_TYPE.MELEE, this, unit);
				}	
			} else {
				base.Attack ();
			}

		}

		private void UpdateWolfDead ()
		{
			myAnim.runtimeAnimatorController = anims [1];
			infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);

			distanceAttack = 0.8f;
			// effectDead is replaced by the spawned instance, so later calls take the id from that
			// instance.
			effectDead = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect (effectDead.id);
			effectDead.myTransform.position = myTransform.position;
			effectDead.Init ();
			// Clearing isDead revives the boss for the ALONE phase.
			isDead = false;
			state = BossState.ALONE;
			healthBarBg.gameObject.SetActive (true);
			SetData (state);
			isControl = false;
			// Sound plays at 1 s; control and the enemy layer return at 1.8 s.
			Invoke ("InitAlone", 1.8f);
			Invoke ("InitSound", 1f);
			myAnim.SetTrigger (ConstantAnim.INIT_IDLE);
		}

		private void InitAlone ()
		{
			isControl = true;
			gameObject.layer = ConstantLayer.enemy;
			if (AIState == AI_STATE.MOVE) {
				// Assigning direction to itself reruns the direction setter with the same value.
				direction = direction;
			}
		}

		private void InitSound ()
		{
			PlaySkillSound (0);
		}

		/// <summary>
		/// Example: if maxHealth is 1000 on entry, WOLF sets it to 500, and ALONE later divides
		/// that by 0.5, giving 1000 again, with health refilled to the new max each time.
		/// </summary>
		private void SetData (BossState state)
		{
			if (state == BossState.WOLF) {
				health = maxHealth = maxHealth * ratio;
				armor = maxArmor = maxArmor * ratio;
				resistance = maxResistance = maxResistance * ratio;
				foreach (var s in skills) {
					s.isReady = false;
				}
				rangeAttack.gameObject.SetActive (false);
			} else if (state == BossState.ALONE) {
				health = maxHealth = maxHealth / ratio;
				armor = maxArmor = maxArmor / ratio;
				resistance = maxResistance = maxResistance / ratio;
				foreach (var s in skills) {
					s.isReady = true;
				}
				rangeAttack.gameObject.SetActive (true);
			}
		}

		private void Update ()
		{
			if (AIState == AI_STATE.MOVE) {

				if (!isStun && isControl) {
					// Snaps to a waypoint within one frame's step: at moveSpeed 2 and deltaTime
					// 0.02, anything closer than 0.04 snaps.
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
				if (canAttack && !isStun && isControl && readyToAttack) {
					Skill.BaseSkillEnemy s = GetSkillActiveReady ();
					// The attack timer restarts whether a skill or a basic attack follows.
					readyToAttack = false;
					Invoke ("ReadyToAttack", attackSpeed);
					// Falls back to a basic attack when silenced, when no skill is ready, or while
					// isAnim is set.
					if (!isSilent && s != null && !isAnim) {
						s.PlaySkill ();
					} else {
						if (target) {
							UpdateDirection ();
						}
						myAnim.SetTrigger (ConstantAnim.ATTACK);
					}
				}
			}
		}

		public override void GetChallenged (BaseUnit challenger)
		{
			if (!isDead) {
				target = challenger;
				canAttack = false;
				// Resets to idle only on entering ATTACK and only while in control.
				if (AIState != AI_STATE.ATTACK && isControl) {
					ResetAnimMove ();
					myAnim.SetTrigger (ConstantAnim.IDLE);
				}
				AIState = AI_STATE.ATTACK;
			} else {
				// A dead boss ends the challenger's combat instead of engaging.
				challenger.OnCancelCombat ();
			}
		}

		public override void OnCancelCombat ()
		{
			if (!isDead) {
				AIState = AI_STATE.MOVE;
			} else {
				AIState = AI_STATE.DIE;
			}
			target = null;
			if (!isDead && isControl) {
				infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
				if (!infoAnim.tagHash.Equals (ConstantAnim.MOVE_TAG_HASH)) {
					direction = (path.points [nextPoint] - myTransform.position).normalized;
				}
			}
		}

		protected override void HandleOnGetKilled (float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
		{
			if (attacker) {
				attacker.EventKill (damage, damageType, attackType, attacker, target);
			}
			// A 50% roll shows a text effect picked by attack and damage type; other attack types
			// spawn it without Init.
			int uu = Random.Range (0, 100);
			if (uu < 50) {
				TextEffect textEffect = (TextEffect)SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect (14);
				textEffect.myTransform.position = myTransform.position + effectHeadPoint;
				if (attackType == ATTACK_TYPE.MELEE || attackType == ATTACK_TYPE.DAMAGE_OVER_TIME) {
					textEffect.Init (TextEffect.TEXT_TYPE.MELEE);
				} else if (attackType == ATTACK_TYPE.RANGED) {
					if (damageType == DAMAGE_TYPE.MAGIC) {
						textEffect.Init (TextEffect.TEXT_TYPE.MAGIC);
					} else if (damageType == DAMAGE_TYPE.PHYSIC) {
						textEffect.Init (TextEffect.TEXT_TYPE.BOW);
					} else {
						textEffect.Init (TextEffect.TEXT_TYPE.MELEE);
					}
				}
			}
			myAnim.SetTrigger (Animator.StringToHash ("die"));
			// WOLF: revive scheduled. ALONE: final death, the kill is reported, and PushEnemy runs
			// after 5 s.
			if (state == BossState.WOLF) {
				isControl = false;
				gameObject.layer = ConstantLayer.nothing;
				Invoke ("UpdateWolfDead", 0.9f);
			} else if (state == BossState.ALONE) {
				AIState = AI_STATE.DIE;
				gameObject.layer = ConstantLayer.nothing;
				EventManager.OnUnitKillAnEnemy (this, attacker);
				Invoke ("PushEnemy", 5);
			}
		}

		public override void PlayAttackSound ()
		{
			if (AttackSound.Audios.Length > 0 && Random.Range (0, 100) < AttackSound.ratio) {
				// WOLF uses clips 0 to 2 and ALONE clips 3 and 4, so the ALONE branch indexes up
				// to 4.
				if (state == BossState.WOLF) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySound (AttackSound.Audios [Random.Range (0, 3)]);
				} else {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySound (AttackSound.Audios [Random.Range (3, 5)]);
				}
			}
		}

		public override void PlayDieSound ()
		{
			if (DieSound.Audios.Length > 0 && Random.Range (0, 100) < DieSound.ratio) {
				// WOLF plays clip 0; ALONE plays clip 1 or 2.
				if (state == BossState.WOLF) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySound (DieSound.Audios [0]);
				} else {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySound (DieSound.Audios [Random.Range (1, 3)]);
				}
			}
		}

		public Text hpText;

		public override void ShowHealthBar ()
		{
			// Exactly zero health hides the bar. Otherwise the text shows truncated health and the
			// fill is the fraction, e.g. 250 / 1000 gives 0.25.
			if (health == 0) {
				healthBarBg.SetActive (false);
			} else {
				hpText.text = ((int)health).ToString ();
				healthBar.fillAmount = health / maxHealth;
			}
		}
	}
}
