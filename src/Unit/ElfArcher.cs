/*
 * Shoots arrows at enemies reported by a range detector. OnDetectEnemyInRange and
 * OnEnemyGetOutRange keep enemyInSight and target current. Update starts an attack animation
 * whenever a target exists and the attackSpeed cooldown has passed. Attack then fires an arrow at
 * tempTarget, the target copied when that attack began.
 */
using UnityEngine;
using Bullet;

namespace Unit
{
    public class ElfArcher : BaseUnit, HasRangeUnit
    {
        public Arrow myArrow;
        public Transform firePoint;
        BaseUnit tempTarget;

        bool readyToAttack=true;

        public override void Attack()
        {
            // The + 1 lets the top damage value be rolled when the damage fields are whole
            // numbers, since integer Random.Range excludes its maximum.
            float dmg = UnityEngine.Random.Range(minRangedDamage, maxRangedDamage + 1);
            if (dmg < 0)
            {
                dmg = 0;
            }

            Arrow arrow = (Arrow)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet(myArrow.id);
            arrow.myTransform.position = firePoint.position;
            arrow.Init(dmg, 0.3f, this, tempTarget);
        }

        public void OnDetectEnemyInRange(BaseUnit enemy)
        {
            enemyInSight.Add(enemy);
            if (!target)
            {
                target = enemy;
            }
        }

        public void OnEnemyGetOutRange(BaseUnit enemy)
        {
            enemyInSight.Remove(enemy);
            if (enemy.GetInstanceID() == target.GetInstanceID())
            {
                // Falls back to the oldest enemy still in range, or null if none remain.
                target = FindTarget();
            }
        }

        protected BaseUnit FindTarget()
        {
            if (enemyInSight.Count == 0)
            {
                return null;
            }
            else
            {
                return enemyInSight[0];
            }
        }

        protected void ReadyToAttack()
        {
            readyToAttack = true;
        }

        void Update()
        {
            if (target && readyToAttack)
            {
                readyToAttack = false;
                Invoke("ReadyToAttack", attackSpeed);
                tempTarget = target;
                // The down flag picks the aiming pose: true when the target is level with or below
                // the archer.
                if (target.myTransform.position.y > myTransform.position.y)
                {
                    myAnim.SetBool(Animator.StringToHash("down"), false);
                }
                else
                {
                    myAnim.SetBool(Animator.StringToHash("down"), true);
                }
                myAnim.SetTrigger(ConstantAnim.ATTACK);
            }
        }
    }
}
