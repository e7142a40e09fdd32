/*
 * Drives a path-following enemy. Init puts it on the first waypoint, and Update walks it from
 * point to point while the animator is in a move state, then hands it back to the spawner at the
 * last point. A challenge or a kill changes the AI state. In ATTACK, Update fires the first ready
 * active skill or a plain attack, then waits attackSpeed seconds. Skill slots are filled from data
 * lists by index, and a sound handler is attached only for a clip set that is not empty.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Map;
using Skill;

namespace Unit
{
	/// <summary>
	/// Clip set with a play chance: ratio is compared with a roll of 0 to 99, so 30 plays on about
	/// 30 of every 100 calls.
	/// </summary>
	[System.Serializable]
	public class EnemySounds{
		public AudioClip[] Audios;
		public float ratio = 30;
	}

	public class BaseEnemy : BaseUnit, AttackableTarget
	{
		public enum AI_STATE{
			NONE,
			MOVE,
			ATTACK,
			DIE,
		}

		public int goldDrop;
		public int expGain;
		public int gemDrop;
		public int chanceDropGem;
		public Image healthBar;
		public GameObject healthBarBg;

		/// <summary>
		/// Skill slots, matched by index to incoming skill data; a slot with no data is left not
		/// ready.
		/// </summary>
		[SerializeField]
		protected List<BaseSkillEnemy> skills;

		//move control
		public WayPoint path;
		public int gate;
		/// <summary>
		/// Index of the waypoint last reached; nextPoint is the one being walked toward, normally
		/// currentPoint + 1.
		/// </summary>
		public int currentPoint;
		public int nextPoint;

		/// <summary>
		/// Cached animator state; Update moves the unit only while this state carries the move tag.
		/// </summary>
		protected AnimatorStateInfo infoAnim;

		/// <summary>
		/// While true, BaseEnemy.Update starts no new attack; ReadyToAttack and SetIsAnim clear it.
		/// </summary>
		public bool isAnim;

		public EnemySounds AttackSound;

		public EnemySounds TakeDamageSound;

		public EnemySounds DieSound;

		public EnemySounds SkillSound;

		[HideInInspector]
		public bool IsReadData = false;

		/// <summary>
		/// The setter picks the move animation from the angle in degrees. Above 128, or at most
		/// -128, the unit faces left with flipX off; above 52 up to 128 plays MOVE_UP; above -52 up
		/// to 52 faces right by flipping; above -128 up to -52 plays MOVE_DOWN. For example, (0, 1)
		/// gives 90 and MOVE_UP, and the up and down cases leave flipX as it was.
		/// </summary>
		public virtual Vector3 direction {
			get {
				return _direction;
			}
			set {
				_direction = value;
				float rt = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg; //radian to degree
				if (rt > 128)
                {
					myRenderer.flipX = false;
					myAnim.SetTrigger(ConstantAnim.MOVE);
				}
				else if (rt > 52)
				{
					myAnim.SetTrigger(ConstantAnim.MOVE_UP);
				}
				else if (rt > -52)
				{
					myRenderer.flipX = true;
					myAnim.SetTrigger(ConstantAnim.MOVE);
				}
				else if (rt > -128)
				{
					myAnim.SetTrigger(ConstantAnim.MOVE_DOWN);
				}
				else
				{
					myRenderer.flipX = false;
					myAnim.SetTrigger(ConstantAnim.MOVE);
				}
			}
		}

		protected Vector3 _direction;




		public AI_STATE AIState;

		/// <summary>
		/// Cleared when an attack starts and set again by ReadyToAttack after attackSpeed seconds.
		/// </summary>
		public bool readyToAttack;

		public virtual void Start(){

		}

		/// <summary>
		/// Each time the object is enabled, the animator speed multipliers go back to 1.
		/// </summary>
		public virtual void OnEnable(){
			infoAnim = myAnim.GetCurrentAnimatorStateInfo(0);
			myAnim.SetFloat(ConstantAnim.ATTACK_SPEED, 1);
			myAnim.SetFloat(ConstantAnim.MOVE_SPEED, 1);
		}

		public override void Awake()
		{
			base.Awake();
			// A handler is added only when its clip set has clips, so empty sets never hook the
			// events.
			if (AttackSound.Audios.Length > 0){
				OnAttack += HandleOnAttackSound;
			}
			if (TakeDamageSound.Audios.Length > 0){
				OnTakeDamage += HandleOnTakeDamageSound;
			}
			if (DieSound.Audios.Length > 0)
			{
				OnGetKilled += HandleOnGetKillSound;
			}
		}

		/// <summary>
		/// Builds SkillData for each slot from the local entry at the same index, at the given
		/// level. Slots past the end of list are marked not ready, and an empty skills list does
		/// nothing.
		/// </summary>
		public virtual void SetData(List<SkillDataLocal> list, int level){
			if (skills.Count > 0){
				for (int i = 0; i < skills.Count; i++)
				{
					if (list.Count > i)
					{
						SkillData data = new SkillData();
						data.ParseData(list[i], level);
						skills[i].SetData(data);
					}
					else{
						skills[i].isReady = false;
					}
				}
			}
		}

		/// <summary>
		/// Returns the first ACTIVE skill, in slot order, whose CheckCondition passes, or null if
		/// none does.
		/// </summary>
		public virtual BaseSkillEnemy GetSkillActiveReady(){
			for (int i = 0; i < skills.Count; i++)
			{
				BaseSkillEnemy skill = skills[i];
				if (skills[i].skillType == BaseSkill.TYPE.ACTIVE && skills[i].CheckCondition())
				{
					return skills[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Readies the unit for a new run along wp. It is placed on points[0] and faces points[1],
		/// so the path needs at least two points. The target is cleared and the health bar hidden.
		/// </summary>
		public virtual void Init(WayPoint wp)
		{
			base.Init();
			canAttack = true;
			readyToAttack = true;
			gameObject.layer = ConstantLayer.enemy;
			healthBarBg.SetActive(false);

			//move
			SetPath(wp);
			currentPoint = 0;
			nextPoint = 1;
			myAnim.ResetTrigger(ConstantAnim.IDLE);

			ResetAnimMove();

			direction = (path.points[1] - path.points[0]).normalized;
			myTransform.position = path.points[0];
			AIState = AI_STATE.MOVE;
			isAnim = false;
			target = null;
		}

		public virtual void SetUpgradeData(float increase){
			// increase is a multiplier, e.g. 1.5 turns 100 health into 150; 1, the value of every
			// campaign enemy, leaves the stats as they are.
			if(increase != 1){
				maxHealth *= increase;
				maxDamage *= increase;
				minDamage *= increase;
				maxRangedDamage *= increase;
				minRangedDamage *= increase;
				maxArmor *= increase;
				maxResistance *= increase;
			}
		}

		public void SetPath(WayPoint wp)
		{
			path = wp;
		}

		/// <summary>
		/// Predicts the position after time seconds at moveSpeed by walking the remaining waypoints
		/// from nextPoint. With moveSpeed 2 and time 1.5 the unit covers 3 units; if nextPoint is 1
		/// unit away, the result lies 2 units along the following segment. Past the end it returns
		/// the last point, and when the unit is not moving or is stunned it returns the current
		/// position.
		/// </summary>
		public override Vector3 GetFuturePosition(float time)
		{
			if (AIState == AI_STATE.MOVE && !isStun)
			{
				float futureDistance = time * moveSpeed;
				float remainingDistance = futureDistance;

				Vector3 currentPos = myTransform.position;
				for(int i = nextPoint; i < path.points.Count; i++){
					if(Vector3.Distance(currentPos, path.points[i]) > remainingDistance){
						Vector3 position = currentPos + (path.points[i] - currentPos).normalized * remainingDistance;
						return position;
					} else {
						remainingDistance -= Vector3.Distance(currentPos, path.points[i]);
						currentPos = path.points[i];
					}
				}
				return path.points[path.points.Count - 1];
			}
            else{
				return myTransform.position;
			}
		}

		/// <summary>
		/// Same walk as GetFuturePosition but for a given distance and in any state; a positive
		/// distance goes forward from nextPoint and stops at the last point.
		/// </summary>
		public Vector3 GetDistancePosition(float distance)
		{
			float leftDistance = distance;
			Vector3 currentPos = myTransform.position;
			if (distance > 0)
			{
				for (int i = nextPoint; i < path.points.Count; i++)
				{
					if (Vector3.Distance(currentPos, path.points[i]) > leftDistance)
					{
						Vector3 position = currentPos + (path.points[i] - currentPos).normalized * leftDistance;
						return position;
					}
					else
					{
						leftDistance -= Vector3.Distance(currentPos, path.points[i]);
						currentPos = path.points[i];
					}
				}
				return path.points[path.points.Count - 1];
			}
			else{
				// For zero or negative distance the path is walked back from currentPoint.
				leftDistance = -distance;
				for (int i = currentPoint; i > -1; i--)
				{
					if (Vector3.Distance(currentPos, path.points[i]) > leftDistance)
					{
						Vector3 position = currentPos + (path.points[i] - currentPos).normalized * leftDistance;
						return position;
					}
					else
					{
						leftDistance -= Vector3.Distance(currentPos, path.points[i]);
						currentPos = path.points[i];
					}
				}
				// Any distance left over behind the first waypoint stops at the path start.
				return path.points[0];
			}

		}

		/// <summary>
		/// Fraction of the whole path covered: the distance past currentPoint plus every segment
		/// length behind it, over path.length. Segments of 3 and 4 behind point 2, with the unit 1
		/// unit past it, give 8; a path.length of 16 makes that 0.5.
		/// </summary>
		public float GetProgress(){
			float distance = Vector3.Distance(myTransform.position, path.points[currentPoint]);
			if(currentPoint > 0){
				for (int i = currentPoint; i > 0; i--){
					distance += Vector3.Distance(path.points[i], path.points[i - 1]);
				}
			}
			return distance/ path.length;
		}

		/// <summary>
		/// Places the unit on the segment from currentPoint to nextPoint, with nextPoint clamped to
		/// the last index, at progress plus a random offset within progressRate either way.
		/// Progress 0.5 and rate 0.3 land between 0.2 and 0.8 of the segment. If the jittered
		/// length reaches the whole segment, the plain progress is used instead.
		/// </summary>
		public void FindPoint(int currentPoint, float progress, float progressRate)
		{
			this.currentPoint = currentPoint;
			nextPoint = Mathf.Min(currentPoint + 1, path.points.Count - 1);

			Vector3 direct = path.points[nextPoint] - path.points[currentPoint];
			Vector3 relativePos = direct.normalized * direct.magnitude * (progress + Random.Range(-progressRate, progressRate));
			if(relativePos.magnitude >= direct.magnitude){
				relativePos = direct.normalized * direct.magnitude * progress;
			}

			myTransform.position = relativePos + path.points[currentPoint];

			direction = (path.points[nextPoint] - myTransform.position).normalized;
		}

		/// <summary>
		/// A living enemy takes challenger as its target, stops moving and enters ATTACK with
		/// canAttack off until OnTargetComeClose. A dead one makes the challenger cancel combat and
		/// drop it from enemyInSight.
		/// </summary>
		public virtual void GetChallenged(BaseUnit challenger){
			if (!isDead)
			{
				target = challenger;

				canAttack = false;
				ResetAnimMove();

				myAnim.SetTrigger(ConstantAnim.IDLE);
				AIState = AI_STATE.ATTACK;
			}
			else{
				challenger.OnCancelCombat();
				challenger.enemyInSight.Remove(this);
			}

		}

		/// <summary>
		/// If alive, the unit resumes walking toward nextPoint from where it stands; the target is
		/// cleared either way.
		/// </summary>
		public override void OnCancelCombat()
		{
			if (!isDead)
			{
				//new move
				AIState = AI_STATE.MOVE;
				direction = (path.points[nextPoint] - myTransform.position).normalized;
			}
			target = null;
		}

		/// <summary>
		/// In MOVE the unit steps toward nextPoint by moveSpeed times deltaTime. When it is closer
		/// than one step, it snaps onto the point and then either ends the path or advances to the
		/// next segment.
		/// </summary>
		void Update()
		{
			if (AIState == AI_STATE.MOVE)
			{
				if (!isStun)
				{
					if (Vector3.Distance(myTransform.position, path.points[nextPoint]) < Time.deltaTime * moveSpeed)
					{
						myTransform.position = path.points[nextPoint];
						if (nextPoint == path.points.Count - 1)
						{
							OnGetLastPoint();
						}
						else{
							OnStepComplete();
						}
					}
					else
					{
						// Movement waits for an animator state tagged as move, and the cached
						// state is re-read each frame until one appears.
						if (infoAnim.tagHash.Equals(ConstantAnim.MOVE_TAG_HASH))
						{
							myTransform.position = Vector3.MoveTowards
							(myTransform.position, path.points[nextPoint], Time.deltaTime * moveSpeed);
						}
						else
						{
							infoAnim = myAnim.GetCurrentAnimatorStateInfo(0);
						}
					}
				}
			}
			else if (AIState == AI_STATE.ATTACK && canAttack && !isStun && !isAnim && readyToAttack)
			{
				// The cooldown starts before the choice, so a plain attack also blocks the next
				// one for attackSpeed seconds; a silenced enemy falls back to the plain attack.
				BaseSkillEnemy skill = GetSkillActiveReady();
				readyToAttack = false;
				Invoke("ReadyToAttack", attackSpeed);
				if(!isSilent && skill){
					UpdateDirection();
					skill.PlaySkill();
				}
				else{
					UpdateDirection();
					myAnim.SetTrigger(ConstantAnim.ATTACK);
				}
			}
		}

		/// <summary>
		/// Writes the _direction field and not the property, so only flipX changes and no move
		/// trigger is set.
		/// </summary>
		public void UpdateDirection(){
			if(target != null){
				_direction = (target.myTransform.position - myTransform.position).normalized;
				myRenderer.flipX = _direction.x > 0;
			}
		}

		protected virtual void ReadyToAttack()
		{
			readyToAttack = true;
			isAnim = false;
		}

		/// <summary>
		/// Reaching the end marks the unit dead, reports it as passing the gate, moves it to the
		/// nothing layer and hands it back to the spawner 0.1 seconds later.
		/// </summary>
		protected void OnGetLastPoint()
		{
			AIState = AI_STATE.NONE;
			isDead = true;
			EventManager.OnEnemyPassGate(this);
			gameObject.layer = ConstantLayer.nothing;
			Invoke("PushEnemy", 0.1f);
		}

		/// <summary>
		/// Advances both indices; the facing is updated only while the unit is alive.
		/// </summary>
		protected virtual void OnStepComplete()
		{
			currentPoint++;
			nextPoint++;
			if(!isDead){
				direction = (path.points[nextPoint] - path.points[currentPoint]).normalized;
			}
		}
		/// <summary>
		/// CancelInvoke drops other pending PushEnemy calls, so a unit scheduled both at the last
		/// point and on death is handed back once.
		/// </summary>
		protected void PushEnemy()
		{
			CancelInvoke("PushEnemy");
			EnemySpawner.Instance.PushEnemy(this);
		}

		public override void TakeDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target = null)
		{
			base.TakeDamage(damage, damageType, attackType, attacker, target);
			ShowHealthBar();
		}

		/// <summary>
		/// The bar is hidden at full or zero health. Otherwise it fills to health over maxHealth,
		/// so 30 of 120 gives 0.25.
		/// </summary>
		public virtual void ShowHealthBar()
		{
			if (health == maxHealth || health == 0)
			{
				healthBarBg.SetActive(false);
			}
			else
			{
				healthBarBg.SetActive(true);
				healthBar.fillAmount = health / (float)maxHealth;

			}
		}

		/// <summary>
		/// Switches to DIE, plays the death animation, moves to the nothing layer, reports the kill
		/// with its attacker and hands the unit back to the spawner 3 seconds later.
		/// </summary>
		protected override void HandleOnGetKilled(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target = null)
		{
			base.HandleOnGetKilled(damage, damageType, attackType, attacker, target);
			healthBarBg.SetActive(false);
			AIState = AI_STATE.DIE;
			ResetAnimMove();

			myAnim.SetTrigger(ConstantAnim.DIE);
			gameObject.layer = ConstantLayer.nothing;

			EventManager.OnUnitKillAnEnemy(this, attacker);
			Invoke("PushEnemy", 3);
		}

		public void ResetAnimMove(){
			myAnim.ResetTrigger(ConstantAnim.MOVE);
			myAnim.ResetTrigger(ConstantAnim.MOVE_UP);
			myAnim.ResetTrigger(ConstantAnim.MOVE_DOWN);
		}

		public virtual void OnTargetComeClose(AttackableTarget target)
		{
			canAttack = true;
		}

		public virtual void PlayAttackSound(){
			// Int Random.Range excludes its upper bound, so the roll runs from 0 to 99 and each
			// clip is equally likely.
			if (AttackSound.Audios.Length > 0 && Random.Range(0, 100) < AttackSound.ratio){
				SoundManager.Instance.PlaySound(AttackSound.Audios[Random.Range(0, AttackSound.Audios.Length)]);
			}
		}

		/// <summary>
		/// Nothing plays unless index is within the clip array.
		/// </summary>
		public virtual void PlaySkillSound(int index){
			if (SkillSound.Audios.Length > index)
			{
				SoundManager.Instance.PlaySound(SkillSound.Audios[index]);
			}
		}

		public virtual void PlayDieSound(){
			if (DieSound.Audios.Length > 0 && Random.Range(0, 100) < DieSound.ratio)
			{
				SoundManager.Instance.PlaySound(DieSound.Audios[Random.Range(0, DieSound.Audios.Length)]);
			}
		}

		public void PlayTakeDamageSound()
		{
			if (TakeDamageSound.Audios.Length > 0 && Random.Range(0, 100) < TakeDamageSound.ratio)
			{
				SoundManager.Instance.PlaySound(TakeDamageSound.Audios[Random.Range(0, TakeDamageSound.Audios.Length)]);
			}
		}

		protected void HandleOnGetKillSound(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target = null)
		{
			PlayDieSound();
		}

		protected void HandleOnTakeDamageSound(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target = null){
			PlayTakeDamageSound();
		}

		protected void HandleOnAttackSound(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target = null)
		{
			PlayAttackSound();
		}

		/// <summary>
		/// Takes an int: any positive value sets isAnim, and zero or less clears it.
		/// </summary>
		protected void SetIsAnim(int isAnim)
		{
			this.isAnim = isAnim > 0;
		}

		/// <summary>
		/// Base stats come from the base call. The enemy fields and skills are set only when data
		/// is BaseEnemyData, and Life is stored in cost.
		/// </summary>
		public override void SetData(LocalData.BaseUnitData data)
		{
			base.SetData(data);
			LocalData.BaseEnemyData enemyData = data as LocalData.BaseEnemyData;
			if(enemyData == null){
				return;
			}
			goldDrop = enemyData.GoldDrop;
			cost = enemyData.Life;
			gemDrop = enemyData.GemDrop;
			chanceDropGem = enemyData.ChanceDropGem;
			expGain = enemyData.ExpGain;
			SetSkillData(enemyData.GetSkills());
		}

		/// <summary>
		/// Like the level-based SetData, but takes SkillData that is already built; entries beyond
		/// the skill slots are ignored.
		/// </summary>
		public virtual void SetSkillData(List<Skill.SkillData> list)
		{
			if (skills.Count > 0)
			{
				for (int i = 0; i < skills.Count; i++)
				{
					if (list.Count > i)
					{
						skills[i].SetData(list[i]);
					}
					else
					{
						skills[i].isReady = false;
					}
				}
			}
		}
	}
}
