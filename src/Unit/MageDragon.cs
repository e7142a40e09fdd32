/*
 * A summoned dragon ally run by a state machine. Assigning myAIState does the work of each change:
 * it sets layers, clears targets, starts regeneration and triggers animations. Leaving SKILL stops
 * the breath fire. The dragon flies to its rally point as an egg, hatches to IDLE, and fights
 * whatever its range trigger reports. When its ability is off cooldown and the target is on the
 * ground, it breathes fire at the target's position, then returns to the rally point. Regeneration
 * runs only in IDLE and pauses for two seconds after any damage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Unit
{
	public class MageDragon : BaseUnit, HasRangeUnit
	{
		public Image healthBar;
		public GameObject healthBarBg;
		public Bullet.MagicBall myFireBall;
		public Bullet.DragonFire myFire;
		[SerializeField]
		private Bullet.DragonFire currentFire;
		public range myRange;
		[SerializeField]
		private Vector3 _rallyPoint;
		/// <summary>
		/// The target's position when a cast starts. The fire is aimed here, not at the moving
		/// unit.
		/// </summary>
		private Vector3 skillPos;
		public Transform firePoint;
		public float skillDPS;
		public float skillTime;
		public float skillCooldown;
		private bool isSkillReady;
		private bool isTargetFly;

		private BaseUnit tempTarget;

		[SerializeField]
		private AI_STATE _myAIState;
		[SerializeField]
		private bool readyToAttack;

		[SerializeField]
		private AudioClip hatchSound;
		[SerializeField]
		private AudioClip[] attackSound;

		private bool canRegen;

		public Vector3 rallyPoint {
			get {
				return _rallyPoint;
			}
			set {
				_rallyPoint = value;
				// A new rally point sends the dragon moving from ATTACK, IDLE or SKILL. From EGG
				// it keeps flying as an egg, and in DIE it does not move.
				if (myAIState == AI_STATE.ATTACK || myAIState == AI_STATE.IDLE || myAIState == AI_STATE.SKILL) {
					myAIState = AI_STATE.MOVE;
				}
			}
		}

		public AI_STATE myAIState {
			get {
				return _myAIState;
			}
			set {
				// Leaving SKILL for any state stops the active fire before the new state is
				// applied.
				switch (_myAIState)
				{
				case AI_STATE.SKILL:
					currentFire.Stop();
					break;
				}
				_myAIState = value;
				switch (_myAIState) {
				case AI_STATE.IDLE:
					// Only IDLE turns detection back on. It restarts regeneration every second
					// after two seconds, and CancelInvoke first keeps repeats from stacking.
					myRange.gameObject.layer = ConstantLayer.enemy_only;
					CancelInvoke ("Regenation");
					InvokeRepeating ("Regenation", 2f, 1f);
					myAnim.SetTrigger (ConstantAnim.IDLE);
					break;
				case AI_STATE.ATTACK:
					break;
				case AI_STATE.DIE:
					gameObject.layer = ConstantLayer.nothing;
					myRange.gameObject.layer = ConstantLayer.nothing;
					enemyInSight.Clear();
					target = null;
					// CancelInvoke with no name cancels every pending call on this component:
					// regeneration, attack re-arm, skill cooldown and cast end. PushDragon is
					// invoked after this, so it still runs.
					CancelInvoke ();
					myAnim.SetTrigger (ConstantAnim.DIE);
					break;
				case AI_STATE.EGG:
					gameObject.layer = ConstantLayer.nothing;
					myRange.gameObject.layer = ConstantLayer.nothing;
					enemyInSight.Clear();
					target = null;
					myAnim.SetTrigger (Animator.StringToHash("preborn"));
					break;
				case AI_STATE.MOVE:
					// Moving, casting and the egg state disable the range trigger and drop
					// targets, so the dragon ignores enemies until it is IDLE again.
					myRange.gameObject.layer = ConstantLayer.nothing;
					enemyInSight.Clear();
					target = null;
					if ((rallyPoint - myTransform.position).x >= 0f) {
						myAnim.SetBool ("left", false);
					} else {
						myAnim.SetBool ("left", true);
					}
					myAnim.SetTrigger (ConstantAnim.IDLE);
					break;
				case AI_STATE.SKILL:
					myRange.gameObject.layer = ConstantLayer.nothing;
					enemyInSight.Clear();
					target = null;
					myAnim.SetTrigger (Animator.StringToHash("cast"));
					break;
				}
			}
		}

		public void OnDetectEnemyInRange (BaseUnit enemy)
		{
			enemyInSight.Add (enemy);
			if (!target) {
				target = enemy;
				if (target.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
				{
					isTargetFly = true;
				}
				else
				{
					isTargetFly = false;
				}
				myAIState = AI_STATE.ATTACK;
			}
		}

		public void OnEnemyGetOutRange (BaseUnit enemy)
		{
			// Leaving units are ignored outside ATTACK. In the other states the sight list is
			// already cleared.
			if (myAIState == AI_STATE.ATTACK) {
				enemyInSight.Remove (enemy);
				if (target && target.GetInstanceID () == enemy.GetInstanceID ()) {
					target = FindEnemy ();
					if (!target) {
						myAIState = AI_STATE.IDLE;
					} else {
						isTargetFly = target.myType.Contains(BaseUnit.UNIT_TYPE.FLY);
					}
				}
			}
		}

		void Start()
		{
			currentFire = (Bullet.DragonFire)BulletSpawner.Instance.GetBullet (myFire.id);
			currentFire.gameObject.SetActive (false);
		}

		public void Init(float hp, float damage, float armor, float resist, float moveSpeed, float attackSpeed, float skillDPS, float skillTime, float skillCooldown)
		{
			// Cancels a pending deactivation from an earlier death, so a resummoned dragon is not
			// hidden 0.6s later.
			CancelInvoke ("PushDragon");
			myAnim.ResetTrigger (Animator.StringToHash ("born"));
			maxHealth = hp;
			minRangedDamage = damage;
			maxRangedDamage = damage;
			maxArmor = armor;
			maxResistance = resist;
			maxMoveSpeed = moveSpeed;
			maxAttackSpeed = attackSpeed;
			this.skillDPS = skillDPS;
			this.skillTime = skillTime;
			this.skillCooldown = skillCooldown;
			isSkillReady = true;
			base.Init ();
			target = null;
			readyToAttack = true;
			canRegen = true;
			healthBarBg.SetActive (false);
		}

		public void OnUpgrade(float hp, float damage, float armor, float resist, float moveSpeed, float attackSpeed, float skillDPS, float skillTime, float skillCooldown)
		{
			// Removes active effects before base.Init reapplies stats, so effects do not carry
			// into the upgraded values.
			for (int i = 0; i < myEffects.Count; i++) {
				myEffects [i].OnGetRemove ();
			}
			myEffects.Clear ();
			maxHealth = hp;
			minRangedDamage = damage;
			maxRangedDamage = damage;
			maxArmor = armor;
			maxResistance = resist;
			maxMoveSpeed = moveSpeed;
			maxAttackSpeed = attackSpeed;
			this.skillDPS = skillDPS;
			this.skillTime = skillTime;
			this.skillCooldown = skillCooldown;
			base.Init ();
		}

		private void Hatch()
		{
			SoundManager.Instance.PlaySoundFX (hatchSound);
			// Moves the dragon to the ally layer so it can be hit, then enters IDLE, which turns
			// detection on.
			gameObject.layer = ConstantLayer.ally;
			myAIState = AI_STATE.IDLE;
		}

		private BaseUnit FindEnemy()
		{
			if (enemyInSight.Count > 0) {
				return enemyInSight [0];
			}
			return null;
		}

		void Update()
		{
			if (myAIState == AI_STATE.EGG) {
				// Snaps to the rally point when the remaining distance is shorter than one frame's
				// step. With moveSpeed 2 and deltaTime 0.02 the step is 0.04, which stops
				// overshoot and jitter.
				if (Vector3.Distance (myTransform.position, rallyPoint) < Time.deltaTime * moveSpeed) {
					myTransform.position = rallyPoint;
					myAnim.SetTrigger (Animator.StringToHash("born"));
				} else {
					myTransform.position += (rallyPoint - myTransform.position).normalized * moveSpeed * Time.deltaTime;
				}
			} else if (myAIState == AI_STATE.MOVE && !isStun) {
				if (Vector3.Distance (myTransform.position, rallyPoint) < Time.deltaTime * moveSpeed) {
					myTransform.position = rallyPoint;
					myAIState = AI_STATE.IDLE;
				} else {
					myTransform.position += (rallyPoint - myTransform.position).normalized * moveSpeed * Time.deltaTime;
				}
			} else if (myAIState == AI_STATE.ATTACK && !isStun) {
				if (canAttack && readyToAttack) {
					tempTarget = target;
					if ((tempTarget.myTransform.position - myTransform.position).x >= 0f) {
						myAnim.SetBool ("left", false);
					} else {
						myAnim.SetBool ("left", true);
					}
					// Casts only at ground targets. Otherwise the plain attack animation plays and
					// re-arms after attackSpeed.
					if (isSkillReady && !isTargetFly) {
						skillPos = tempTarget.myTransform.position;
						StartCastSkill ();
					} else {
						myAnim.SetTrigger (ConstantAnim.ATTACK);
						readyToAttack = false;
						Invoke ("ReadyToAttack", attackSpeed);
					}
				}
			} else if (myAIState == AI_STATE.SKILL) {
				// Silence cancels a cast. Switching to IDLE also stops the fire through the state
				// setter.
				if (isSilent) {
					myAIState = AI_STATE.IDLE;
				}
			}
		}

		private void ReadyToAttack()
		{
			readyToAttack = true;
		}

		private void WaitToRegen()
		{
			canRegen = true;
		}

		private void Regenation()
		{
			if (myAIState == AI_STATE.IDLE) {
				if (canRegen) {
					// Negative damage heals: regenRate is applied as a direct damage-over-time hit
					// on the dragon itself.
					EventGetAttacked (-regenRate, DAMAGE_TYPE.DIRECT, ATTACK_TYPE.DAMAGE_OVER_TIME, null, this);
				}
			} else {
				// The repeating call ends itself once the dragon leaves IDLE.
				CancelInvoke ("Regenation");
			}
		}

		public override void Attack ()
		{
			SoundManager.Instance.PlaySoundFX (attackSound[Random.Range(0, attackSound.Length)]);
			Bullet.MagicBall f = (Bullet.MagicBall)BulletSpawner.Instance.GetBullet (myFireBall.id);
			f.myTransform.position = firePoint.position;
			f.Init(minRangedDamage, this, tempTarget);
		}

		private void StartCastSkill()
		{
			myAnim.ResetTrigger (ConstantAnim.IDLE);
			// Entering SKILL clears the target and disables detection. skillPos was stored just
			// before this call, so the cast still has an aim point.
			myAIState = AI_STATE.SKILL;
			myAnim.SetTrigger (Animator.StringToHash("cast"));
			isSkillReady = false;
			Invoke ("SkillReady", skillCooldown);
		}

		private void CastSkill()
		{
			currentFire.gameObject.SetActive(true);
			currentFire.Init (skillDPS, firePoint.position, skillPos);
			// The breath lasts skillTime seconds.
			Invoke ("StopCastSkill", skillTime);
		}

		private void StopCastSkill()
		{
			// Returns to the rally point only if the cast was not already ended by silence or
			// death.
			if (myAIState == AI_STATE.SKILL) {
				myAIState = AI_STATE.MOVE;
			}
		}

		public override void TakeDamage (float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
		{
			base.TakeDamage (damage, damageType, attackType, attacker, target);
			// The bar hides at full health and at zero. Otherwise it fills by ratio, for example
			// 30 / 120 gives 0.25.
			if (health == maxHealth || health == 0) {
				healthBarBg.SetActive (false);
			} else {
				healthBarBg.SetActive (true);
				healthBar.fillAmount = health / maxHealth;
			}
			// Healing arrives as negative damage and does not reset the timer, so only real hits
			// pause regeneration for two seconds.
			if (damage >= 0f) {
				canRegen = false;
				CancelInvoke ("WaitToRegen");
				Invoke ("WaitToRegen", 2f);
			}
		}

		protected override void HandleOnGetKilled (float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
		{
			base.HandleOnGetKilled (damage, damageType, attackType, attacker, target);
			myAIState = AI_STATE.DIE;
			// Leaves 0.6 seconds for the death animation before the object is deactivated.
			Invoke ("PushDragon", 0.6f);
		}

		private void PushDragon()
		{
			gameObject.SetActive (false);
		}

		private void SkillReady()
		{
			isSkillReady = true;
		}

		public void OnInactive()
		{
			if (currentFire) {
				currentFire.gameObject.SetActive (false);
			}
			gameObject.SetActive (false);
		}

		public enum AI_STATE
		{
			EGG,
			IDLE,
			MOVE,
			ATTACK,
			SKILL,
			DIE
		}
	}
}
