/*
 * Drives a player-controlled hero in a 2D Unity scene as a per-frame state machine over IDLE,
 * RALLY, ATTACK, MOVE, JUMP and DIE. Input arrives through HandleOnSelectPosition and Skill, which
 * set target points and start either a timed straight-line move (Move) or a PolyNav agent path
 * (MoveAI); Update then advances the current state each frame. In that loop it listens for enemies
 * reported by the detect colliders, picks melee or ranged mode, fires attacks on an Invoke-based
 * cooldown, regenerates health while rallying and revives after a countdown. InitHero(true) must
 * run first so LoadData fills stats, skills and skin from user and local data before Init resets
 * runtime flags; revivals call only Init. Shared flags such as canAttack, canListenAttack, isAnim,
 * readyToAttack and timeRallyCurrent are what couple these paths together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Unit {
	public class BaseHero : BaseUnit, HasRangeUnit {
		
		/// <summary>
		/// Parameterless delegate shared by the experience and attack events below.
		/// </summary>
		public delegate void EvenNoParam();
		/// <summary>
		/// Raised at the end of each SetExpEnemyKill call, whether or not a level was gained.
		/// </summary>
		public event EvenNoParam OnUpExp;
		/// <summary>
		/// Raised from HeroAttack just before the attack trigger is set, in both melee and ranged
		/// mode, and only when the target is alive and active.
		/// </summary>
		public event EvenNoParam OnHeroBeginAttack;
		/// <summary>
		/// Raised from Attack, AttackRange and HeroDealDamageAttack; LoadData subscribes the
		/// life-steal handler here when lifeSteal is above zero.
		/// </summary>
		public event EvenNoParam OnHeroDealDamageAttack;

		/// <summary>
		/// Sorts skills by descending order value: orders 1, 3, 2 sort to 3, 2, 1; equal orders
		/// compare as 0, so List.Sort does not keep their relative position.
		/// </summary>
		public class Order : IComparer<Skill.BaseSkillHero> {
			int IComparer<Skill.BaseSkillHero>.Compare (Skill.BaseSkillHero skill_x,
				Skill.BaseSkillHero skill_y) {
				if (skill_x.order < skill_y.order) {
					return 1;
				} else if (skill_x.order > skill_y.order) {
					return -1;
				} else {
					return 0;
				}
			}
		}

		/// <summary>
		/// Setting the direction also sets the sprite flip: any x of zero or more flips the
		/// renderer, so facing right means flipX true, which is why Init maps isFlip true back to
		/// Vector3.right.
		/// </summary>
		public Vector3 direction {
			set {
				_direction = value;
				SetFlip (_direction.x >= 0f ? true : false);
			}

			get {
				return _direction;
			}
		}

		/// <summary>
		/// Scratch flag used only inside ListenAttack to record whether any sighted enemy lies
		/// inside the map limits.
		/// </summary>
		private bool checkListenEnemy;
		/// <summary>
		/// Highest passive order accepted so far in GetSkillReady; reset to -1 at the start of each
		/// scan.
		/// </summary>
		private int order;
		// direction.
		private Vector3 _direction;
		/// <summary>
		/// Seconds spent in IDLE before the hero switches to RALLY; LoadHero overwrites it from the
		/// hero data.
		/// </summary>
		public float timeCooldownRally = 2f;
		/// <summary>
		/// Copied into timeReviveCurrent by Dead; LoadHero replaces it with the value computed for
		/// the current level.
		/// </summary>
		public float timeRevive = 10f;
		/// <summary>
		/// When the attack interval is shorter than this, LoadData raises AttackAnimationSpeed to
		/// duration divided by interval, e.g. 0.5 / 0.25 gives 2.
		/// </summary>
		public float attackAnimationDuration = 0.5f;

		/// <summary>
		/// Set when a skill was requested out of range so the hero must travel first; the MOVE
		/// branch of Update plays the skill at nextPointSkill once the hero is idle again.
		/// </summary>
		[HideInInspector]
		public bool skillActiveReady;
		// index skill current.
		private int indexSkillCurrent;
		//speed move when use skill
		public float moveSpeedFast;
		//min distance to move fast
		public float limitMoveFast;
		// level
		public int level;
		/// <summary>
		/// Accumulated experience; SetExpEnemyKill levels up while it strictly exceeds
		/// exp_up_level.
		/// </summary>
		public float exp;
		/// <summary>
		/// Threshold for the next level, recomputed through GlobalFunction.GetExpHeroUpLevel
		/// whenever level changes.
		/// </summary>
		public float exp_up_level;
		public Color selectedColor;

		/// <summary>
		/// Fraction of a fresh damage roll returned as healing after each dealt attack, e.g. 0.1 on
		/// a roll of 50 heals 5.
		/// </summary>
		public float lifeSteal;
		// list skin.
		public List<SkinHero> listSkins;

		//hp bar.
		public GameObject healthBarBg;
		/// <summary>
		/// Filled to health / maxHealth, and only while healthBarBg is active.
		/// </summary>
		public UnityEngine.UI.Image healthBar;
		//icon skill.
		public List<Sprite> listSkillIcon;
		//image.
		public Sprite imageLarge;

		//rigidbody.
		public Rigidbody2D myRigi;
		/// <summary>
		/// When non-null, Dead reports the kill through EventManager and SetControlUI initialises
		/// this button.
		/// </summary>
		[HideInInspector]
		public HeroButton btnHeroUI;
		[HideInInspector]
		public SkillButton btnSkillUI;
		/// <summary>
		/// Melee detection circle; its radius bounds engagement in GetEnemyAttack and the stand-off
		/// distance in GetPointEnemyAttack, and its layer is switched off on death.
		/// </summary>
		public range myDetectAttack;
		// detect range.
		public RangeUnit myDetectRange;
		//poly nav agent.
		public PolyNavAgent agent;

		// attack type.
		public BaseUnit.ATTACK_TYPE attackTypeUnit;
		// damage type.
		public BaseUnit.DAMAGE_TYPE damageTypeUnit; 

		// list active skill.
		[SerializeField] 
		private List<Skill.BaseSkillHero> listActive = new List<Skill.BaseSkillHero> ();

		// list order active skill.
		[SerializeField] 
		private List<int> listOrderActive = new List<int> ();

		// list passive skill.
		[SerializeField] 
		private List<Skill.BaseSkillHero> listPassive = new List<Skill.BaseSkillHero> ();

		// list order passive skil.
		[SerializeField] 
		private List<int> listOrderPassive = new List<int> ();

		//sounds
		public HeroSound AttackSound;

		public HeroSound AttackRangeSound;

		public HeroSound DieSound;

		public HeroSound TakeDamageSound;

		/// <summary>
		/// Indexed by skill index in PlaySkillSound; an index past the end of the array plays
		/// nothing.
		/// </summary>
		public HeroSound[] SkillSounds;
		/// <summary>
		/// Hidden on death and shown again by Init.
		/// </summary>
		public GameObject aura;
		/// <summary>
		/// Shown three seconds after death through Invoke and hidden again by Init.
		/// </summary>
		public GameObject graveGo;
		// move type hero.
		protected MoveType moveType = MoveType.NORMAL;
		// state hero.
		public StateUnit myState = StateUnit.IDLE;

		/// <summary>
		/// Mirrors myRenderer.flipX, written by SetFlip.
		/// </summary>
		[HideInInspector]
		public bool isFlip;
		// check animation hero skill.
		protected bool isAnim;
		/// <summary>
		/// Last trigger id sent by SetTriggerAnim; the same trigger is not resent until this
		/// changes, which is why several paths reset it to ConstantAnim.NONE before triggering.
		/// </summary>
		[HideInInspector]
		protected int idAnim = ConstantAnim.NONE;
		/// <summary>
		/// Blocks player move input while false; cleared on death and during jumps, restored by
		/// Init or when a jump ends.
		/// </summary>
		protected bool canControl = true;
		/// <summary>
		/// Checked at the top of Skill; Init sets it true.
		/// </summary>
		protected bool canSkill = true;
		// next move.
		protected Vector3 nextPoint;
		// next position use skill.
		protected Vector3 nextPointSkill;
		/// <summary>
		/// Rally point: IDLE and RALLY walk back here once the hero has drifted more than 0.3 units
		/// from it.
		/// </summary>
		protected Vector3 previousPoint; // last move.
		/// <summary>
		/// Cached animator state of layer 0; it is refreshed only at specific points, so the tag
		/// checks in Update compare against the last refresh.
		/// </summary>
		protected AnimatorStateInfo infoAnim;
		/// <summary>
		/// Remaining seconds of a straight-line move or jump; a positive value keeps the MOVE
		/// branch moving, and zero hands control to the arrival checks.
		/// </summary>
		protected float timeMoveCurrent;

		// limit width in scene.
		private float limitWidth;
		// limit height in scene.
		private float limitHeight;

		/// <summary>
		/// Attack cooldown gate: cleared when an attack or skill starts and set again by the
		/// ReadyToAttack Invoke after attackSpeed seconds.
		/// </summary>
		private bool readyToAttack;
		/// <summary>
		/// Allows IDLE or RALLY a single check for returning to previousPoint; reset whenever
		/// combat ends or a move finishes.
		/// </summary>
		private bool checkMoveBack = true;
		/// <summary>
		/// True once the hero has reached its slot and is engaged; IsAttack also requires a target
		/// and the ATTACK state.
		/// </summary>
		private bool isAttack;
		/// <summary>
		/// Set by GetPointEnemyAttack when the chosen enemy already fights another unit, so the
		/// hero stands on the far side; CheckMoveTarget uses it to reposition once that enemy is
		/// free.
		/// </summary>
		private bool isSecondTarget;

		private float timeReviveCurrent;
		private float timeRallyCurrent;
		/// <summary>
		/// Countdown in RALLY to the next random idle animation, reset to a value between 10 and 15
		/// seconds.
		/// </summary>
		private float timeRandomIdleCurrent;
		private float moveSpeedCurrent;
		/// <summary>
		/// Marks a move started by Skill to get within range; CancelSkill undoes movement only when
		/// this is set.
		/// </summary>
		private bool isMoveSkillActive;
		/// <summary>
		/// One-shot permission for Update to call ListenAttack; each state consumes it, and combat
		/// end, arrival or a jump ending restore it.
		/// </summary>
		private bool canListenAttack;
		/// <summary>
		/// Selects agent pathing over timed straight-line movement in the MOVE branch; set by
		/// MoveAI and cleared by Move.
		/// </summary>
		private bool canMoveAI;
		/// <summary>
		/// Records that the agent destination was already issued, so SetDestination runs once per
		/// MoveAI call.
		/// </summary>
		private bool isMoveAI;
		/// <summary>
		/// Flying units are ignored; others join enemyInSight, and the hero enters ATTACK only when
		/// it is not animating a skill, not already engaged, and ListenAttack finds a usable enemy.
		/// </summary>
		public virtual void OnDetectEnemyInRange(BaseUnit enemy) {
			// we can kill land unit and water unit
			if(!enemy.myType.Contains(UNIT_TYPE.FLY)) {
				enemyInSight.Add (enemy);
				if (!isAnim && !IsAttack() && ListenAttack ()) {
					myState = StateUnit.ATTACK;
				}
			}
		}

		/// <summary>
		/// Losing the current target ends combat here only in melee mode; ranged loss is handled by
		/// OnEnemyOutRange.
		/// </summary>
		public virtual void OnEnemyGetOutRange(BaseUnit enemy) {
			enemyInSight.Remove (enemy);
			if (target && target.GetInstanceID () == enemy.GetInstanceID()) {
				if (attackTypeUnit == ATTACK_TYPE.MELEE) {
					OnCancelCombat ();
				}
			}
		}

		/// <summary>
		/// Wired to myDetectRange in SetControlUI; the enemy argument is unused and the same checks
		/// as OnDetectEnemyInRange decide whether to enter ATTACK.
		/// </summary>
		private void OnEnemyInRange(BaseUnit enemy) {
			if (!isAnim && !IsAttack() && ListenAttack ()) {
				myState = StateUnit.ATTACK;
			}
		}

		/// <summary>
		/// Ends combat only when an active ranged engagement loses its own target from the range
		/// collider.
		/// </summary>
		private void OnEnemyOutRange(BaseUnit enemy) {
			if (IsAttack () && target.GetInstanceID () == enemy.GetInstanceID () && attackTypeUnit == ATTACK_TYPE.RANGED) {
				OnCancelCombat ();
			}
		}

		// cancel combat.
		public override void OnCancelCombat() {
			// Resets all combat flags and returns to IDLE; a move animation still showing is
			// replaced by IDLE0.
			base.OnCancelCombat ();

			// cancel this hero
			if (attackTypeUnit == ATTACK_TYPE.MELEE && target) {
				// The target's combat is cancelled too when it has no target or is fighting this
				// hero; one busy with another unit keeps fighting.
				if (target.target) {
					// cancel target if target's target is this hero.
					if (target.target.GetInstanceID () == GetInstanceID ()) {
						target.OnCancelCombat ();
					}
				} else {
					target.OnCancelCombat ();
				}
			}

			target = null;

			isSecondTarget = false;
			isAttack = false;
			canAttack = true;
			timeRallyCurrent = 0f;
			checkMoveBack = true;
			canListenAttack = true;
			// Refreshing infoAnim here also updates the cached state that the tag checks in Update
			// read.
			infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
			if (infoAnim.tagHash.Equals (ConstantAnim.MOVE_TAG_HASH)) {
				SetTriggerAnim (ConstantAnim.IDLE0);
			}
			myState = StateUnit.IDLE;
		}

		/// <summary>
		/// After the base damage the health bar is refreshed; a rallying hero hit while seeing no
		/// melee enemy walks to a slot beside the attacker, unless the attacker is outside the map
		/// limits.
		/// </summary>
		public override void TakeDamage(float damage, DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target) {
			base.TakeDamage (damage, damageType, attackType, attacker, target);

			SetHealth (health);

			// Only positive damage counts, so heals passed as negative damage do not pull the hero
			// off its rally point.
			if (myState == StateUnit.RALLY && damage > 0f) { // active denfend.
				timeRallyCurrent = 0f;
				if (enemyInSight.Count == 0 && attacker && !CheckLimitPositionMap (attacker.myTransform.position)) {
					// hero move to position target attack.
					SetNextPosition (GetPointEnemyAttack (attacker));
					MoveToTarget (attacker);
				}
			}
		} // end take damage.

		/// <summary>
		/// Dead runs after the base kill handling.
		/// </summary>
		protected override void HandleOnGetKilled(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target) {
			base.HandleOnGetKilled (damage, damageType, attackType, attacker, target);

			Dead ();
		}

		// hero dead.
		public virtual void Dead() {
			
			// Combat is cancelled while the hero is still alive, then detection and the hero's own
			// layer move to ConstantLayer.nothing until Init moves them back.
			OnCancelCombat ();

			isDead = true;

			// set detect range.
			SetDetectRange(false);

			// set layer hero.
			SetLayerHero (false);

			// Update's DIE branch counts this down and calls InitHero(false) at zero, so a revive
			// takes timeRevive seconds.
			timeReviveCurrent = timeRevive;
			timeMoveCurrent = 0f;

			agent.Stop ();

			myState = StateUnit.DIE;
			canControl = false;

			// Zero health hides the bar, since SetHealth hides it at zero or full health.
			SetHealth (0f, 0f);

			// play anim.
			SetTriggerAnim (ConstantAnim.DIE0);

			if (btnHeroUI) {
				EventManager.OnKillAnHero (this);
			}

			// update ui dead cooldown.
			if (btnSkillUI) {
				btnSkillUI.UpdateDeadUI ();
			}

			// inactive aura.
			if (aura) {
				aura.gameObject.SetActive (false);
			}

			// The grave appears after a fixed three-second delay; Init hides it again on revive.
			Invoke ("SetActiveGrave", 3f);
		}

		private void SetActiveGrave() {
			
			if (graveGo) {
				graveGo.SetActive (true);
			}
		}

		// set detect range.
		public virtual void SetDetectRange(bool value) {
			// Both detect colliders switch together between enemy_only and nothing; myDetectRange
			// is optional.
			if (value) {
				myDetectAttack.gameObject.layer = ConstantLayer.enemy_only;
				if (myDetectRange != null) {
					myDetectRange.gameObject.layer = ConstantLayer.enemy_only;
				}
			} else {
				myDetectAttack.gameObject.layer = ConstantLayer.nothing;
				if (myDetectRange != null) {
					myDetectRange.gameObject.layer = ConstantLayer.nothing;
				}
			}
		}

		// set layer hero.
		public virtual void SetLayerHero(bool value) {
			// ally while alive, nothing while dead.
			if (value) {
				gameObject.layer = ConstantLayer.ally;
			} else {
				gameObject.layer = ConstantLayer.nothing;
			}
		}

		// attack
		public virtual void HeroAttack() {
			// Both modes face the target and pick one of two triggers at random, since
			// Random.Range(0, 2) returns 0 or 1; idAnim is reset so the trigger fires even if the
			// same one was chosen last time. A missing, dead or inactive target ends combat
			// instead.
			if (attackTypeUnit == ATTACK_TYPE.MELEE) {
				
				if (target && !target.isDead && target.gameObject.activeInHierarchy) {
					if (OnHeroBeginAttack != null) {
						OnHeroBeginAttack ();
					}

					UpdateDirection (target.myTransform.position);
					idAnim = ConstantAnim.NONE;
					SetTriggerAnim (UnityEngine.Random.Range (0, 2) > 0 ? ConstantAnim.ATTACK0 : ConstantAnim.ATTACK1);
				} else {
					OnCancelCombat ();
				}

			} else if (attackTypeUnit == ATTACK_TYPE.RANGED) {
				if (target && !target.isDead && target.gameObject.activeInHierarchy) {
					if (OnHeroBeginAttack != null) {
						OnHeroBeginAttack ();
					}

					UpdateDirection (target.myTransform.position);
					idAnim = ConstantAnim.NONE;
					SetTriggerAnim (UnityEngine.Random.Range (0, 2) > 0 ? ConstantAnim.ATTACK2 : ConstantAnim.ATTACK3);

					PlayAttackRangeSound();
				} else {
					OnCancelCombat ();
				}
			}
		} // end hero attack.

		// attack range.
		public virtual void AttackRange() {
			if (OnHeroDealDamageAttack != null) {
				OnHeroDealDamageAttack ();
			}
		}

		/// <summary>
		/// Runs the base attack, plays a clip, then raises the deal-damage event that drives life
		/// steal.
		/// </summary>
		public override void Attack() {
			base.Attack ();
			PlayAttackSound ();
			HeroDealDamageAttack();
		}

		protected void HeroDealDamageAttack() {
			if (OnHeroDealDamageAttack != null) {
				OnHeroDealDamageAttack ();
			}
		}

		/// <summary>
		/// Stun locks both buttons while silence locks only the skill button; a hero caught
		/// mid-move stops its agent and shows idle unless dead.
		/// </summary>
		public void UpdateUI() {
			if (isStun) {
				if (btnHeroUI != null) {
					btnHeroUI.UpdateLock ();
				}
				if (btnSkillUI != null) {
					btnSkillUI.UpdateLock ();
				}
			} else if (isSilent) {
				if (btnSkillUI != null) {
					btnSkillUI.UpdateLock ();
				}
			}

			if (myState == StateUnit.MOVE) {
				agent.Stop ();
				if (!isDead) {
					SetTriggerAnim (ConstantAnim.IDLE0);
				}
			}
		}

		/// <summary>
		/// When a stun ends during MOVE, the move restarts toward nextPoint as a plain Move rather
		/// than agent pathing, or the agent is stopped if the hero is dead.
		/// </summary>
		public void ExpireStun() {
			
			if (myState == StateUnit.MOVE) {
				if (!isDead) {
					Move (nextPoint);
				} else {
					agent.Stop ();
				}
			}
		}

		// ready to attack;
		private void ReadyToAttack() {
			readyToAttack = true;
		}

		private void UpdateMoveAttack() {
			
		}

		/// <summary>
		/// Runs each frame in ATTACK while not yet engaged. Melee drops a target that is gone or 5
		/// or more units away, otherwise walks to nextPoint and engages on arrival; ranged engages
		/// while the target stays in the range list. With no target a new one is chosen.
		/// </summary>
		private void UpdateCheckAttack() {
			
			if (target) {
				
				if (attackTypeUnit == ATTACK_TYPE.MELEE) {
					if (!CheckCanAttack ()) {
						
						if (!target.gameObject.activeInHierarchy || target.isDead) {
							
							enemyInSight.Remove (target);
						}
						OnCancelCombat ();

						return;
					}

					// CheckDistanceAttack snaps the hero onto nextPoint once within one frame of
					// travel; both sides are then allowed to attack.
					if (CheckDistanceAttack ()) {
						isAttack = true;
						// hero can attack.
						canAttack = true;
						// enemy can attack.
						target.canAttack = true;
					} else {
						MoveToTarget (target);
					}
				} else if (attackTypeUnit == ATTACK_TYPE.RANGED) {
					isAttack = true;
					if (CheckDistanceAttackRange ()) {
						if (!target.isDead) {
							canAttack = true;

							// update direction.
							UpdateDirection (target.myTransform.position);
						} else {
							myDetectRange.list.Remove (target);
							OnCancelCombat ();
						}

					} else {
						OnCancelCombat ();
					}
				}
			} else { // find new enemy
				// Melee takes an enemy from enemyInSight and claims the slot beside it,
				// challenging an enemy that has no target yet; a slot outside the map drops back
				// to IDLE.
				if (attackTypeUnit == ATTACK_TYPE.MELEE) {
					BaseUnit enemy = GetEnemyAttack ();
					if (enemy) {
						Vector3 position = GetPointEnemyAttack (enemy);

						if (!CheckLimitPositionMap (position)) {
							
							SetNextPosition (position);
							target = enemy;

							// check and set challenged for enemy.
							if (!target.target && target is BaseEnemy) {
								(target as BaseEnemy).GetChallenged (this);
							}
						} else {
							target = null;
							myState = StateUnit.IDLE;
							canListenAttack = true;
							infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
							if (infoAnim.tagHash.Equals (ConstantAnim.MOVE_TAG_HASH)) {
								SetTriggerAnim (ConstantAnim.IDLE0);
							}	
						}
					} else {
						myState = StateUnit.IDLE;
						canListenAttack = true;
					}
				} else if (attackTypeUnit == ATTACK_TYPE.RANGED) {
					// Ranged takes the first unit in the range list; the state stays ATTACK and
					// engagement is checked on the next frame.
					BaseUnit enemy = GetEnemyAttackRange ();
					if (enemy) {
						// set enemy.
						target = enemy;
					}
				}
			}
		} // check attack

		// set health hero.
		public virtual void SetHealth(float health, float offset = 0f) {
			// The bar shows only while the hero is hurt but alive: 50 of 200 shows it filled to
			// 0.25, while 200 of 200 or 0 hides it.
			this.health = health;

			// draw damage color red.
			if (offset > 0f) {
				EventTakeDamage (-offset, DAMAGE_TYPE.DIRECT, ATTACK_TYPE.DAMAGE_OVER_TIME, null, this);
			}

			// always check.
			if (this.health == 0f || this.health == maxHealth) {
				if (healthBarBg.activeSelf) {
					healthBarBg.SetActive (false);
				}
			} else {
				if (!healthBarBg.activeSelf) {
					healthBarBg.SetActive (true);
				}
			}

			if(healthBarBg.activeSelf) {
				healthBar.fillAmount = this.health / maxHealth;
			}
		} // end set health hero.

		private Vector3 CalculatorPointEnemy() {
			
			return Vector3.zero;
		}

		// distance walk another target.
		private bool CheckMoveTarget() {
			// True when the hero stands as a second blocker and the enemy has since lost its
			// target, so Update moves the hero to the front slot.
			if (isSecondTarget && isAttack && target && !target.target) {
				return true;
			}

			return false;
		}

		// check cancel attack range.
		private bool CheckCancelAttackRange() {
			// True when a ranged engagement is active while a melee enemy is in sight; Update then
			// drops the ranged target and switches back to melee.
			if (isAttack && target && enemyInSight.Count > 0) {
				return true;
			}
			return false;
		}

		// move to target.
		private void MoveToTarget(BaseUnit target) {
			// Walks to nextPoint, which the caller sets beforehand, not to the target's position;
			// canAttack stays off until arrival.
			if (target != null) {
				canAttack = false;
				Move (nextPoint);
			}
		}

		// listen attack.
		private bool ListenAttack() {
			// Chooses the attack mode as a side effect: melee when any sighted enemy is inside the
			// map limits, otherwise ranged when the range list is non-empty. It returns false when
			// canAttack is off, or when every sighted enemy is out of bounds, in which case ranged
			// is not tried.
			if (canAttack) {
				if (enemyInSight.Count > 0) {
					checkListenEnemy = false;
					foreach (BaseUnit b in enemyInSight) {
						if (!CheckLimitPositionMap(b.myTransform.position)) {
							checkListenEnemy = true;
							break;
						}
					}

					if (checkListenEnemy) {
						attackTypeUnit = BaseUnit.ATTACK_TYPE.MELEE;
						return true;
					} else {
						return false;
					}
				} else if (myDetectRange && myDetectRange.list.Count > 0) { // // check taget defend
					attackTypeUnit = BaseUnit.ATTACK_TYPE.RANGED;
					return true;
				} 
			}
			return false;
		}

		// is attack
		protected bool IsAttack() {
			if (isAttack && target && myState == StateUnit.ATTACK) {
				return true;
			}
			return false;
		}

		// get enemy attack.
		private BaseUnit GetEnemyAttack() {
			// Defaults to the first sighted enemy, then overrides it with the last listed one that
			// has no target, is not a BaseRangedEnemy and lies within the melee circle on the XY
			// plane.
			BaseUnit baseEnemy = null;

			// get the first enemy.
			if (enemyInSight.Count > 0) {
				baseEnemy = enemyInSight [0];
			}

			// check find enemy no target.
			foreach (BaseUnit b in enemyInSight) {
				if (b.target == null && !(b is BaseRangedEnemy)) {
					Vector3 direction = b.myTransform.position - myTransform.position;
					direction.z = 0f;

					if (direction.magnitude <= myDetectAttack.myCircle.radius) {
						baseEnemy = b;
					}
				}
			}

			return baseEnemy;
		}

		// get enemy attack range attack.
		private BaseUnit GetEnemyAttackRange() {
			// Called in ranged mode, which ListenAttack selects only when myDetectRange exists.
			if (myDetectRange.list.Count > 0) {
				return myDetectRange.list [0];
			}
			return null;
		}

		// get position attack enemy.
		private Vector3 GetPointEnemyAttack(BaseUnit baseEnemy) {
			// reset target.
			isSecondTarget = false;

			// The hero stands on the side the enemy faces, at the sum of both attack distances
			// clamped just inside the melee circle: 0.6 and 0.8 with radius 1.2 give 1.15 units.
			if (baseEnemy is BaseEnemy) {
				BaseEnemy enemy = baseEnemy as BaseEnemy;

				// position local left right.
				float distanceEnemy = baseEnemy.distanceAttack; // attack enemy.
				float distanceHero = distanceAttack; // attack hero.
				float distance = distanceEnemy + distanceHero;

				distance = Mathf.Clamp (distance, 0f, myDetectAttack.myCircle.radius - 0.05f);
				Vector3 position = enemy.myTransform.position;
				Vector3 localPosition = Vector3.right * distance;

				if (enemy.direction.x >= 0f) {
					position = enemy.myTransform.position + localPosition;
				} else {
					position = enemy.myTransform.position - localPosition;
				}

				/*
				 * check enemy has target and target is another hero or not.
				 * Case 1: enemy not have target -> enemy is free attack.
				 * Case 2: enemy has target, target is this hero -> enemy want hero block.
				 * Case 3: enemy has target, target isn't this hero -> enemy want two hero or more block.
				 */
				if (enemy.target) {
					// Another unit already holds the front slot, so the hero takes the back side,
					// with up to 0.1 units of random jitter on each axis.
					if (enemy.target.GetInstanceID () != GetInstanceID ()) {
						isSecondTarget = true;

						// find other site.
						if (enemy.direction.x >= 0f) {
							position = enemy.myTransform.position - localPosition;						
						} else {
							position = enemy.myTransform.position + localPosition;						
						}

						position.x = UnityEngine.Random.Range (position.x - 0.1f, position.x + 0.1f);
						position.y = UnityEngine.Random.Range (position.y - 0.1f, position.y + 0.1f);
					}
				}

				// z = y / 10 sorts sprites by height, e.g. y = 2 gives z = 0.2; a unit that is not
				// a BaseEnemy yields the hero's own position.
				position.z = position.y / 10f;

				return position;
			}
			return myTransform.position;
		}

		// check enemy in distance attack.
		private bool CheckDistanceAttack() {
			// Arrival means being within one frame's travel at moveSpeed; the position then snaps
			// exactly and the move timer is cleared.
			if (Vector3.Distance (myTransform.position, nextPoint) <= Time.deltaTime * moveSpeed) {
				myTransform.position = nextPoint;
				timeMoveCurrent = 0f;
				return true;
			}

			return false;
		}

		// check distance attack range.
		private bool CheckDistanceAttackRange() {
			// Ranged reach is judged by membership in the range collider list, not by a measured
			// distance.
			if (myDetectRange.list.Contains (target)) {
				return true;
			}
			return false;
		}

		// check can attack.
		private bool CheckCanAttack() {
			// Melee engagement holds only while the target is active and under 5 units away.
			if (target && target.gameObject.activeInHierarchy && Vector3.Distance (myTransform.position, target.myTransform.position) < 5f) {
				return true;
			}
			
			return false;
		}

		// check hero can move back.
		private bool CheckMoveBack() {
			// Drift of 0.3 units or less from the rally point is not worth walking back.
			if (Vector3.Distance (myTransform.position, previousPoint) > 0.3f) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Skills are gathered from the components first, stats are loaded only when data is given,
		/// then both skill kinds are sorted by order.
		/// </summary>
		public void SetData(LocalData.BaseHeroData data) {
			GetAllSkill ();

			if (data != null) {
				LoadHero (data);
			}
			SortByOrderSkill (TypeSkill.CONTROL);
			SortByOrderSkill (TypeSkill.AUTO);
		}

		/// <summary>
		/// Adds the enemy's exp once, then recurses with upExp false while exp stays above the new
		/// threshold, so one kill can grant several levels, each with a full heal. OnUpExp fires
		/// once per call: once per level gained, or once when no level is gained.
		/// </summary>
		public void SetExpEnemyKill(BaseEnemy enemy, bool upExp = true) {
			if (upExp) {
				exp += enemy.expGain;
			}
			if (exp > exp_up_level) {
				level += 1;
				exp_up_level = GlobalFunction.GetExpHeroUpLevel(level);

				if (exp > exp_up_level) {
					SetExpEnemyKill (enemy, false);
				}

				SetHealth (maxHealth);

				if (btnHeroUI) {
					btnHeroUI.UpdateExpUpLevel ();
				}
			}
			if (OnUpExp != null) {
				OnUpExp ();
			}
		}

		// --------------- implement ability ---------------
		// load data hero.
		private void LoadData() {
			// User save supplies level and exp before SetData computes stats for that level; saved
			// skill levels are then applied.
			Data.HeroItem heroData = Data.BaseUser.Instance.InfoData.Heros [id];

			LocalData.BaseHeroData data = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.BaseHeroData> (Data.LocalDataType.Hero, id);
			if (heroData != null) {
				exp = heroData.Exp;
				level = heroData.Level;
				exp_up_level = GlobalFunction.GetExpHeroUpLevel (level);
			}
			
			SetData (data);

			// upgrade.
			LocalData.UpgradeBaseHeroData upgrade = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.UpgradeBaseHeroData> (Data.LocalDataType.UpgradeUnit, 4);

			if (heroData != null) {
				UpdateSkin ();
			}

			int activeCount = listActive != null ? listActive.Count : 0;

			for (int i = 0; i < listPassive.Count; i++) {
				if (heroData != null && heroData.Passives.Count > i) {
					// Passive skill ids follow the active ones in the data skill list, hence the
					// activeCount + i offset; saved levels are passed minus one, and skills with
					// no saved entry get -1.
					listPassive [i].SetDataAllLevel (data.GetSkill (activeCount + i)); // set id.
					listPassive [i].SetData (heroData.Passives [i].level - 1); // set level.
				} else {
					listPassive [i].SetData (-1); // set level.
				}

				// Each skill id is looked up in the spawner and the result is handed back through
				// PushSkill.
				Skill.BaseSkillHero o_skill = global::Skill.SkillHeroSpawner.Instance.GetSkill (listPassive [i].id);
				global::Skill.SkillHeroSpawner.Instance.PushSkill (o_skill);
			}

			for (int i = 0; i < listActive.Count; i++) {
				if (heroData != null && heroData.Actives.Count > i) {
					listActive [i].SetDataAllLevel (data.GetSkill (i)); // set id.
					listActive [i].SetData (heroData.Actives [i].level - 1); // set level.
				} else {
					listActive [i].SetData (-1); // set level.
				}

				Skill.BaseSkillHero o_skill = global::Skill.SkillHeroSpawner.Instance.GetSkill (listActive [i].id);
				global::Skill.SkillHeroSpawner.Instance.PushSkill (o_skill);
			}

			if (myDetectRange) {
				// The range collider radius follows the computed attack range.
				myDetectRange.myCircle.radius = maxAttackRange;
			}

			// check life steal > 0.
			if (lifeSteal > 0f) {
				OnHeroDealDamageAttack += HandleOnHeroDealDamageAttack;
			}

			float baseAttackSpeed = data.AttackSpeed;
			float currentAttackSpeed = maxAttackSpeed;
			if (currentAttackSpeed < attackAnimationDuration) {
				AttackAnimationSpeed = attackAnimationDuration / currentAttackSpeed;
			}

			float baseMoveSpeed = data.MoveSpeed;
			float currentMoveSpeed = maxMoveSpeed;
			// Move animation speed scales with current over base move speed, e.g. 1.2 over 1.0
			// plays at 1.2x.
			MoveAnimationSpeed = currentMoveSpeed / baseMoveSpeed;

			SetAttackAnimationSpeed (1f);
		}

		// udpate skin hero.
		private void UpdateSkin() {
			// Applies the selected skin's animator only when the index is in range and the skin is
			// unlocked; otherwise the current controller stays.
			Data.HeroItem heroData = Data.BaseUser.Instance.InfoData.Heros [id];
			var index = heroData.GetSkinSelect ();
			if (index < listSkins.Count && !listSkins [index].isLock) {
				myAnim.runtimeAnimatorController = listSkins [index].animator;
			}
		}

		// set control UI.
		private void SetControlUI() {
			// Wires the range collider callbacks and the buttons, then caches the map limits; zero
			// limits make CheckLimitPositionMap always return false.
			if (myDetectRange) {
				myDetectRange.EnemyInRange = OnEnemyInRange;
				myDetectRange.EnemyOutRange = OnEnemyOutRange;
			}

			if (btnHeroUI != null) {
				btnHeroUI.Init ();
				btnSkillUI.SetCanSkill (listActive.Count > 0 && listActive [0].IsReady);
			}

			//limit
			limitWidth = GameController.Instance.limitWidth;
			limitHeight = GameController.Instance.limitHeight;

			SetAnimator (0);
		}

		private void UpgradePassive(LocalData.UpgradeBaseHeroData upgrade) {
			
		}


		// on hero deal damage attack (implement).
		private void HandleOnHeroDealDamageAttack(){
			// The heal comes from a new roll over the current mode's damage range, e.g. min 10 and
			// max 20 roll 10 to 21, and lifeSteal 0.2 then heals 2 to 4.2, applied as negative
			// TakeDamage.
			if (lifeSteal > 0f && !isDead) {
				float damageCurrent = 0f;
				if (attackTypeUnit == ATTACK_TYPE.MELEE) {
					damageCurrent = UnityEngine.Random.Range (minDamage, maxDamage + 1f);
				} else if(attackTypeUnit == ATTACK_TYPE.RANGED) {
					damageCurrent = UnityEngine.Random.Range (minRangedDamage, maxRangedDamage + 1f);
				}

				float lifeStealCurretn = damageCurrent * lifeSteal;

				// cure health.
				TakeDamage (-lifeStealCurretn, DAMAGE_TYPE.DIRECT, ATTACK_TYPE.DAMAGE_OVER_TIME, null, this);

				// create particle cure.
				DynamicEffect sr = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(55) as DynamicEffect;
				sr.target = this;
				sr.liveTime = 0f * attackSpeed;
				sr.Init();
			}
		}

		// load data.
		private void LoadHero(LocalData.BaseHeroData data) {
			// Every stat is computed for the current level and the global hero upgrade level; crit
			// chance becomes a rounded percent (0.25 gives 25) and crit damage a percent (1.5
			// gives 150).
			id = data.Id;

			int levelUpgrade = Data.BaseUser.Instance.InfoData.GetLevelUpgrade (Data.UpgradeType.Hero);

			maxHealth = data.GetTotalHealth (level, levelUpgrade);
			maxMoveSpeed = data.GetTotalMoveSpeed (level, levelUpgrade);
			maxAttackSpeed = data.GetTotalAttackSpeed (level, levelUpgrade);
			maxArmor = data.GetTotalArmor (level, levelUpgrade);
			maxRegenRate = data.GetTotalRegentRate (level, levelUpgrade);
			maxResistance = data.GetTotalResistance (level, levelUpgrade);
			minDamage = data.GetTotalMinDamage (level, levelUpgrade);
			maxDamage = data.GetTotalMaxDamage (level, levelUpgrade);
			minRangedDamage = data.GetTotalMinRangeDamage (level, levelUpgrade);
			maxRangedDamage = data.GetTotalMaxRangeDamage (level, levelUpgrade);
			maxAttackRange = data.GetTotalAttackRange (level, levelUpgrade);
			maxCritChance = (int)Mathf.Round (100f * data.GetTotalCritChance (level, levelUpgrade));
			maxCritDamage = data.GetTotalCritDamage (level, levelUpgrade) * 100f;
			timeRevive = data.GetTotalTimeRevive (level, levelUpgrade);
			timeCooldownRally = data.TimeCooldownRegentRate;
			moveSpeedFast = data.GetTotalMoveSpeedFast (level, levelUpgrade);
			myDetectAttack.myCircle.radius = data.DetectRange;
			lifeSteal = data.GetTotalLifeSteal (level, levelUpgrade);
		}

		/// <summary>
		/// Only the cooldown is filled in, one entry per active skill in listActive order.
		/// </summary>
		public List<Skill.SkillData> GetInfoSkillsActive() {
			List<Skill.SkillData> dt = new List<Skill.SkillData> ();
			foreach (Skill.BaseSkillHero s in listActive) {
				Skill.SkillData data = new Skill.SkillData ();
				data.cooldown = s.mySkill.cooldown;
				dt.Add (data);
			}
			return dt;
		}
		// -------------------------------------------------

		// -------------------------------------------------
		public virtual void Skill(Vector3 position) {
			// Records the skill point and cancels combat unless the hero is flying mid-move. In
			// range, or with a zero-range skill, the skill plays at once, except that a flying
			// mid-move hero keeps travelling; out of range, the hero paths to the nearest point
			// within range and skillActiveReady makes it play on arrival.
			if (!canSkill) { // can't use skill.
				return;
			}

			position.z = position.y / 10f;
			SetNextSkillPosition (position);

			// cancel other skill.
			if (moveType != MoveType.FLY && myState != StateUnit.MOVE) {
				OnCancelCombat ();
			}

			isAnim = false;

			// check position use skill
			if (CheckUseSkill (position)) {
				if (moveType == MoveType.FLY && myState == StateUnit.MOVE) {
					skillActiveReady = true;
					canAttack = false;
					isAnim = true;

					isMoveSkillActive = true;

					// move ai when fly.
					MoveAI(GetPointSkill(position));
				} else {
					skillActiveReady = false;
					agent.Stop ();
					// play anim skill.
					PlaySkillActive (position);
				}
			} else {
				skillActiveReady = true;
				canAttack = false;
				isMoveSkillActive = true;

				// move ai when fly.
				MoveAI(GetPointSkill(position));
			}
		}

		// cancel skill.
		public virtual void CancelSkill() {
			// Movement is undone only for a move started by Skill: the hero stops in place, and a
			// flying mid-move hero shows INIT_IDLE0 while others drop out of combat.
			skillActiveReady = false;
			if (isMoveSkillActive) {
				isMoveSkillActive = false;
				SetPreviousPosition(myTransform.position);
				SetNextPosition(myTransform.position);
				agent.Stop ();
				if (myState == StateUnit.MOVE && moveType == MoveType.FLY) {
					timeMoveCurrent = 0f;
					SetTriggerAnim (ConstantAnim.INIT_IDLE0);
				} else {
					OnCancelCombat ();
				}
			}
		}

		// get skill current.
		public Skill.BaseSkillHero GetSkillCurrent() {
			// Returns null when the index is past the end of listActive.
			if (indexSkillCurrent < listActive.Count) {
				return listActive [indexSkillCurrent];
			} else {
				return null;
			}
		}

		// set isAnim skill.
		public void SetIsAnimSkill(int isAnim) {
			this.isAnim = isAnim > 0;
		}

		// play skill active (animation)
		protected void PlaySkillActive(Vector3 position, List<BaseUnit> targets = null) {
			// Resets the attack cooldown by cancelling the pending ReadyToAttack and scheduling a
			// new one, so no basic attack follows sooner than attackSpeed after the skill.
			if (indexSkillCurrent < listActive.Count) {
				// reset button position. in case we didn't click position from icon button skill.
				if (btnSkillUI != null) {
					btnSkillUI.CompleteSkill ();
				}


				SetPreviousPosition (myTransform.position);

				// update direction before run animation.
				UpdateDirection (position);

				// cancel attack.
				readyToAttack = false;
				canAttack = true;

				base.CancelInvoke ("ReadyToAttack");
				base.Invoke ("ReadyToAttack", attackSpeed);
				// end attack.

				SetIsAnimSkill (1);
					
				listActive [indexSkillCurrent].PlaySkill (position, targets);
			}
		} // end play skill active.

		// cache all skill for hero.
		private void GetAllSkill() {
			// Components of type BaseSkillHero on this object are split by type: CONTROL into
			// actives and AUTO into passives, with other types ignored; clearing first keeps
			// repeated calls from duplicating entries.
			Skill.BaseSkillHero[] skills = GetComponents<Skill.BaseSkillHero> ();
			listActive.Clear ();
			listPassive.Clear ();
			foreach (Skill.BaseSkillHero skill in skills) {
				if (skill.typeSkill == TypeSkill.CONTROL) {
					listActive.Add (skill);
				} else if (skill.typeSkill == TypeSkill.AUTO) {
					listPassive.Add (skill);
				}
			}
		} // end get all skill.

		// sort by order skill.
		private void SortByOrderSkill(TypeSkill type) {
			// Actives are sorted in place, so listOrderActive becomes 0, 1, 2 and so on; passives
			// keep component order and listOrderPassive holds their indices by descending order,
			// e.g. orders 1, 3, 2 give 1, 2, 0.
			listOrderActive.Clear ();
			listOrderPassive.Clear ();

			Order order = new Order ();
			if (type == TypeSkill.AUTO) {
				List<Skill.BaseSkillHero> tmp = new List<Skill.BaseSkillHero> (listPassive);
				tmp.Sort (order);
				foreach (Skill.BaseSkillHero skill in tmp) {
					int index = listPassive.FindIndex (x => x == skill);
					listOrderPassive.Add (index);
				}
			} else if (type == TypeSkill.CONTROL) {
				listActive.Sort (order);
				List<Skill.BaseSkillHero> tmp = new List<Skill.BaseSkillHero> (listActive);
				tmp.Sort (order);
				foreach (Skill.BaseSkillHero skill in tmp) {
					int index = listActive.FindIndex (x => x == skill);
					listOrderActive.Add (index);
				}
			}
		} // end sort by order skill.

		// get skill ready.
		private Skill.BaseSkillHero GetSkillReady(TypeSkill type) {
			// Scans passives from highest order down, skipping ON_TAKE_DAMAGE ones, and returns
			// the highest-order one whose condition passes, the later one among equal orders. With
			// orders 3, 2, 1 and conditions false, true, true it returns the order-2 skill and
			// stops at order 1. Types other than AUTO return null.
			Skill.BaseSkillHero skillReady = null;

			if (type == TypeSkill.AUTO) {
				order = -1;
				for (int i = 0; i < listOrderPassive.Count; i++) {
					Skill.BaseSkillHero passive = listPassive [listOrderPassive [i]];

					if (passive.myType == global::Skill.BaseSkill.TYPE.ON_TAKE_DAMAGE) {
						continue;
					}

					if (passive.order >= order) {
						if(passive.CheckCondition()) {
							order = passive.order;
							skillReady = passive;
						}
					} else {
						break;
					}
				}
			}

			return skillReady;
		} // end get skill ready.

		// check use skill.
		private bool CheckUseSkill(Vector3 position) {
			// Zero range allows use anywhere; otherwise the distance must not exceed the range, so
			// range 3 at distance 5 returns false.
			Skill.BaseSkillHero skill = GetSkillCurrent ();
			if (skill != null) {
				// check use skill.
				Vector3 direction = position - myTransform.position;
				if (skill.mySkill.range == 0f) {
					return true;
				} else if(direction.magnitude > skill.mySkill.range) {
					return false; // cancel skill.
				}
			} // end if (skill != null)
			return true;
		} // end check use skill.

		// get point position use skill.
		private Vector3 GetPointSkill(Vector3 position) {
			// Returns the point on the line toward the target that lies short of it by the skill
			// range: distance 5 and range 3 give a point 2 units toward it.
			Skill.BaseSkillHero skill = GetSkillCurrent ();
			if (skill != null) {
				// check use skill.
				Vector3 direction = position - myTransform.position;
				direction = (direction.magnitude - skill.mySkill.range) * direction.normalized;

				// set next point.
				direction = direction + myTransform.position;
				return direction;
			}
			return myTransform.position;
		} // end get point position use skill.
		// -------------------------------------------------

		// init.
		public override void Init() {
			// Shared reset for first spawn and revive; the current position becomes both the rally
			// point and the move target.
			base.Init ();
			myTransform = transform;
			// set nexPosition.
			SetPreviousPosition(myTransform.position);
			SetNextPosition(myTransform.position);

			// reset.
			idAnim = ConstantAnim.NONE;
			myState = StateUnit.IDLE;
			readyToAttack = true;
			checkMoveBack = true;

			canAttack = true;
			isAttack = false;

			canControl = true; // enable user control.
			canSkill = true; // enable user canSkill.
			isAnim = false;
			canListenAttack = true;

			canMoveAI = false;
			isMoveAI = false;

			// set detect range layer.
			SetDetectRange(true);

			// set layer hero.
			SetLayerHero (true);

			// hp.
			SetHealth (maxHealth, 0f);

			// sprite sort = y.
			Vector3 position = myTransform.position;
			position.z = position.y / 10f;
			myTransform.position = position;

			isFlip = myRenderer.flipX;
			// Facing is rebuilt from the renderer's flip so direction and sprite agree.
			direction = isFlip ? Vector3.right : Vector3.left;

			// The DIE trigger is cleared so a trigger set at death does not fire again after
			// revive.
			myAnim.ResetTrigger (ConstantAnim.DIE0);
			SetTriggerAnim (ConstantAnim.IDLE0);

			// reset move skill active.
			isMoveSkillActive = false;

			// set active aura is true.
			if (aura) {
				aura.gameObject.SetActive (true);
			}

			// inactive grave.
			if (graveGo) {
				graveGo.SetActive (false);
			}
		}

		// called when screen tap on this hero.
		public override void SelectUnit() {
			// Taps are ignored while dead or while the UI is locked; OnSelectUnit is raised before
			// HeroSelected.
			if (!isDead && !Gameplay.UIManager.Instance.isLock) {
				// deselect all.
				EventManager.OnSelectUnit(this);

				if(HeroSelected != null) {
					HeroSelected();
				}
			}
		} // end select unit method.

		public virtual void Start() {
		}

		public virtual void OnEnable() {
			
		}

		public virtual void OnDisable() {
			
		}

		public virtual void OnDestroy() {
			
		}

		/// <summary>
		/// Raised by SelectUnit.
		/// </summary>
		public event HeroEvent HeroSelected;

		public delegate void HeroEvent();

		public override void Awake() {
			base.Awake ();

			// Sound handlers are subscribed only when clips exist, while the agent callbacks are
			// always wired.
			if (TakeDamageSound.Audios.Length > 0) {
				OnTakeDamage += HandleOnTakeDamageSound;	
			}

			if (DieSound.Audios.Length > 0) {
				OnGetKilled += HandleOnGetKillSound;	
			}

			//poly nav agent.
			agent.OnDestinationInvalid += HandleOnDestinationInvalid;
			agent.OnDestinationReached += HandleOnDestinationReached;
			agent.OnNavigationPointReached += HandleOnNavigationPointReached;
			agent.OnNavigationStarted += HandleOnNavigationStarted;
		}

		/// <summary>
		/// A position equal to the hero's gives a zero vector, whose x of 0 counts as facing right.
		/// </summary>
		public virtual void UpdateDirection(Vector3 position) {
			direction = (position - myTransform.position).normalized;
		}

		/// <summary>
		/// Loading and UI wiring happen only on the first call; Update's DIE branch passes false,
		/// so revival only resets state.
		/// </summary>
		public virtual void InitHero(bool isFirst) {
			if (isFirst) {
				LoadData ();
				SetControlUI ();
			} 
			Init ();
		}

		// Touch/click position event.
		public void HandleOnSelectPosition(Vector3 position) {

			// check canControl && not Dead && not Stun.
			if (canControl && !isDead && !isStun) {

				// Ends combat and drops any pending skill, then the tapped point becomes the new
				// rally point and the hero paths there.
				if (target) {
					OnCancelCombat ();
				}

				// cancel attack.
				canAttack = false;

				// cancel is anim.
				isAnim = false;

				// isMoveSkillActive is cleared before the skill is cancelled, so a direct
				// CancelSkill here only clears skillActiveReady and leaves the new move alone.
				isMoveSkillActive = false;

				if (skillActiveReady) {
					if (btnSkillUI != null) {
						btnSkillUI.CancelSkill ();
					} else {
						CancelSkill ();
					}
				}

				position.z = position.y / 10f;
				SetPreviousPosition (position);

				MoveAI(position);
			}
		} // end OnClickPosition(Vector3 position).
		// end user control event.

		public virtual void Update() {
			// A stunned living hero freezes, while a dead one keeps updating so the revive timer
			// runs.
			if (isStun && !isDead)
				return;

			if (myState == StateUnit.ATTACK) {
				// ready to attack melee unit.
				if (readyToAttack) {
					if (attackTypeUnit == BaseUnit.ATTACK_TYPE.MELEE) {
						if (CheckMoveTarget()) {
							
							isSecondTarget = false;
							isAttack = false;
							
							// update position.
							SetNextPosition(GetPointEnemyAttack (target));

							// The enemy now has no target, so the recomputed point is its front
							// slot and the enemy is challenged again; a slot outside the map gives
							// up the target.
							if (!CheckLimitPositionMap (nextPoint)) {
								(target as BaseEnemy).GetChallenged (this);
							} else {
								target = null;

								canAttack = true;
								myState = StateUnit.IDLE;
							}
						}
					} else if (attackTypeUnit == BaseUnit.ATTACK_TYPE.RANGED) {
						// A melee enemy in sight takes priority, so the ranged target is dropped
						// and melee mode restored.
						if (CheckCancelAttackRange ()) {
							target = null;
							isSecondTarget = false;
							isAttack = false;
							canAttack = true;
							attackTypeUnit = BaseUnit.ATTACK_TYPE.MELEE;
						}
					}
				} // end ready to attack melee hero.

				// Each cooldown tick plays the highest-order ready passive if not animating,
				// otherwise a basic attack; a tick that finds isAnim set is spent clearing it so
				// the next tick can act.
				if (IsAttack()) {
					// ready to attack.
					if (readyToAttack) {
						readyToAttack = false;
						base.Invoke ("ReadyToAttack", attackSpeed);

						// reduce attack active.
						Skill.BaseSkillHero skillReady = GetSkillReady (TypeSkill.AUTO);
						if (skillReady != null && !isAnim) {
							isAnim = true;
							skillReady.PlaySkill ();
						} else if (!isAnim) {
							HeroAttack ();
						} else {
							isAnim = false;
						}
					}
				} else {
					UpdateCheckAttack ();
				}
			} else if (myState == StateUnit.IDLE) {
				// unactive denfend after timeCooldownRally seconds
				timeRallyCurrent += Time.deltaTime;
				// After timeCooldownRally seconds IDLE becomes RALLY; at 1 second a single check
				// may walk the hero back to its rally point first.
				if (timeRallyCurrent >= timeCooldownRally) {
					isAnim = false;
					myState = StateUnit.RALLY;
					canAttack = true;
					checkMoveBack = true;
					timeRallyCurrent = 0f;
					SetTriggerAnim (ConstantAnim.IDLE0);
				} else if (timeRallyCurrent >= 1f && checkMoveBack) {
					checkMoveBack = false;
					if (CheckMoveBack ()) {
						isAnim = false;
						canAttack = true;
						Move (previousPoint);
						return;
					}
				}

				// Listening starts only after the cached state shows the idle tag and no skill
				// animation is running.
				if (infoAnim.tagHash.Equals (ConstantAnim.IDLE_TAG_HASH) && !isAnim) {
					if (canListenAttack) {
						canListenAttack = false;
						// find target attack
						if (ListenAttack ()) {
							myState = StateUnit.ATTACK;
						}
					}
				} else {
					infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
				}
			} else if (myState == StateUnit.RALLY) {
				if (canListenAttack) {
					canListenAttack = false;
					// find target attack
					if (ListenAttack ()) {
						myState = StateUnit.ATTACK;
					}
				} else if (checkMoveBack) {
					checkMoveBack = false;
					if (CheckMoveBack ()) {
						Move (previousPoint);
						return;
					}
				}

				// random clip anim
				if (timeRandomIdleCurrent > 0f) {
					timeRandomIdleCurrent -= Time.deltaTime;
				} else {
					// Plays the alternate idle at a random 10 to 15 second interval.
					timeRandomIdleCurrent = UnityEngine.Random.Range (10f, 15f);
					SetTriggerAnim (ConstantAnim.IDLE1);
				}

				// auto cure.
				if (health < maxHealth) {
					// The first heal comes once the timer passes 2 seconds; resetting it to 1
					// makes later heals come about every second, each of regenRate through
					// negative damage.
					if (timeRallyCurrent > 2f) {
						timeRallyCurrent = 1f;
						EventTakeDamage (-regenRate, DAMAGE_TYPE.DIRECT, ATTACK_TYPE.DAMAGE_OVER_TIME, null, this);
					} else {
						timeRallyCurrent += Time.deltaTime;
					}
				}
			} else if (myState == StateUnit.DIE) {
				// When the countdown reaches zero the hero revives in place through
				// InitHero(false).
				if (timeReviveCurrent > 0f) {
					timeReviveCurrent -= Time.deltaTime;
				} else {
					InitHero (false);
				}
			} else if (myState == StateUnit.MOVE) {
				// Agent mode issues the destination once the move animation shows, then holds the
				// timer at 1 so this branch stays active until HandleOnDestinationReached zeroes
				// it. Normal mode steps along direction at moveSpeedCurrent, reapplies z sorting
				// and finishes when the timer runs out.
				if (timeMoveCurrent > 0) {
					if (canMoveAI) {
						if (infoAnim.tagHash.Equals (ConstantAnim.MOVE_TAG_HASH)) {
							if (!isMoveAI) {
								isMoveAI = true;
								agent.SetDestination (nextPoint);
							} else {
								// update next point to skill active with type fly
								if(timeMoveCurrent > 0f) {
									timeMoveCurrent = 1f;
								}
							}
						} else {
							infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
						}

						// find target attack
						if (canListenAttack) {
							canListenAttack = false;
							if (ListenAttack ()) {
								myState = StateUnit.ATTACK;
							}
						} // end listen attack.
					} else { // normal move.
						// check damp.
						if (infoAnim.tagHash.Equals (ConstantAnim.MOVE_TAG_HASH)) {
							timeMoveCurrent -= Time.deltaTime;

							myTransform.position += direction * Time.deltaTime * moveSpeedCurrent;
							
							Vector3 position = myTransform.position;
							position.z = position.y / 10f;
							myTransform.position = position;

							if (timeMoveCurrent <= 0f) {
								SetMoveCompleteAnim ();
								timeRallyCurrent = 0f;
							}
						} else {
							infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
						}

						// find target attack
						if (canListenAttack) {
							canListenAttack = false;
							if (ListenAttack ()) {
								myState = StateUnit.ATTACK;
							}
						} // end listen attack.
					}
				} else {
					// Arrival waits for the idle tag, then resets move and combat flags, restores
					// the unit sorting layer and plays any pending skill; if idle has not shown
					// after about one more second, IDLE0 is forced.
					if (infoAnim.tagHash.Equals (ConstantAnim.IDLE_TAG_HASH)) {
						// update direction target after move skill.
						if (target) {
							UpdateDirection (target.myTransform.position);
						}

						myState = StateUnit.IDLE;

						canAttack = true;
						checkMoveBack = true;

						isMoveSkillActive = false;

						canListenAttack = true;
						timeRallyCurrent = 0f;

						isMoveAI = false;
						canMoveAI = false;
						moveType = MoveType.NORMAL;

						agent.Stop ();

						// reset sorting layer.
						myRenderer.sortingLayerID = SortingLayer.NameToID ("unit");

						if (skillActiveReady) {
							skillActiveReady = false;
							PlaySkillActive (nextPointSkill);
						}
					} else {
						infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);

						// check damp anim.
						timeRallyCurrent += Time.deltaTime;
						if (timeRallyCurrent > 1f) {
							idAnim = ConstantAnim.NONE;
							SetTriggerAnim (ConstantAnim.IDLE0);
						}
					}
				}
			} else if (myState == StateUnit.JUMP) {
				// Physics moves the body during a jump, so only z sorting is kept up; when the
				// time ends, control and listening return.
				if (timeMoveCurrent > 0) {
					timeMoveCurrent -= Time.deltaTime;

					Vector3 position = myTransform.position;
					position.z = position.y / 10f;
					myTransform.position = position;
				} else {
					if (!canControl) {
						canControl = true;
					}
					myState = StateUnit.IDLE;

					canAttack = true;
					canListenAttack = true;
				}
			}
		} // end update.

		// pathfinding - navigation.
		private void HandleOnNavigationStarted() {
			// The hero faces the agent's next waypoint when navigation starts and at each
			// waypoint.
			UpdateDirection (agent.nextPoint);	
		}

		private void HandleOnNavigationPointReached(Vector2 obj) {
			UpdateDirection (agent.nextPoint);
		}

		/// <summary>
		/// The point where the agent stops becomes the new rally point.
		/// </summary>
		private void HandleOnDestinationReached() {

			timeMoveCurrent = 0f;
			timeRallyCurrent = 0f;
			SetMoveCompleteAnim ();
			SetPreviousPosition (myTransform.position);
		}

		/// <summary>
		/// An unreachable destination falls back to a straight-line Move toward nextPoint.
		/// </summary>
		private void HandleOnDestinationInvalid() {
			Move (nextPoint);
		}

		protected virtual void SetMoveCompleteAnim() {
			if (moveType == MoveType.NORMAL) {
				SetTriggerAnim (ConstantAnim.IDLE0);
			} else if (moveType == MoveType.FLY) {
				SetTriggerAnim (ConstantAnim.INIT_IDLE0);
			}
		}

		// move.
		public virtual void Move(Vector3 position) {
			// Duration is distance over speed, e.g. 6 units at speed 2 take 3 seconds; flying uses
			// moveSpeedFast and the bullet sorting layer. SetMoveAnim receives the state from
			// before the switch to MOVE.
			agent.Stop ();
			isMoveAI = false;
			canMoveAI = false;

			SetMoveType (position);
			_direction = position - myTransform.position;
			SetNextPosition (position);

			if (moveType == MoveType.NORMAL) {
				if (moveSpeed > 0f) {
					timeMoveCurrent = _direction.magnitude / moveSpeed;
				}

				direction = _direction.normalized;
				SetMoveSpeed (moveSpeed);
				myRenderer.sortingLayerID = SortingLayer.NameToID ("unit");
			} else if (moveType == MoveType.FLY) {
				if (moveSpeedFast > 0f) {
					timeMoveCurrent = _direction.magnitude / moveSpeedFast;
				}

				direction = _direction.normalized;
				SetMoveSpeed (moveSpeedFast);
				myRenderer.sortingLayerID = SortingLayer.NameToID ("bullet");
			}

			SetMoveAnim (moveType, myState);
			myState = StateUnit.MOVE;
		}

		public virtual void SetMoveAnim(MoveType moveType, StateUnit stateUnit) {
			if(moveType == MoveType.NORMAL) {
				SetTriggerAnim(ConstantAnim.MOVE0);
			} else if(moveType == MoveType.FLY) {
				SetTriggerAnim(ConstantAnim.MOVE1);
			}
		}

		public virtual void SetMoveSpeed(float speed) {
			moveSpeedCurrent = speed;
		}

		/// <summary>
		/// Move sets the timer, speed and animation, then the agent takes over at the same speed.
		/// </summary>
		public virtual void MoveAI(Vector3 position) {
			Move (position);
			canMoveAI = true;
			isMoveAI = false;
			agent.maxSpeed = moveSpeedCurrent;
		}

		public virtual void SetMoveType(Vector3 position) {
			// Flying needs moveSpeedFast and limitMoveFast above zero and a distance beyond
			// limitMoveFast, e.g. limit 4 and distance 5; an ongoing fly move with canAttack off
			// stays FLY.
			if (moveSpeedFast > 0f) {
				
				if (!canAttack && myState == StateUnit.MOVE && moveType == MoveType.FLY) {
					return;
				} else {
					Vector3 direction = position - myTransform.position;
					if (limitMoveFast > 0f && direction.magnitude > limitMoveFast) {
						moveType = MoveType.FLY;
						return;
					}
				}
			}
			moveType = MoveType.NORMAL;
		}

		// check limit positon.
		private bool CheckLimitPositionMap(Vector3 position) {
			// Zero limits disable the check; otherwise a point is outside when |x| exceeds the
			// width or |y| the height, e.g. width 8 puts x = -9 outside.
			if (limitWidth == 0f || limitHeight == 0f) {
				return false;
			}
			if (Mathf.Abs (position.x) > limitWidth || Mathf.Abs (position.y) > limitHeight) {
				return true;
			}
			return false;
		}

		// jump.
		public virtual void Jump(Vector3 position, float time, float gravityScale) {
			// The jump drops combat and control; GlobalFunction.Jump drives the rigidbody and the
			// JUMP branch of Update waits out the given time.
			if (isDead) {
				return;
			}

			OnCancelCombat ();
			myRigi.gravityScale = gravityScale;
			nextPoint = position;
			GlobalFunction.Jump(myTransform.position, position, time, myRigi);
			timeMoveCurrent = time;
			canControl = false;
			canAttack = false;
			myState = StateUnit.JUMP;
		}

		/// <summary>
		/// Mirrors the facing; setting idAnim to IDLE0 suppresses the next IDLE0 trigger.
		/// </summary>
		public void SetReverseFlip() {
			Vector3 direction = this.direction;
			direction.x = -direction.x;
			this.direction = direction;
			idAnim = ConstantAnim.IDLE0;
		}

		public void SetPreviousPosition(Vector3 position) {
			previousPoint = position;
		}

		public void SetNextSkillPosition(Vector3 position) {
			nextPointSkill = position;
		}

		public void SetNextPosition(Vector3 position) {
			nextPoint = position;
		}

		/// <summary>
		/// Repeated requests for the same trigger are ignored until idAnim changes.
		/// </summary>
		public void SetTriggerAnim(int id) {
			if (idAnim != id) {
				idAnim = id;
				myAnim.SetTrigger (id);
			}
		}

		public void SetBoolAnim(int id, bool value) {
			myAnim.SetBool (id, value);
		}

		public void ResetTriggerAnim(int id) {
			myAnim.ResetTrigger (id);
		}

		/// <summary>
		/// The id is ignored; only the cached animator state is refreshed.
		/// </summary>
		public void SetAnimator(int id) {
			infoAnim = myAnim.GetCurrentAnimatorStateInfo (0);
		}

		public void SetFlip(bool isFlip) {
			this.isFlip = isFlip;
			// reverse scale x and lefrt right.
			myRenderer.flipX = isFlip;
		}

		/// <summary>
		/// Extrapolates linearly only while moving, e.g. direction (1, 0, 0), speed 2 and time 0.5
		/// give 1 unit ahead.
		/// </summary>
		public override Vector3 GetFuturePosition(float time) {
			if (myState == StateUnit.MOVE) {
				return direction * moveSpeed * time + myTransform.position;
			}
			return myTransform.position;
		}

		/// <summary>
		/// Plays one clip chosen at random, or nothing when the list is empty.
		/// </summary>
		public virtual void PlayAttackSound() {
			if (AttackSound.Audios.Length > 0) {
				SoundManager.Instance.PlaySound(AttackSound.Audios[UnityEngine.Random.Range(0, AttackSound.Audios.Length)]);
			}
		}

		/// <summary>
		/// A valid index plays that clip, otherwise a random one; a skillIndex past the array plays
		/// nothing.
		/// </summary>
		public virtual void PlaySkillSound(int skillIndex, int index = -1) {
			if (skillIndex < SkillSounds.Length) {
				if(index >= 0 && index < SkillSounds[skillIndex].Audios.Length) {
					SoundManager.Instance.PlaySound(SkillSounds[skillIndex].Audios[index]);
				} else {
					if (SkillSounds [skillIndex].Audios.Length > 0) {
						SoundManager.Instance.PlaySound (SkillSounds [skillIndex].Audios [UnityEngine.Random.Range (0, SkillSounds [skillIndex].Audios.Length)]);	
					}
				}
			}
		}

		public virtual void PlayDieSound() {
			if (DieSound.Audios.Length > 0) {
				SoundManager.Instance.PlaySound (DieSound.Audios [UnityEngine.Random.Range (0, DieSound.Audios.Length)]);
			}
		}

		public virtual void PlayTakeDamageSound() {
			if (TakeDamageSound.Audios.Length > 0) {
				SoundManager.Instance.PlaySound (TakeDamageSound.Audios [UnityEngine.Random.Range (0, TakeDamageSound.Audios.Length)]);
			}
		}

		public virtual void PlayAttackRangeSound() {
			if (AttackRangeSound.Audios.Length > 0) {
				SoundManager.Instance.PlaySound (AttackRangeSound.Audios [UnityEngine.Random.Range (0, AttackRangeSound.Audios.Length)]);
			}
		}

		/// <summary>
		/// Subscribed in Awake only when die clips exist.
		/// </summary>
		private void HandleOnGetKillSound(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target) {
			PlayDieSound ();
		}

		/// <summary>
		/// Subscribed in Awake only when take-damage clips exist.
		/// </summary>
		private void HandleOnTakeDamageSound(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target) {
			PlayTakeDamageSound ();
		}

		private void HandleOnAttackSound(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target) {
			PlayAttackSound ();
		}
	} // end class.
}
