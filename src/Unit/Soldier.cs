/*
 * Runs a melee ally unit, with an optional owning BarrackTower, as a small state machine: it walks
 * to a rally point shifted by its formation slot, idles and regenerates there, and fights ground
 * enemies reported by its detection range child. The myState setter starts or stops the
 * regeneration and turn-around timers, so state changes should go through it. Update moves the
 * soldier toward rallyPoint or combatPoint and, once in melee, fires a ready skill or a basic
 * attack, paced by readyToAttack and an Invoke of attackSpeed seconds. A soldier either challenges
 * an enemy as its primary opponent or joins one already engaged as a secondary attacker, and after
 * death it hands itself back to its office three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MovementEffects;
using Unit;

namespace Unit
{
    public class Soldier : BaseUnit, HasRangeUnit, AttackableTarget
    {
        /// <summary>
        /// Office notified when this soldier is removed after death; only the three-argument Init
        /// assigns it.
        /// </summary>
        private BarrackTower myOffice;

        [SerializeField]
        private AI_STATE tempAIState;
        public enum AI_STATE
        {
            NONE = 0,
            RALLY,
            ATTACK,
            DIE,
        }

        public Vector3 rallyPoint;
        /// <summary>
        /// Melee position beside the target, set by the engage methods and approached in Update.
        /// </summary>
        private Vector3 combatPoint;
        private Vector3 direction;
        /// <summary>
        /// Formation offset added to every rally point, chosen by the variation passed to Init.
        /// </summary>
        private Vector3 diff;

        public int myVar;

        public range myDetectRange;
        public bool secondaryTarget;
        public Image healthBar;
        public GameObject healthBarBg;

        /// <summary>
        /// closeToAttack means combatPoint was reached; readyToAttack means the attack delay has
        /// elapsed; canRegen is false for two seconds after taking damage; isAttacking is set
        /// between StartAttack and StopAttack and blocks rally movement.
        /// </summary>
        private bool closeToAttack;
        [SerializeField]
        private bool readyToAttack;
        private bool canRegen;
        private bool isAttacking;

        /// <summary>
        /// Slots 0 and 1 are tied to specific skills by the cast methods and by the id checks in
        /// CheckSkillCondition and HandleOnAttack.
        /// </summary>
        public List<Skill.Skills> myOwnSkill = new List<Skill.Skills>();

        public AI_STATE myState
        {
            get
            {
                return tempAIState;
            }
            // Entering NONE starts regeneration ticks after 2 s and then every second, and
            // reschedules the idle turn in 5 to 10 s (the integer Random.Range excludes 11); every
            // other state stops the ticks, while the turn chain ends itself in TurnAround.
            set
            {
                tempAIState = value;
                if (tempAIState == AI_STATE.NONE)
                {
                    InvokeRepeating("Regenation", 2, 1);
                    CancelInvoke("TurnAround");
                    Invoke("TurnAround", UnityEngine.Random.Range(5, 11));
                }
                else
                {
                    CancelInvoke("Regenation");
                }
            }
        }

        public void OnDetectEnemyInRange(BaseUnit enemy)
        {
            // Flying units are ignored entirely; a ground unit is recorded and cast to BaseEnemy,
            // so anything this range detects must be one.
            if (!enemy.myType.Contains(UNIT_TYPE.FLY))
            {
                enemyInSight.Add(enemy);
                DetectNewEnemy((BaseEnemy)enemy);
            }
        }

        public void OnEnemyGetOutRange(BaseUnit enemy)
        {
            if (!enemy.myType.Contains(UNIT_TYPE.FLY))
            {
                enemyInSight.Remove((BaseEnemy)enemy);
                // Compared by instance ID; losing the current target drops the fight and, if the
                // soldier is alive, sends it back to its rally point.
                if (target && target.GetInstanceID() == enemy.GetInstanceID())
                {
                    OnCancelCombat();
                }
            }
        }

        /// <summary>
        /// Prepares a new or reused soldier: every skill becomes ready but unlearned (level -1,
        /// which CheckSkillCondition rejects), the flags are reset, the range detects enemies only,
        /// and the formation offset is set before SetNewRallyPoint uses it.
        /// </summary>
        public void Init(BarrackTower office, Vector3 firstPos, int variation)
        {
            base.Init();
            for (int i = 0; i < myOwnSkill.Count; i++)
            {
                myOwnSkill[i].isReady = true;
                myOwnSkill[i].level = -1;
            }

            myOffice = office;
            regenRate = maxRegenRate;

            secondaryTarget = false;
            closeToAttack = false;
            readyToAttack = true;
            canRegen = true;
            isAttacking = false;
            healthBarBg.SetActive(false);

            myDetectRange.gameObject.layer = ConstantLayer.enemy_only;
            gameObject.layer = ConstantLayer.ally;

            myVar = variation;
            switch (variation)
            {
                // Variations 0 and 1 sit 0.5 units from the point, up-left and up-right (0.433² +
                // 0.25² ≈ 0.25); variation 2 sits 0.3 below. z adds 0.025 or -0.03, and any other
                // variation leaves diff as it was.
                case 0:
                    diff.x = -0.433f;
                    diff.y = 0.25f;
                    diff.z = diff.y / 10;
                    break;

                case 1:
                    diff.x = 0.433f;
                    diff.y = 0.25f;
                    diff.z = diff.y / 10;
                    break;

                case 2:
                    diff.x = 0;
                    diff.y = -0.3f;
                    diff.z = diff.y / 10;
                    break;
            }

            SetNewRallyPoint(firstPos);
        }

        /// <summary>
        /// Shorter setup that keeps the current skills, myOffice, diff and canRegen; only the reset
        /// flags and layers match the other overload.
        /// </summary>
        public void Init(Vector3 firstPos)
        {
            base.Init();
            regenRate = maxRegenRate;

            secondaryTarget = false;
            closeToAttack = false;
            readyToAttack = true;
            isAttacking = false;
            healthBarBg.SetActive(false);

            myDetectRange.gameObject.layer = ConstantLayer.enemy_only;
            gameObject.layer = ConstantLayer.ally;

            SetNewRallyPoint(firstPos);
        }

        void Update()
        {
            // Rally movement pauses while an attack animation runs (isAttacking) or while stunned.
            if (myState == AI_STATE.RALLY && !isAttacking)
            {
                if (!isStun)
                {
                    // Arrival means the remaining distance is under one frame's step, e.g. speed 2
                    // at 0.02 s means within 0.04 units; snapping avoids overshoot, enemy
                    // detection that SetNewRallyPoint turned off comes back on, and entering NONE
                    // starts regeneration.
                    if (Vector3.Distance(myTransform.position, rallyPoint) < moveSpeed * Time.deltaTime)
                    {
                        myTransform.position = rallyPoint;
                        myDetectRange.gameObject.layer = ConstantLayer.enemy_only;
                        myAnim.ResetTrigger(ConstantAnim.MOVE);
                        myAnim.SetTrigger(ConstantAnim.IDLE);
                        myState = AI_STATE.NONE;
                    }
                    else
                    {
                        myTransform.position = Vector3.MoveTowards(myTransform.position, rallyPoint, Time.deltaTime * moveSpeed);
                    }
                }
            }
            else if (myState == AI_STATE.ATTACK)
            {
                if (!closeToAttack && !isStun)
                {
                    if (Vector3.Distance(myTransform.position, combatPoint) < moveSpeed * Time.deltaTime)
                    {
                        myTransform.position = combatPoint;
                        closeToAttack = true;
                        // Only a primary attacker tells the enemy it has arrived; secondary
                        // attackers stay unannounced.
                        if (!secondaryTarget && target)
                            ((BaseEnemy)target).OnTargetComeClose(this);
                        direction = (target.myTransform.position - myTransform.position).normalized;
                        // flipX is false when the target lies to the left and true otherwise; the
                        // same rule is used wherever the soldier turns.
                        if (direction.x < 0)
                        {
                            myRenderer.flipX = false;
                        }
                        else
                        {
                            myRenderer.flipX = true;
                        }
                        myAnim.SetTrigger(ConstantAnim.IDLE);
                    }
                    else
                    {
                        myTransform.position = Vector3.MoveTowards(myTransform.position, combatPoint, Time.deltaTime * moveSpeed);
                    }
                }
                else if (canAttack && readyToAttack && !isStun)
                {
                    // Silenced soldiers skip skills. The first skill that passes
                    // CheckSkillCondition wins: it plays its animation trigger, starts its
                    // cooldown and uses up this attack window.
                    if (!isSilent)
                    {
                        for (int i = 0; i < myOwnSkill.Count; i++)
                        {
                            if (CheckSkillCondition(i))
                            {
                                myAnim.SetTrigger(Animator.StringToHash(myOwnSkill[i].skill.trigger));
                                Timing.RunCoroutine(StartCooldown(myOwnSkill[i]), Segment.Update);
                                readyToAttack = false;
                                Invoke("ReadyToAttack", attackSpeed);
                                break;
                            }
                        }
                    }

                    // Still ready means no skill fired, so a basic attack plays; with no target
                    // left, the fight is dropped instead.
                    if (readyToAttack)
                    {
                        readyToAttack = false;
                        if (target)
                        {
                            myAnim.SetTrigger(ConstantAnim.ATTACK);
                            Invoke("ReadyToAttack", attackSpeed);
                        }
                        else
                        {
                            OnCancelCombat();
                        }
                    }

                }

                // A secondary attacker whose enemy no longer has a target of its own takes over as
                // primary and moves to the challenger's side.
                if (target && !target.isDead && secondaryTarget && !target.target)
                {
                    ChallengeEnemy((BaseEnemy)target);
                }
            }
        }

        void ReadyToAttack()
        {
            readyToAttack = true;
        }

        /// <summary>
        /// Heals by passing negative damage of regenRate through the normal hit path, once per
        /// second while idle and not recently hurt.
        /// </summary>
        void Regenation()
        {
            if (canRegen)
            {
                EventGetAttacked(-regenRate, DAMAGE_TYPE.DIRECT, ATTACK_TYPE.DAMAGE_OVER_TIME, null, this);
            }
        }

        void WaitToRegen()
        {
            canRegen = true;
        }

        /// <summary>
        /// Re-arms itself only while idle, so leaving NONE ends the chain.
        /// </summary>
        void TurnAround()
        {
            if (myState == AI_STATE.NONE)
            {
                myAnim.SetTrigger("turn");

                Invoke("TurnAround", UnityEngine.Random.Range(5, 11));
            }
        }

        void Flip()
        {
            myRenderer.flipX = !myRenderer.flipX;
        }

        void StartAttack()
        {
            isAttacking = true;
        }

        /// <summary>
        /// Completes the turn that ReturnToRallyPoint skipped during a swing: if the soldier was
        /// sent to rally, it now faces the rally point and plays the move animation.
        /// </summary>
        private void StopAttack()
        {
            isAttacking = false;
            if (myState == AI_STATE.RALLY)
            {
                direction = (rallyPoint - myTransform.position).normalized;
                if (direction.x < 0)
                {
                    myRenderer.flipX = false;
                }
                else
                {
                    myRenderer.flipX = true;
                }
                myAnim.SetTrigger(ConstantAnim.MOVE);
            }
        }

        /// <summary>
        /// Holds the skill unavailable for cooldown[level] seconds in a Timing coroutine; level
        /// must be 0 or more, which CheckSkillCondition ensures before this is started.
        /// </summary>
        IEnumerator<float> StartCooldown(Skill.Skills s)
        {
            s.isReady = false;
            yield return Timing.WaitForSeconds(s.skill.cooldown[s.level]);
            s.isReady = true;
        }

        /// <summary>
        /// Casts slot 0 at its current level on this soldier; the two methods below do the same for
        /// slot 1, and for slot 0 with the berserk animator flag set.
        /// </summary>
        void CastSkillHeal()
        {
            myOwnSkill[0].skill.PlaySkill(myOwnSkill[0].level, this);
        }

        void CastSkillBuff()
        {
            myOwnSkill[1].skill.PlaySkill(myOwnSkill[1].level, this);
        }

        void CastSkillBerserk()
        {
            myOwnSkill[0].skill.PlaySkill(myOwnSkill[0].level, this);
            myAnim.SetBool(Animator.StringToHash("berserk"), true);
        }

        /// <summary>
        /// Rejects passive, unlearned and cooling skills. For unit id 3, slot 0 is only cast once
        /// missing health reaches its heal amount: with maxHealth 100 and healAmount 30, health
        /// must be 70 or less.
        /// </summary>
        public virtual bool CheckSkillCondition(int id)
        {
            //Passive skill
            if (myOwnSkill[id].skill.myType == Skill.BaseSkill.TYPE.PASSIVE)
                return false;

            //Not leveled
            if (myOwnSkill[id].level < 0)
                return false;

            //Not ready
            if (!myOwnSkill[id].isReady)
                return false;

            //For each type of hero
            if (this.id == 3)
            {
                switch (id)
                {
                    case 0: //Self Heal
                        if (health > (maxHealth - ((Skill.SelfHealingSkill)myOwnSkill[id].skill).healAmount[myOwnSkill[id].level]))
                            return false;
                        break;
                    default:
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Carries over the formation slot, rally point and position from the soldier being
        /// replaced; one that was fighting hands over its target in the same role, primary or
        /// secondary.
        /// </summary>
        public void OnUpgradeFrom(Soldier oldSoldier)
        {
            myVar = oldSoldier.myVar;
            rallyPoint = oldSoldier.rallyPoint;
            switch (oldSoldier.myState)
            {
                case AI_STATE.NONE:
                    myTransform.position = oldSoldier.myTransform.position;
                    break;
                case AI_STATE.RALLY:
                    myTransform.position = oldSoldier.myTransform.position;
                    direction = oldSoldier.direction;
                    break;
                case AI_STATE.ATTACK:
                    myTransform.position = oldSoldier.myTransform.position;
                    myDetectRange.gameObject.layer = ConstantLayer.enemy_only;
                    myState = AI_STATE.ATTACK;
                    if (oldSoldier.secondaryTarget)
                    {
                        RapeEnemy((BaseEnemy)oldSoldier.target);
                    }
                    else
                    {
                        ChallengeEnemy((BaseEnemy)oldSoldier.target);
                    }
                    break;
            }
        }

        /// <summary>
        /// Releases an enemy held as primary opponent so it is not left engaged with a removed
        /// soldier; secondary attackers were never registered with the enemy.
        /// </summary>
        public void OnSell()
        {
            if (target && !secondaryTarget)
            {
                OnCancelCombat();
            }
        }

        public void SetNewRallyPoint(Vector3 point)
        {
            // Depth follows y, then the formation offset is added: point (2, 1) with variation 0
            // gives (1.567, 1.25, 0.125). Enemy detection stays off until Update sees arrival, so
            // a marching soldier ignores enemies.
            point.z = point.y / 10f;
            rallyPoint = point + diff;
            isAttacking = false;
            myState = AI_STATE.RALLY;
            myDetectRange.gameObject.layer = ConstantLayer.nothing;

            direction = (rallyPoint - myTransform.position).normalized;
            if (direction.x < 0)
            {
                myRenderer.flipX = false;
            }
            else
            {
                myRenderer.flipX = true;
            }

            myAnim.SetTrigger(ConstantAnim.MOVE);
        }

        public void ReturnToRallyPoint()
        {
            myState = AI_STATE.RALLY;
            // Leaves target untouched; OnCancelCombat clears it. While an attack animation runs,
            // facing and the move trigger wait for StopAttack.
            myDetectRange.gameObject.layer = ConstantLayer.nothing;
            secondaryTarget = false;
            closeToAttack = false;
            if (!isAttacking)
            {
                direction = (rallyPoint - myTransform.position).normalized;
                if (direction.x < 0)
                {
                    myRenderer.flipX = false;
                }
                else
                {
                    myRenderer.flipX = true;
                }
                myAnim.SetTrigger(ConstantAnim.MOVE);
            }
        }

        public void DetectNewEnemy(BaseEnemy enemy)
        {
            // An idle soldier challenges an unengaged enemy or joins an engaged one as secondary;
            // a secondary attacker switches to any unengaged newcomer, and a primary attacker
            // ignores new enemies.
            if (myState == AI_STATE.NONE)
            {
                myState = AI_STATE.ATTACK;
                if (enemy.target == null)
                {
                    ChallengeEnemy(enemy);
                }
                else
                {
                    RapeEnemy(enemy);
                }
            }
            else if (myState == AI_STATE.ATTACK && secondaryTarget && enemy.target == null)
            {
                ChallengeEnemy(enemy);
            }
        }

        /// <summary>
        /// Registers with the enemy as its challenger and stands on the side the enemy's direction
        /// points to, at the sum of both attack distances: an enemy at x 5 moving right, with
        /// distances 0.3 and 0.2, puts combatPoint at x 5.5.
        /// </summary>
        void ChallengeEnemy(BaseEnemy enemy)
        {
            if (enemy.isDead)
                return;
            target = enemy;
            secondaryTarget = false;
            enemy.GetChallenged(this);
            myState = AI_STATE.ATTACK;

            if (enemy.direction.x >= 0)
            {
                combatPoint = enemy.myTransform.position + (Vector3.right * (distanceAttack + enemy.distanceAttack));
            }
            else
            {
                combatPoint = enemy.myTransform.position + (Vector3.left * (distanceAttack + enemy.distanceAttack));
            }
            combatPoint.z = combatPoint.y / 10f;
            direction = (combatPoint - myTransform.position).normalized;
            if (direction.x < 0)
            {
                myRenderer.flipX = false;
            }
            else
            {
                myRenderer.flipX = true;
            }
            closeToAttack = false;

            myAnim.SetTrigger(ConstantAnim.MOVE);
        }

        /// <summary>
        /// Joins without notifying the enemy, on the side opposite its direction, jittered by up to
        /// 0.1 on each axis so several secondary attackers do not share one spot.
        /// </summary>
        void RapeEnemy(BaseEnemy enemy)
        {
            target = enemy;
            secondaryTarget = true;
            myState = AI_STATE.ATTACK;

            if (enemy.direction.x >= 0)
            {
                combatPoint = enemy.myTransform.position + (Vector3.left * (distanceAttack + enemy.distanceAttack));
            }
            else
            {
                combatPoint = enemy.myTransform.position + (Vector3.right * (distanceAttack + enemy.distanceAttack));
            }
            combatPoint.x = UnityEngine.Random.Range(combatPoint.x - 0.1f, combatPoint.x + 0.1f);
            combatPoint.y = UnityEngine.Random.Range(combatPoint.y - 0.1f, combatPoint.y + 0.1f);
            combatPoint.z = combatPoint.y / 10f;
            direction = (combatPoint - myTransform.position).normalized;
            if (direction.x < 0)
            {
                myRenderer.flipX = false;
            }
            else
            {
                myRenderer.flipX = true;
            }
            closeToAttack = false;
            myAnim.SetTrigger(ConstantAnim.MOVE);
        }

        /// <summary>
        /// Runs three seconds after death: hides the soldier, lets each active effect remove itself
        /// and tells the office. Deactivation also triggers OnDisable, which cancels any remaining
        /// timers.
        /// </summary>
        void PushSoldier()
        {
            gameObject.SetActive(false);

            for (int i = 0; i < myEffects.Count; i++)
            {
                myEffects[i].OnGetRemove();
            }

            if (myOffice)
            {
                myOffice.OnSoldierGetKilled();
            }
        }

        /// <summary>
        /// Returns to rally only while alive; the target is told to end its side of the fight, and
        /// a queued attack trigger is cleared so no swing plays afterwards.
        /// </summary>
        public override void OnCancelCombat()
        {
            if (health > 0)
            {
                ReturnToRallyPoint();
            }
            if (target)
                target.OnCancelCombat();
            target = null;
            myAnim.ResetTrigger(ConstantAnim.ATTACK);
        }

        public override void TakeDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            base.TakeDamage(damage, damageType, attackType, attacker, target);

            // The bar is hidden at full or zero health and otherwise filled to the fraction left,
            // e.g. 30 of 120 gives 0.25.
            if (health == maxHealth || health == 0)
            {
                healthBarBg.SetActive(false);
            }
            else
            {
                healthBarBg.SetActive(true);
                healthBar.fillAmount = health / maxHealth;
            }

            // Any positive hit pauses regeneration and restarts the 2 s wait, so repeated hits
            // keep it off; healing does not.
            if (damage > 0)
            {
                canRegen = false;
                CancelInvoke("WaitToRegen");
                Invoke("WaitToRegen", 2);
            }
        }

        public override void Attack()
        {
            base.Attack();
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBarrackCast();
        }

        /// <summary>
        /// Layers go to nothing so no trigger sees the body; DIE stops regeneration; CancelInvoke
        /// clears every pending timer, which is why PushSoldier is scheduled only after it.
        /// </summary>
        protected override void HandleOnGetKilled(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            base.HandleOnGetKilled(damage, damageType, attackType, attacker, target);

            gameObject.layer = ConstantLayer.nothing;
            myDetectRange.gameObject.layer = ConstantLayer.nothing;

            myState = AI_STATE.DIE;

            CancelInvoke();

            myAnim.SetTrigger(ConstantAnim.DIE);
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBarrackDie();
            Invoke("PushSoldier", 3);
        }

        protected override void HandleOnAttack(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            base.HandleOnAttack(damage, damageType, attackType, attacker, target);

            // Unit id 4 with slot 1 learned adds magic damage equal to a share of the target's max
            // armor: 50 armor at 20 percent adds 10.
            if (id == 4)
            {
                if (myOwnSkill[1].level > -1)
                {
                    float bonusMagicDamage = target.maxArmor * ((Skill.MagicBonusDamageSkill)myOwnSkill[1].skill).armorPercent[myOwnSkill[1].level] / 100f;

                    target.EventGetAttacked(bonusMagicDamage, DAMAGE_TYPE.MAGIC, ATTACK_TYPE.MELEE, this, target);
                }    
            }
        }

        /// <summary>
        /// A stun during the approach abandons the fight; a soldier already at combatPoint stays
        /// engaged.
        /// </summary>
        public override void OnStunned()
        {
            isAttacking = false;
            if (myState == AI_STATE.ATTACK && !closeToAttack)
            {
                OnCancelCombat();
                myAnim.SetTrigger(ConstantAnim.IDLE);
            }
        }

        /// <summary>
        /// Update resumes rally movement once the stun clears; this only restores the walk
        /// animation.
        /// </summary>
        public override void OnStunExpired()
        {
            if (myState == AI_STATE.RALLY)
            {
                myAnim.SetTrigger(ConstantAnim.MOVE);
            }
        }

        void OnDisable()
        {
            CancelInvoke();
        }

        /// <summary>
        /// Loads max stats for data.Id at the given upgrade level; null data leaves everything
        /// unchanged, only resistance also gets its current value here, and crit chance is
        /// truncated to an int.
        /// </summary>
        public void InitBaseTowerData(LocalData.BaseUnitData data, int levelUpgrade)
        {
            if (data == null) return;

            id = data.Id;

            maxHealth = data.GetTotalHealth(id, levelUpgrade);
            maxMoveSpeed = data.GetTotalMoveSpeed(id, levelUpgrade);
            maxAttackSpeed = data.GetTotalAttackSpeed(id, levelUpgrade);

            maxArmor = data.GetTotalArmor(id, levelUpgrade);
            maxResistance = resistance = data.GetTotalResistance(id, levelUpgrade);

            minDamage = data.GetTotalMinDamage(id, levelUpgrade);
            maxDamage = data.GetTotalMaxDamage(id, levelUpgrade);
            minRangedDamage = data.GetTotalMinRangeDamage(id, levelUpgrade);
            maxRangedDamage = data.GetTotalMaxRangeDamage(id, levelUpgrade);

            maxAttackRange = data.GetTotalAttackRange(id, levelUpgrade);
            maxCritChance = (int)data.GetTotalCritChance(id, levelUpgrade);
            maxCritDamage = data.GetTotalCritDamage(id, levelUpgrade);

            maxRegenRate = data.GetTotalRegentRate(id, levelUpgrade);
        }
}
}
