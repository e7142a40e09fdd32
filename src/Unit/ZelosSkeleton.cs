/*
 * Drives a ground ally soldier through a small state machine. In RALLY it walks to its offset
 * rally point. In NONE it idles, regenerates and turns around. In ATTACK it walks to a combat
 * point beside its target and then attacks on a timer, trying its own skills before a normal
 * attack. In DIE it waits to be deactivated. Its detection circle calls OnDetectEnemyInRange and
 * OnEnemyGetOutRange, which feed DetectNewEnemy. That method either challenges a free enemy as the
 * primary fighter or joins a busy one as a secondary. Detection is switched on and off by moving
 * the body and the circle between layers. Taking damage updates the health bar and pauses
 * regeneration for two seconds.
 */
using MovementEffects;
using Skill;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Unit
{
    public class ZelosSkeleton : Unit.BaseUnit, Unit.HasRangeUnit, Unit.AttackableTarget
    {
        public HeroSound AttackSound, DeadSound, AppearSound;

        public enum AI_STATE
        {
            NONE, RALLY, ATTACK, DIE
        }

        [SerializeField]
        AI_STATE tempAIState;

        /// <summary>
        /// The setter has side effects. Entering NONE restarts regeneration (first tick after 2 s,
        /// then every second) and schedules a turn 5 to 10 seconds later. Any other state stops
        /// regeneration.
        /// </summary>
        public AI_STATE myState
        {
            get{ return tempAIState;}
            set
            {
                tempAIState = value;
                if(tempAIState == AI_STATE.NONE)
                {
                    CancelInvoke("Regenation");
                    InvokeRepeating("Regenation", 2f, 1f);
                    CancelInvoke("TurnAround");
                    Invoke("TurnAround", Random.Range(5, 11));
                }
                else
                {
                    CancelInvoke("Regenation");
                }
            }
        }

        /// <summary>
        /// Includes the per-variation diff offset added in SetNewRallyPoint.
        /// </summary>
        public Vector3 rallyPoint;
        
        /// <summary>
        /// combatPoint is where the soldier stands to fight. direction is the unit vector it walks
        /// along, fixed when a destination is chosen. diff is the rally offset.
        /// </summary>
        Vector3 combatPoint, direction, diff;
        public int myVar;
        public RangeUnit myDetectRange;
        public bool secondaryTarget;

        public Image healthBar;
        public GameObject healthBarBg;

        /// <summary>
        /// Each entry's level -1 marks an unlearned skill, which CheckSkillCondition refuses.
        /// </summary>
        public List<Skill.Skills> myOwnSkill = new List<Skill.Skills>();

        bool closeToAttack;
        /// <summary>
        /// readyToAttack gates the attack timer. canRegen is false for 2 s after a hit. isAttacking
        /// lies between StartAttack and StopAttack and holds the soldier in place.
        /// </summary>
        [SerializeField]
        bool readyToAttack, canRegen, isAttacking;

        public void OnDetectEnemyInRange (BaseUnit enemy)
        {
            // Flying units are ignored in both handlers, so enemyInSight holds ground units only.
            if(!enemy.myType.Contains(UNIT_TYPE.FLY))
            {
                enemyInSight.Add (enemy);
                DetectNewEnemy(enemy as BaseEnemy);
            }
        }

        public void OnEnemyGetOutRange (BaseUnit enemy)
        {
            if(!enemy.myType.Contains(UNIT_TYPE.FLY))
            {
                enemyInSight.Remove (enemy as BaseEnemy);
                // Losing the current target from the circle ends the fight and sends the soldier
                // back to its rally point.
                if(target && target.GetInstanceID() == enemy.GetInstanceID())
                {
                    OnCancelCombat ();
                }
            }
        }

        public void Init (BarrackTower office, Vector3 firstPos, int variation)
        { 
            base.Init ();

            for(int i = 0; i < myOwnSkill.Count; i++)
            {
                // Every skill starts ready but unlearned, so none is cast until a level is
                // assigned.
                myOwnSkill[i].isReady = true;
                myOwnSkill[i].level = -1;
            }

            regenRate = maxRegenRate;
            secondaryTarget = closeToAttack = false;
            readyToAttack = canRegen = true;
            isAttacking = false;
            healthBarBg.SetActive (false);
            myVar = variation;
            // Offsets let three soldiers share one rally point: 0 stands up-left, 1 up-right, 2
            // below. Any other variation leaves diff unchanged. Each z is y/10, so 0.25 gives
            // 0.025.
            switch (variation)
            {
                case 0:
                diff.x = -0.433f;
                diff.y = 0.25f;
                diff.z = diff.y / 10f;
                break;
                case 1:
                diff.x = 0.433f;
                diff.y = 0.25f;
                diff.z = diff.y / 10f;
                break;
                case 2:
                diff.x = 0;
                diff.y = -0.3f;
                diff.z = diff.y / 10f;
                break;
            }
            
            // The soldier detects enemies only within its own attack range.
            myDetectRange.myCircle.radius = attackRange;
            SetNewRallyPoint (firstPos);
            PlayAppearSound ();

            SetDelayDetectRange(1f);
        }

        /// <summary>
        /// Unlike the three-argument Init, this one leaves the skills, canRegen, diff and the
        /// detection radius as they were.
        /// </summary>
        public void Init (Vector3 firstPos)
        { 
            base.Init ();

            regenRate = maxRegenRate;
            secondaryTarget = closeToAttack = false;
            readyToAttack = true;
            isAttacking = false;
            healthBarBg.SetActive (false);
            SetNewRallyPoint (firstPos);
            PlayAppearSound ();

            SetDelayDetectRange(1f);
        }

        public void SetDelayDetectRange(float time)
        {
            // Both layers are set to nothing, so the soldier neither detects nor is detected.
            // canAttack is false and the sight list is emptied until SetDetectRange runs after
            // time seconds.
            myDetectRange.gameObject.layer = ConstantLayer.nothing;
            gameObject.layer = ConstantLayer.nothing;
            canAttack = false;
            enemyInSight.Clear();
            Invoke("SetDetectRange", time);
        }

        void SetDetectRange()
        {
            canAttack = true;
            gameObject.layer = ConstantLayer.ally;
            // The body rejoins the ally layer, and the circle goes back to sensing enemies only.
            myDetectRange.gameObject.layer = ConstantLayer.enemy_only;
        }

        void Update()
        {
            if(myState == AI_STATE.RALLY && !isAttacking)
            {
                if(!isStun)
                {
                    // Arrival means the point is closer than one frame's step, for example under
                    // 0.04 at speed 2 and 0.02 s per frame. The position then snaps to the point
                    // instead of overshooting.
                    if(Vector3.Distance(myTransform.position, rallyPoint) < moveSpeed * Time.deltaTime)
                    {
                        myTransform.position = rallyPoint;
                        // Turns detection back on, which SetNewRallyPoint and ReturnToRallyPoint
                        // switched off. Setting NONE starts regeneration and turning.
                        myDetectRange.gameObject.layer = ConstantLayer.enemy_only;
                        myAnim.ResetTrigger (ConstantAnim.MOVE);
                        myAnim.SetTrigger (ConstantAnim.IDLE);
                        myState = AI_STATE.NONE;
                    }
                    else
                    {
                        // A stunned soldier does not move.
                        myTransform.position = Vector3.MoveTowards(myTransform.position , rallyPoint, Time.deltaTime * moveSpeed);
                    }
                }
                
            }
            else
            if(myState == AI_STATE.ATTACK && !isStun)
            {
                if(!closeToAttack)
                {
                    if(Vector3.Distance(myTransform.position, combatPoint) < moveSpeed * Time.deltaTime)
                    {
                        myTransform.position = combatPoint;
                        closeToAttack = true;
                        // Only the primary fighter tells the enemy it has arrived.
                        if(!secondaryTarget && target)
                            (target as BaseEnemy).OnTargetComeClose(this);
                        direction = (target.myTransform.position - myTransform.position).normalized;
                        // flipX is true when the target lies to the right (direction.x >= 0) and
                        // false when it lies to the left.
                        if(direction.x < 0)
                        {
                            myRenderer.flipX = false;
                        }
                        else
                        {
                            myRenderer.flipX = true;
                        }
                        myAnim.SetTrigger (ConstantAnim.IDLE);
                    }
                    else
                    {
                        // Moves along the direction fixed when combatPoint was chosen. The
                        // distance check above does the snapping on arrival.
                        myTransform.position += Time.deltaTime * moveSpeed * direction;
                    }
                }
                else
                {
                    if(canAttack && readyToAttack)
                    {
                        if(!isSilent)
                        {
                            // Skills are tried in list order. The first one whose condition passes
                            // replaces this turn's attack, starts its cooldown and sets
                            // attackSpeed seconds before the next action.
                            for(int i = 0; i < myOwnSkill.Count; i++)
                            {
                                if(CheckSkillCondition(i))
                                {
                                    myAnim.SetTrigger (Animator.StringToHash(myOwnSkill[i].skill.trigger));
                                    Timing.RunCoroutine(StartCooldown(myOwnSkill[i]) , Segment.Update);
                                    readyToAttack = false;
                                    Invoke ("ReadyToAttack", attackSpeed);
                                    break;
                                }
                            }
                        }
                        

                        // A normal attack happens only if no skill was cast this turn.
                        if(readyToAttack)
                        {
                            myAnim.SetTrigger (ConstantAnim.ATTACK);
                            readyToAttack = false;
                            Invoke ("ReadyToAttack", attackSpeed);
                        }
                    }
                }
                // A secondary fighter whose enemy has no target of its own steps in as that
                // enemy's primary challenger.
                if(target && secondaryTarget && !target.target)
                {
                    ChallengeEnemy(target as BaseEnemy);
                }
            }
        }

        void ReadyToAttack()
        {
            readyToAttack = true;
        }

        void Regenation()
        {
            // Heals regenRate each second through a negative damage amount, but only while
            // canRegen holds.
            if(canRegen)
                EventGetAttacked(-regenRate, DAMAGE_TYPE.DIRECT, ATTACK_TYPE.DAMAGE_OVER_TIME, null, this);
        }

        void WaitToRegen()
        {
            canRegen = true;
        }

        void TurnAround()
        {
            if(myState == AI_STATE.NONE)
            {
                myAnim.SetTrigger (Animator.StringToHash ("turn"));
                // The turn loop reschedules itself only while the soldier is in NONE; the myState
                // setter restarts it.
                Invoke ("TurnAround", Random.Range (5, 11));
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

        void StopAttack()
        {
            isAttacking = false;
            if(myState == AI_STATE.RALLY)
            {
                direction = (rallyPoint - myTransform.position).normalized;
                if(direction.x < 0)
                {
                    myRenderer.flipX = false;
                }
                else
                {
                    myRenderer.flipX = true;
                }
                myAnim.SetTrigger (ConstantAnim.MOVE);
            }
        }

        /// <summary>
        /// isReady stays false for the cooldown of the skill's current level. The timer runs on the
        /// Timing coroutine runner, not on Invoke.
        /// </summary>
        IEnumerator<float> StartCooldown (Skill.Skills s)
        {
            s.isReady = false;
            yield return Timing.WaitForSeconds (s.skill.cooldown[s.level]);
            s.isReady = true;
        }

        void CastSkillHeal()
        {
            myOwnSkill[0].skill.PlaySkill(myOwnSkill[0].level, this);
        }

        void CastSkillBuff()
        {
            myOwnSkill[1].skill.PlaySkill(myOwnSkill[1].level, this);
        }

        /// <summary>
        /// Casts skill 0, like the heal, and sets the berserk animator bool.
        /// </summary>
        void CastSkillBerserk()
        {
            myOwnSkill[0].skill.PlaySkill(myOwnSkill[0].level, this);
            myAnim.SetBool (Animator.StringToHash("berserk"), true);
        }

        /// <summary>
        /// MANUAL skills are never cast automatically, and unlearned or cooling skills are refused.
        /// For unit id 3, the heal waits until the missing health reaches the heal amount: with
        /// maxHealth 100 and a heal of 30, it casts only at 70 health or less.
        /// </summary>
        public virtual bool CheckSkillCondition (int id)
        {
            if(myOwnSkill[id].skill.myType == BaseSkill.TYPE.MANUAL) return false;
            if(myOwnSkill[id].level < 0) return false;
            if(!myOwnSkill[id].isReady) return false;
            if(this.id == 3)
            {
                switch(id)
                {
                    case 0: //heroID == 3, skill heal
                    if(health > maxHealth - ((Skill.SelfHealingSkill)myOwnSkill[id].skill).healAmount[myOwnSkill[id].level]) return false;
                    break;
                    case 1: // hero ID == 3, skill buff health
                    break;
                }
            }
            return true;
        }

        public void OnSell ()
        {
            // Only a primary fight is cancelled; a secondary fighter keeps its target.
            if(target && !secondaryTarget)
                OnCancelCombat ();
        }

        public void SetNewRallyPoint (Vector3 point)
        {
            // z is derived from the point's y before diff is added, the same rule the combat
            // points use.
            point.z = point.y / 10f;
            rallyPoint = point + diff;

            // Clearing isAttacking lets Update start walking on the next frame.
            isAttacking = false;

            // Walks to the new point with detection off; Update restores detection on arrival.
            myState = AI_STATE.RALLY;
            myDetectRange.gameObject.layer = ConstantLayer.nothing;

            direction = (rallyPoint - myTransform.position).normalized;
            if(direction.x < 0)
            {
                myRenderer.flipX = false;
            }
            else
            {
                myRenderer.flipX = true;
            }
            myAnim.SetTrigger (ConstantAnim.MOVE);
        }

        public void ReturnToRallyPoint ()
        {
            myState = AI_STATE.RALLY;
            myDetectRange.gameObject.layer = ConstantLayer.nothing;
            secondaryTarget = closeToAttack = false;

            // If the soldier is mid-attack, the facing and MOVE trigger are left to StopAttack,
            // which checks for RALLY.
            if(!isAttacking)
            {
                direction = (rallyPoint - myTransform.position).normalized;
                if(direction.x < 0)
                {
                    myRenderer.flipX = false;
                }
                else
                {
                    myRenderer.flipX = true;
                }
                myAnim.SetTrigger (ConstantAnim.MOVE);
            }
        }

        /// <summary>
        /// Only an idle soldier that can attack engages. A free enemy is challenged, and a busy one
        /// is joined as a secondary. A soldier already fighting as a secondary switches to any free
        /// enemy that appears. All other cases ignore the detection.
        /// </summary>
        public void DetectNewEnemy (BaseEnemy enemy)
        {
            if(myState == AI_STATE.NONE)
            {
                if(canAttack)
                {
                    myState = AI_STATE.ATTACK;  // soldier change to ATTACK STATE
                    if(enemy.target == null)        // if the enemy is free, challenge it, else this soldier is the secondary target
                    {
                        ChallengeEnemy(enemy);
                    }
                    else
                    {
                        RapeEnemy(enemy);
                    }
                }
                
            }
            else
            if(myState == AI_STATE.ATTACK &&  (secondaryTarget && enemy.target == null))
            {

                    ChallengeEnemy(enemy);
              
            }
        }

        void ChallengeEnemy (BaseEnemy enemy)
        {
            // Dead enemies are ignored. The enemy is told it has been challenged before the
            // approach begins.
            if(enemy.isDead) return;
            target = enemy;
            secondaryTarget = false;
            enemy.GetChallenged(this);
            myState = AI_STATE.ATTACK;
            if(enemy.direction.x >= 0)
            {
                // Stands on the side the enemy faces, at the two attack distances summed. An enemy
                // at x 5 facing right, with distances 0.3 and 0.4, gives x 5.7.
                combatPoint = enemy.myTransform.position + Vector3.right * (distanceAttack + enemy.distanceAttack);
            }
            else
            {
                combatPoint = enemy.myTransform.position + Vector3.left * (distanceAttack + enemy.distanceAttack);
            }
            
            combatPoint.z = combatPoint.y / 10f;
            direction = (combatPoint - myTransform.position).normalized;
            if(direction.x < 0)
            {
                myRenderer.flipX = false;
            }
            else
            {
                myRenderer.flipX = true;
            }
            closeToAttack = false;
            myAnim.SetTrigger (ConstantAnim.MOVE);
        }

        void RapeEnemy (BaseEnemy enemy)
        {
            target = enemy;
            // Marks this soldier as a secondary fighter. Update and DetectNewEnemy use that flag
            // to promote it to primary later.
            secondaryTarget = true;
            myState = AI_STATE.ATTACK;
            if(enemy.direction.x >= 0)
            {
                // Stands on the side opposite the enemy's facing. The random jitter of up to 0.1
                // on x and y keeps several secondary fighters from overlapping.
                combatPoint = enemy.myTransform.position + Vector3.left * (distanceAttack + enemy.distanceAttack);
            }
            else
            {
                combatPoint = enemy.myTransform.position + Vector3.right * (distanceAttack + enemy.distanceAttack);
            }
            combatPoint.x = Random.Range(combatPoint.x - 0.1f, combatPoint.x + 0.1f);
            combatPoint.y = Random.Range(combatPoint.y - 0.1f, combatPoint.y + 0.1f);
            combatPoint.z = combatPoint.y / 10f;
            direction = (combatPoint - myTransform.position).normalized;
            if(direction.x < 0)
            {
                myRenderer.flipX = false;
            }
            else
            {
                myRenderer.flipX = true;
            }
            closeToAttack = false;
            myAnim.SetTrigger (ConstantAnim.MOVE);
        }

        void PushSoldier ()
        {
            // Only deactivates the object; it does not return it to a spawner.
            gameObject.SetActive (false);
        }

        public override void OnCancelCombat ()
        {
            // Only a living soldier walks back; a dead one stays in DIE. The target is released in
            // both cases.
            if(health > 0)
            {
                ReturnToRallyPoint ();
            }
            
            target.OnCancelCombat ();
            target = null;
            myAnim.ResetTrigger (ConstantAnim.ATTACK);
        }

        public override void TakeDamage (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            base.TakeDamage (damage, damageType, attackType, attacker, target);
            // The bar is hidden at full or zero health. Otherwise it shows health/maxHealth, so 30
            // of 120 fills 0.25.
            if(health == maxHealth || health == 0)
            {
                healthBarBg.SetActive (false);
            }
            else
            {
                healthBarBg.SetActive (true);
                healthBar.fillAmount = health / maxHealth;
            }

            // Each real hit restarts the 2-second wait before regeneration. Heals arrive as
            // negative amounts and do not reset it.
            if(damage > 0)
            {
                canRegen = false;
                CancelInvoke ("WaitToRegen");
                Invoke ("WaitToRegen", 2);
            }
        }

        public override void Attack ()
        {
            base.Attack ();
            PlayAttackSound ();
        }

        protected override void HandleOnGetKilled (float damage, Unit.BaseUnit.DAMAGE_TYPE damageType, Unit.BaseUnit.ATTACK_TYPE attackType, Unit.BaseUnit attacker, Unit.BaseUnit target)
        {
            base.HandleOnGetKilled (damage, damageType, attackType, attacker, target);
            // The soldier leaves both layers so it drops out of detection. DIE stops regeneration,
            // and CancelInvoke clears every pending timer. PushSoldier is scheduled after that
            // call, so it is not cancelled with the others.
            gameObject.layer = ConstantLayer.nothing;
            myDetectRange.gameObject.layer = ConstantLayer.nothing;
            myState = AI_STATE.DIE;
            CancelInvoke ();
            myAnim.SetTrigger (ConstantAnim.DIE);
            PlayDeadSound ();
            Invoke ("PushSoldier", 3f);
        }

        protected override void HandleOnAttack (float damage, Unit.BaseUnit.DAMAGE_TYPE damageType, Unit.BaseUnit.ATTACK_TYPE attackType, Unit.BaseUnit attacker, Unit.BaseUnit target)
        {
            base.HandleOnAttack (damage, damageType, attackType, attacker, target);

            // Unit id 4 with skill 1 learned adds a magic hit equal to a percentage of the
            // target's maxArmor: 20 percent of 50 armor gives 10.
            if (id == 4)
            {
                if (myOwnSkill[1].level > -1)
                {
                    float dame = target.maxArmor * ((MagicBonusDamageSkill)myOwnSkill[1].skill).armorPercent[myOwnSkill[1].level] / 100f;
                    target.EventGetAttacked(dame, DAMAGE_TYPE.MAGIC, ATTACK_TYPE.MELEE, this, target);
                }
            }
        }

        /// <summary>
        /// Left empty; Update already checks isStun before moving or attacking.
        /// </summary>
        public override void OnStunned ()
        {
        }

        public override void OnStunExpired ()
        {
        }

        public void PlayAttackSound ()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySound (AttackSound.GetClip(-1));
        }

        public void PlayAppearSound ()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySound (AppearSound.GetClip(-1));
        }

        public void PlayDeadSound ()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySound (DeadSound.GetClip(-1));
        }
    }
}
