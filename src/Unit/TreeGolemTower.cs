/*
 * Runs a golem tower that grows tree minions (skill 0) and throws poison rocks (skill 1). Minions
 * are pooled in activeMinion and inactiveMinion, capped by maxMinion. They follow rallyPoint,
 * which starts at the tower point's default position and changes on a successful rally. Update
 * throws a seed whenever skill 0 can fire and the tower is neither silenced nor stunned, then runs
 * the normal aimed attack. Attack swaps the plain rock for a poison rock whenever skill 1 is
 * ready, and both skill cooldowns run as coroutines that toggle isReady.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

namespace Unit
{
    public class TreeGolemTower : GolemTower, HasUnitTower
    {
        public Vector3 rallyPoint;
        public TreeMinion myMinion;
        /// <summary>
        /// Holds the minions in play. OnInactive moves them all to inactiveMinion, which ThrowSeed
        /// reuses before instantiating.
        /// </summary>
        public List<TreeMinion> activeMinion = new List<TreeMinion>();
        public List<TreeMinion> inactiveMinion = new List<TreeMinion>();
        public int maxMinion;

        #region Member
        [SerializeField]
        AudioClip[] throwSeedSound;
        #endregion

        public Bullet.PoisonRockThrow poisonBomb;

        #region Event
        public void HandleOnRallyDone(Vector3 point, bool isSuccess)
        {
            if (isSuccess)
            {
                rallyPoint = point;
                // z is set to one tenth of y, so y 2.5 gives z 0.25.
                rallyPoint.z = rallyPoint.y / 10;
                for (int i = 0; i < activeMinion.Count; i++)
                {
                    activeMinion[i].SetNewRallyPoint(rallyPoint);
                }
            }
        }

        public void HandleOnRallyCancel()
        {
            // Unsubscribes both rally handlers together, so later rally results no longer move
            // this tower's minions.
            EventManager.RallyDone -= HandleOnRallyDone;
            EventManager.UIStateChanged -= HandleOnRallyCancel;
        }

        
        #endregion
        #region Override Method
        public override void InitTower(TowerPointController point)
        {
            base.InitTower(point);
            rallyPoint = point.defaultPos;
            rallyPoint.z = rallyPoint.y / 10; 
            
            for (int i = 0; i < mySkills.Count; i++)
            {
                // Skills start unlearned but ready, so the first cast can follow right after the
                // first upgrade.
                mySkills[i].level = -1;
                mySkills[i].isReady = true;
            }
            
        }

        public bool CheckSkillCondition(int id)
        {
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
                    // Seeds stop at the cap; with maxMinion 3 and three active minions the skill
                    // is not cast.
                    if (activeMinion.Count >= maxMinion)
                    {
                        return false;
                    }
                    break;
                case 1:
                    break;
            }
            return true;
        }

        protected void Update()
        {
            // This check runs outside the attack state. StartThrowSeed clears readyToAttack, so
            // the normal attack below is skipped that frame.
            if (!isSilent && !isStun && CheckSkillCondition(0))
            {
                StartThrowSeed();
            }
            if (AIState == AI_STATE.ATTACK && canAttack && !isStun &&
                readyToAttack && target != null)
            {
                SoundManager.Instance.PlayGolemCast();
                readyToAttack = false;
                tempTarget = target;
                BaseEnemy b = (BaseEnemy)tempTarget;
                var futurePos = b.GetFuturePosition(0.8f);
                var dy = (Vector2)futurePos - (Vector2)myTransform.position;
                float angle = Mathf.Atan2(dy.y, dy.x) * Mathf.Rad2Deg;
                myAnim.SetFloat(Animator.StringToHash("angle"), angle);
                myAnim.SetTrigger(Animator.StringToHash("attack"));

                Invoke("ReadyToAttack", attackSpeed);
            }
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

        public override void OnInactive()
        {
            for (int i = 0; i < activeMinion.Count; i++)
            {
                inactiveMinion.Add(activeMinion[i]);
                activeMinion[i].gameObject.SetActive(false);
            }
            // Cleared only after the loop, because the loop reads activeMinion by index.
            activeMinion.Clear();
            base.OnInactive();
        }

        public override void Attack()
        {
            if (tempTarget)
            {
                // Float Random.Range includes both ends, so the +1 lets damage reach one above the
                // maximum.
                float damage = Random.Range(minRangedDamage, maxRangedDamage + 1);
                if (damage < 0f) damage = 0;

                // A learned, ready poison skill replaces the plain rock and starts its cooldown;
                // otherwise the ordinary rock is thrown with the same damage.
                if (this.CheckSkillCondition(1))
                {
                    Bullet.PoisonRockThrow pr = (Bullet.PoisonRockThrow)BulletSpawner.Instance.GetBullet(poisonBomb.id);
                    
                    var skill = (Skill.PoisonRockSkill)mySkills[1].skill;

                    pr.poisonTime = skill.poisonTime[mySkills[1].level];
                    pr.poisonDamage = skill.damage[mySkills[1].level];

                    pr.myTransform.position = firePoint.position;
                    pr.Init(damage, explodeRange, 0.8f, this, tempTarget);
                    Timing.RunCoroutine(StartCooldown(mySkills[1]), Segment.Update);
                }
                else
                {
                    Bullet.RockThrow r = (Bullet.RockThrow)BulletSpawner.Instance.GetBullet(myRock.id);
                    r.myTransform.position = firePoint.position;
                    r.Init(damage, explodeRange, 0.8f, this, tempTarget);
                }
            }
        }
        #endregion

        #region Function
        void StartThrowSeed()
        {
            readyToAttack = false;
            CancelInvoke("ReadyToAttack");

            myAnim.SetTrigger(Animator.StringToHash(mySkills[0].skill.trigger));
            mySkills[0].isReady = false;

            Timing.RunCoroutine(StartCooldown(mySkills[0]), Segment.Update);
        }

        void ThrowSeed()
        {
            SoundManager.Instance.PlaySoundFX(throwSeedSound[UnityEngine.Random.Range(0, throwSeedSound.Length)]);
            TreeMinion newMinion = null;
            if (inactiveMinion.Count > 0)
            {
                // Reuses the last pooled minion first; a new copy of the prefab is made only when
                // the pool is empty.
                newMinion = inactiveMinion[inactiveMinion.Count - 1];
                inactiveMinion.RemoveAt(inactiveMinion.Count - 1);
                newMinion.gameObject.SetActive(true);
            }
            else
            {
                newMinion = Instantiate(myMinion);
            }
            activeMinion.Add(newMinion);
            newMinion.myTransform.position = firePoint.position;
            newMinion.myMother = this;
            // Each minion gets a random offset of up to 0.2 in x and y, with z set from y as for
            // the rally point.
            var newRally = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), 0);
            newRally.z = newRally.y / 10;
            newMinion.Init(0.6f, newRally);
        }

        IEnumerator<float> StartCooldown(Skill.Skills s)
        {
            s.isReady = false;
            // The wait uses the cooldown of the level current when the coroutine starts.
            yield return Timing.WaitForSeconds(s.skill.cooldown[s.level]);
            s.isReady = true;
        }

        #endregion

        
    }
}
