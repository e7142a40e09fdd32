/*
 * Ranged enemy that refuses stun and silence effects. Update triggers SKILL0 whenever skill 0 is
 * ready and pauses walking by setting AIState to NONE. In combat it prefers skill 1, then melee
 * when challenged, then a ranged beam at rangeTarget, and leaves combat when the needed target is
 * missing. SetAnimState records the animation state that gates walking, and FinishCastingSkill
 * turns NONE back into MOVE. The direction setter maps the heading angle to a facing and a move
 * trigger.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Unit
{
	public class Notaria : BaseRangedEnemy
	{
		public AudioClip[] prepareFireSound;
		public AudioClip[] smokeSound;
		public Text hpText;
		public enum ANIM_STATE
		{
			IDLE,
			MOVE,
			ATTACK,
			DIE,
			SKILL

		}

		public ANIM_STATE myAnimState;

		public override void Start ()
		{
			OnNewEffectAdded += Notaria_OnNewEffectAdded; 
		}

		private void Notaria_OnNewEffectAdded (DynamicEffect effect)
		{
			if (effect.myType == DynamicEffect.EFFECT_TYPE.STUN || effect.myType == DynamicEffect.EFFECT_TYPE.SILENT) {
				effect.isAcceptable = false;
			}
		}

		override public Vector3 direction {
			get {
				return _direction;
			}
			set {
				_direction = value;
				myAnim.ResetTrigger (ConstantAnim.IDLE);
				// Sectors: above 128° faces left, 52° to 128° goes up, -52° to 52° faces right via
				// flipX, -128° to -52° goes down, the rest faces left. E.g. (0,1) gives 90°,
				// MOVE_UP.
				float dir = Mathf.Atan2 (_direction.y, _direction.x) * Mathf.Rad2Deg;
				AnimatorStateInfo infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
				if (dir > 128) {
					myRenderer.flipX = false;
					// A trigger is set only when that clip is not already playing.
					if (!infoAnim.IsName ("move_left")) {
						myAnim.SetTrigger (ConstantAnim.MOVE);
					}	
				} else if (dir > 52) {
					if (!infoAnim.IsName ("move_up"))
						myAnim.SetTrigger (ConstantAnim.MOVE_UP);
				} else if (dir > -52) {
					myRenderer.flipX = true;
					if (!infoAnim.IsName ("move_left")) {
						myAnim.SetTrigger (ConstantAnim.MOVE);
					}	
				} else if (dir > -128) {
					if (!infoAnim.IsName ("move_down"))
						myAnim.SetTrigger (ConstantAnim.MOVE_DOWN);
				} else {
					myRenderer.flipX = false;
					if (!infoAnim.IsName ("move_left")) {
						myAnim.SetTrigger (ConstantAnim.MOVE);
					}	
				}
			}
		}

		public override void Init (Map.WayPoint p)
		{
			// idle left là default
			myAnim.Play ("idle_left");
			base.Init (p);
			healthBarBg.SetActive (true);
		}

		private void Update ()
		{
			// Checked each frame whatever the AIState; only MOVE is paused, and a combat state is
			// kept.
			if (canAttack && skills [0].isReady && !isSilent) {
				if (myAnimState == ANIM_STATE.MOVE) {
					myAnim.Play ("idle_left");
				}
				myAnim.SetTrigger (ConstantAnim.SKILL0);
				if (AIState == AI_STATE.MOVE) {
					AIState = AI_STATE.NONE;
				}
			}

			if (AIState == AI_STATE.MOVE) {

				// Walks only while myAnimState is MOVE.
				if (!isStun && myAnimState == ANIM_STATE.MOVE) {
					if (Vector3.Distance (myTransform.position, path.points [nextPoint]) < Time.deltaTime * moveSpeed) {
						myTransform.position = path.points [nextPoint];
						if (nextPoint == path.points.Count - 1) {
							OnGetLastPoint ();
						} else {
							OnStepComplete ();
						}
					} else {
						myTransform.position = Vector3.MoveTowards (myTransform.position, path.points [nextPoint], Time.deltaTime * moveSpeed);
					}
				}
			} else if (AIState == AI_STATE.ATTACK) {
				if (canAttack && !isStun && readyToAttack) {
					if (skills [1].isReady && !isSilent) {
						myAnim.SetTrigger (ConstantAnim.SKILL1);
						readyToAttack = false;
						Invoke ("ReadyToAttack", attackSpeed);
					} else if (isChallenged) {
						if (target) {
							UpdateDirection ();
							myAnim.SetTrigger (Animator.StringToHash ("attack"));
							readyToAttack = false;
							Invoke ("ReadyToAttack", attackSpeed);
						} else {
							OnCancelCombat ();
						}
					} else {
						// Caching rangeTarget lets AttackRange aim even if rangeTarget is null by
						// then.
						tempRangeTarget = rangeTarget;
						if (tempRangeTarget) {
							UpdateDirectionRange ();
							myAnim.SetTrigger (Animator.StringToHash ("attack_range"));
							PlayAttackRangeSound ();
							readyToAttack = false;
							Invoke ("ReadyToAttack", attackSpeed);
						} else {
							OnCancelCombat ();
						}
					}

				}
			}
		}

		public override void Attack ()
		{
			base.Attack ();
			PlayAttackSound ();
		}

		public override void AttackRange ()
		{
			// A null rangeTarget keeps the previous cached target.
			if (rangeTarget != null) {
				tempRangeTarget = rangeTarget;
			}
			PlayAttackRangeSound ();
			BaseEffect ef = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect (73);
			// The beam starts 2 above the enemy and 0.118 toward its facing side.
			Vector3 originPoint = new Vector3 (-0.118f, 2, 0);
			if (myRenderer.flipX) {
				originPoint.x = 0.118f;
			}
			firePoint.position = myTransform.position + originPoint;
			ef.myTransform.position = myTransform.position + originPoint;
			// The beam is rotated to the target and stretched to its distance: dt (3, 4) gives
			// length 5 at about 53.13°.
			Vector2 dt = tempRangeTarget.myTransform.position + tempRangeTarget.effectPoint - (myTransform.position + originPoint);
			float tg = Mathf.Atan2 (dt.y, dt.x) * Mathf.Rad2Deg;
			ef.myTransform.rotation = Quaternion.Euler (0, 0, tg);
			ef.myRenderer.size = new Vector2 (dt.magnitude, 0.24f);
			ef.Init ();

			BaseEffect e2 = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect (77);
			e2.myTransform.position = tempRangeTarget.myTransform.position + tempRangeTarget.effectPoint;
			e2.Init ();
			EventAttack (Random.Range (minRangedDamage, maxRangedDamage), DAMAGE_TYPE.MAGIC, ATTACK_TYPE.RANGED, this, tempRangeTarget);
		}

		private void SetAnimState (ANIM_STATE s)
		{
			myAnimState = s;
		}

		private void PlaySkillSummonWarg ()
		{
			skills [0].PlaySkill ();
		}

		private void PlaySkillSoulBind ()
		{
			skills [1].PlaySkill ();
		}

		private void FinishCastingSkill ()
		{
			// Resumes walking only if the cast paused it.
			if (AIState == AI_STATE.NONE) {
				AIState = AI_STATE.MOVE;
				direction = (path.points [nextPoint] - myTransform.position).normalized;
			}
			// Clears attack triggers set before or during the cast so they do not fire afterwards.
			myAnim.ResetTrigger (ConstantAnim.ATTACK);
			myAnim.ResetTrigger (ConstantAnim.ATTACK_RANGE);
		}

		private void PlayPrepareFireSound ()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX (prepareFireSound [Random.Range (0, prepareFireSound.Length)]);	
		}

		private void PlaySmokeSound (int id)
		{
			// id indexes smokeSound directly.
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX (smokeSound [id]);	
		}

		public override void ShowHealthBar ()
		{
			// Zero hides the bar; otherwise it shows truncated health and the health / maxHealth
			// fill.
			if (health == 0) {
				healthBarBg.SetActive (false);
			} else {
				hpText.text = ((int)health).ToString ();
				healthBar.fillAmount = health / maxHealth;
			}

		}
	}
}
