/*
 * Boss orc enemy that walks its path and fights from an attack state once a skill is ready. In the
 * move state, Update moves it point to point while the animator is in a move-tagged state. In the
 * attack state it picks, in order, a ready skill, a melee swing at a challenging target, or a
 * ranged magic shot, and each choice is followed by an attackSpeed cooldown through ReadyToAttack.
 * The melee swing hits every unit in the rangeAttack circle, which Update enables when the swing
 * starts and Attack disables. The health bar is shown with a number from spawn.
 */
using UnityEngine;
using UnityEngine.UI;
using Unit;
using Map;
using Bullet;

namespace Unit
{
    public class BossOrc : BaseRangedEnemy
    {
        public MagicBossOrc myMagic;

        private BaseUnit targetBow;

        public RangeUnit rangeAttack;

        public BaseEffect efAttack;

        public BaseEffect efAttackRange;

        public Text hpText;

        #region override

        public override void Init(WayPoint p)
        {
            base.Init(p);
            healthBarBg.SetActive(true);
            ShowHealthBar();
        }

        #region Update method

        private void Update()
        {
            if (AIState == AI_STATE.MOVE)
            {
                if (!isStun)
                {
                    // Snaps to the point when it is closer than one frame's movement, so a step
                    // never overshoots. The last point calls OnGetLastPoint and any other point
                    // calls OnStepComplete.
                    if (Vector3.Distance(myTransform.position, path.points[nextPoint]) < Time.deltaTime * moveSpeed)
                    {
                        myTransform.position = path.points[nextPoint];

                        if (nextPoint == path.points.Count - 1)
                        {
                            OnGetLastPoint();
                        }
                        else
                        {
                            OnStepComplete();
                        }
                    }
                    else
                    {
                        var skill = GetSkillActiveReady();

                        // A ready skill stops walking and switches to the attack state, where the
                        // skill is cast.
                        if (skill)
                        {
                            myAnim.ResetTrigger(ConstantAnim.MOVE);
                            AIState = AI_STATE.ATTACK;
                            canAttack = true;
                        }

                        // Moves only while the animator is in a move-tagged state; otherwise it
                        // refreshes the cached state info so that movement resumes once the
                        // animator is back in that state.
                        if (infoAnim.tagHash.Equals(ConstantAnim.MOVE_TAG_HASH))
                        {
                            myTransform.position = Vector3.MoveTowards(myTransform.position, path.points[nextPoint], Time.deltaTime * moveSpeed);

                        }
                        else
                        {
                            infoAnim = myAnim.GetCurrentAnimatorStateInfo(0);
                        }

                    }
                }
            }
            else if (AIState == AI_STATE.ATTACK)
            {
                // isAnim is cleared by the skills' ready methods, and readyToAttack returns
                // through ReadyToAttack after attackSpeed seconds.
                if (canAttack && !isStun && !isAnim && readyToAttack)
                {
                    var skill = GetSkillActiveReady();
                    // Silence blocks skills but not normal attacks.
                    if (skill && !isSilent)
                    {
                        skill.PlaySkill();
                        readyToAttack = false;
                        Invoke("ReadyToAttack", attackSpeed);
                    }
                    else
                    {
                        if (isChallenged)
                        {
                            if (target)
                            {
                                UpdateDirection();

                                myAnim.SetTrigger(Animator.StringToHash("attack"));
                                // The circle collects units only during the swing; Attack turns it
                                // off after hitting them.
                                rangeAttack.myCircle.enabled = true;

                                readyToAttack = false;
                                Invoke("ReadyToAttack", attackSpeed);
                            }
                            else
                            {
                                OnCancelCombat();
                            }
                        }
                        else
                        {
                            // The range target is saved in tempRangeTarget when the attack is
                            // triggered, so AttackRange fires at the unit chosen here.
                            tempRangeTarget = rangeTarget;
                            if (tempRangeTarget)
                            {
                                UpdateDirectionRange();

                                myAnim.SetTrigger(Animator.StringToHash("attack_range"));
                                PlayAttackRangeSound();

                                readyToAttack = false;
                                Invoke("ReadyToAttack", attackSpeed);

                            }
                            else
                            {
                                OnCancelCombat();
                            }

                        }
                    }
                }
            }
        }

        #endregion

        private void ShowEffectAttackRange()
        {
            BaseEffect tmp = EffectSpawner.Instance.GetEffect(efAttackRange.id);
            Vector3 temp = myTransform.position + firePoint.localPosition;
            temp.x += direction.x > 0 ? 0.453f : -0.453f;
            tmp.myTransform.position = temp;
            tmp.Init();
        }

        public override void AttackRange()
        {
            base.AttackRange();

            if (tempRangeTarget)
            {
                targetBow = tempRangeTarget;
                MagicBossOrc tmpMagic = (MagicBossOrc)BulletSpawner.Instance.GetBullet(myMagic.id);
                // Same float roll as the melee attack, from minRangedDamage to maxRangedDamage +
                // 1.
                float dmg = Random.Range(minRangedDamage, maxRangedDamage + 1);

                Vector3 tempPoint = firePoint.localPosition;
                tempPoint.x += direction.x > 0 ? 0.5f : -0.5f;
                tmpMagic.myTransform.position = tempPoint + this.myTransform.position;
                tmpMagic.Init(dmg, this, targetBow);
            }
        }

        public override void Attack()
        {
            // One roll is shared by every unit in the circle, and each EventAttack then rolls its
            // own crit.
            float dmg = Random.Range(minDamage, maxDamage + 1);
            foreach (var unit in rangeAttack.list)
            {
                if (dmg < 0f)
                {
                    dmg = 0;
                }
                EventAttack(dmg, DAMAGE_TYPE.PHYSIC, ATTACK_TYPE.MELEE, this, unit);
            }

            rangeAttack.myCircle.enabled = false;
            BaseEffect ef = EffectSpawner.Instance.GetEffect(efAttack.id);
            Vector3 p = myTransform.position;
            if (direction.x > 0f)
            {
                p.x += 0.5f;
            }
            else
            {
                p.x -= 0.5f;
            }
            ef.myTransform.position = p;
            ef.Init();
        }

        public override void ShowHealthBar()
        {
            // Exactly 0 health hides the bar. Otherwise the text is truncated: 149.7 of 600 shows
            // 149 and fills to about 0.25.
            if (health == 0f)
            {
                healthBarBg.SetActive(false);
            }
            else
            {
                hpText.text = ((int)health).ToString();
                healthBar.fillAmount = health / maxHealth;
            }
        }

        #endregion
    }
}
