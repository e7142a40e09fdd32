/*
 * Drives a golem tower with two skills: index 0 is a passive slow that rides on normal hits, and
 * index 1 is a ground slam on cooldown. Each frame in the attack state, Update starts the slam
 * when it is learned and ready. Otherwise it triggers a normal attack animation aimed at the
 * target's predicted position. Attack spawns a rock spike beside the target, and GroundSlam spawns
 * a shock wave at the fire point. The isNormalAttack flag, set by Attack and cleared by StartSlam,
 * tells HandleOnDealDamage whether to add a slow or a weaken effect.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using DG.Tweening;

namespace Unit
{
    public class MagneticGolemTower : GolemTower
    {
        public Bullet.RockSpike mySpike;
        public SlowEffect mySlowEffect;
        public BaseEffect myBigHand;
        public Bullet.ShockWave myShockWave;
        public WeakenEffect myWeakenEffect;

        #region Member
        /// <summary>
        /// True after a spike attack and false once a slam starts; it selects which on-hit effect
        /// HandleOnDealDamage applies.
        /// </summary>
        bool isNormalAttack;

        [SerializeField]
        AudioClip slamSound;

        [SerializeField]
        AudioClip[] attackSound;
        #endregion

        #region Override method
        public override void InitTower(TowerPointController point)
        {
            base.InitTower(point);

            for (int i = 0; i < mySkills.Count; i++)
            {
                // Level -1 means not learned. CheckSkillCondition and HandleOnDealDamage ignore
                // the skill until OnUpgradeSkill raises it to 0, the first index into the
                // per-level arrays.
                mySkills[i].level = -1;

            }
        }

        protected void Update()
        {
            if (AIState == AI_STATE.ATTACK && canAttack && !isStun)
            {
                // The slam takes priority and returns, so no normal attack is queued in the same
                // frame.
                if (this.CheckSkillCondition(1))
                {
                    StartSlam();
                    return;
                }

                if (readyToAttack &&
                    target != null)
                {
                    readyToAttack = false;
                    tempTarget = target;
                    var t = (BaseEnemy)target;
                    // Aims at where the enemy will be in 0.8 seconds; an offset of (1, 1) gives an
                    // angle of 45 degrees for the animator.
                    var futurePos = t.GetFuturePosition(0.8f);
                    var dy = (Vector2)futurePos - (Vector2)myTransform.position;
                    float angle = Mathf.Atan2(dy.y, dy.x) * Mathf.Rad2Deg;
                    myAnim.SetFloat(Animator.StringToHash("angle"), angle);
                    myAnim.SetTrigger(Animator.StringToHash("attack"));
                    Invoke("ReadyToAttack", attackSpeed);
                }
            }
        }

        protected void StartSlam()
        {
            readyToAttack = false;
            isNormalAttack = false;
            // Cancels the pending re-arm so the earlier timer does not re-enable the normal attack
            // while the slam plays.
            CancelInvoke("ReadyToAttack");

            myAnim.SetTrigger(Animator.StringToHash(mySkills[1].skill.trigger));
            mySkills[1].isReady = false;

            Timing.RunCoroutine(StartCooldown(mySkills[1]), Segment.Update);
        }

        protected void GroundSlam()
        {
            SoundManager.Instance.PlaySoundFX(slamSound);

            var damage = ((Skill.GroundSmashSkill)mySkills[1].skill).damage[mySkills[1].level];

            Bullet.ShockWave sw = (Bullet.ShockWave)BulletSpawner.Instance.GetBullet(myShockWave.id);
            sw.myTransform.position = firePoint.position;
            sw.Init(damage, this);
            // Stops running tweens on the main camera before shaking so shakes do not stack.
            Camera.main.DOKill();
            CameraController.Instance.Shake(0.3f, new Vector3(0, 0.4f, 0), 10, 0, Ease.InElastic);
        }

        protected void LeaveHand()
        {
            BaseEffect myBigHand = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(this.myBigHand.id);
            myBigHand.myTransform.position = firePoint.position;
            myBigHand.Init();
        }

        public override void Attack()
        {
            isNormalAttack = true;
            if (tempTarget)
            {
                SoundManager.Instance.PlaySoundFX(attackSound[Random.Range(0, attackSound.Length)]);
                var t = (BaseEnemy)tempTarget;
                // Random.Range with floats includes both ends, so min 10 and max 20 yield 10 to
                // 21.
                float damage = Random.Range(minRangedDamage, maxRangedDamage + 1);
                if (damage < 0f) damage = 0;

                Bullet.RockSpike rs = (Bullet.RockSpike)BulletSpawner.Instance.GetBullet(mySpike.id);

                var adjustPos = new Vector3();
                // The spike is placed 0.48 units to the side of the enemy's travel direction,
                // rotated -90 degrees on the left lane and +90 on the right; any other lane gets
                // no offset.
                if (t.path.myLane == Map.WayPoint.LANE.LEFT)
                {
                    adjustPos = (Quaternion.Euler(0, 0, -90) * t.direction).normalized * 0.48f;
                }
                else if (t.path.myLane == Map.WayPoint.LANE.RIGHT)
                {
                    adjustPos = (Quaternion.Euler(0, 0, 90) * t.direction).normalized * 0.48f;
                }
                // z is set to one tenth of y, the same depth rule used for golem rally points.
                adjustPos.z = adjustPos.y / 10;

                rs.myTransform.position = t.myTransform.position + (Vector3)adjustPos;
                rs.Init(damage, this, tempTarget);

            }
        }

        protected override void HandleOnDealDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            base.HandleOnDealDamage(damage, damageType, attackType, attacker, target);

            // Effects are added only to targets still alive after the base damage handling, and
            // only when the matching skill is learned.
            if (!target.isDead)
            {
                if (isNormalAttack)
                {
                    if (mySkills[0].level >= 0)
                    {
                        var skill = (Skill.SlowPassiveSkill)mySkills[0].skill;
                        SlowEffect slowEffect = (SlowEffect)SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(this.mySlowEffect.id);
                        slowEffect.target = target;
                        slowEffect.liveTime = skill.slowTime[mySkills[0].level];
                        slowEffect.ratio = skill.slowAmount[mySkills[0].level];
                        slowEffect.Init();
                    }
                }
                else
                {
                    if (mySkills[1].level >= 0)
                    {
                        var skill = (Skill.GroundSmashSkill)mySkills[1].skill;
                        WeakenEffect myWeakenEffect = (WeakenEffect)SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(this.myWeakenEffect.id);
                        myWeakenEffect.Init(target, skill.weakenAmount[mySkills[1].level], skill.weakenTime[mySkills[1].level]);
                    }
                }
            }
        }
        #endregion

        #region Function
        public bool CheckSkillCondition(int id)
        {
            // Passive, unlearned or cooling-down skills are never castable; neither skill index
            // adds any further condition.
            if (mySkills[id].skill.myType == mySkills[id].skill.TYPE_PASSIVE)
            {
                return false;
            }
            if (mySkills[id].level < 0)
            {
                return false;
            }
            if (!mySkills[id].isReady)
            {
                return false;
            }
            switch (id)
            {
                case 0:
                    break;
                case 1:
                    break;
            }
            return true;
        }

        public override void OnUpgradeSkill(int id)
        {
            switch (id)
            {
                case 0:
                    mySkills[0].level++;
                    break;
                case 1:
                    mySkills[1].level++;
                    break;
            }
        }

        /// <summary>
        /// Waits out the cooldown of the level current when the coroutine starts, then re-enables
        /// the skill.
        /// </summary>
        IEnumerator<float> StartCooldown(Skill.Skills s)
        {
            s.isReady = false;
            yield return Timing.WaitForSeconds(s.skill.cooldown[s.level]);
            s.isReady = true;
        }

        #endregion
    }
}
