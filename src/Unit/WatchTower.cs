/*
 * Runs a simple arrow tower that fires at the earliest-added enemy in its sight list whenever it
 * is ready. Range callbacks add and remove enemies and keep target set. Update picks the left or
 * right fire point from the target's position 0.2 seconds ahead, shoots, and re-arms after
 * attackSpeed seconds. Selecting the tower shows its range sprite until the next deselect event.
 */
using DG.Tweening;
using UnityEngine;

namespace Unit
{
    public class WatchTower : BaseTower, HasRangeUnit
    {
        #region Member 
        public Bullet.Arrow myArrow;
        public Transform[] firePoint;

        public SpriteRenderer myRange;

        int dir;
        bool readyToAttack = true;
        #endregion

        #region Event
        public void OnDetectEnemyInRange(BaseUnit enemy)
        {
            enemyInSight.Add(enemy);

            // An existing target is kept; a newly seen enemy becomes the target only when there is
            // none.
            if (!target)
            {
                target = enemy;
            }
        }

        public void OnEnemyGetOutRange(BaseUnit enemy)
        {
            enemyInSight.Remove(enemy);
            // Compares game object instance IDs. When the target leaves, the earliest remaining
            // enemy in the list takes over, or null if the list is empty.
            if (enemy.gameObject.GetInstanceID() == target.gameObject.GetInstanceID())
            {
                target = null;

                target = FindTarget();
            }
        }
        #endregion

        #region Override Method
        protected BaseUnit FindTarget()
        {
            if (enemyInSight.Count == 0)
            {
                return null;
            }

            return enemyInSight[0];
        }

        protected void Update()
        {
            if (canAttack && readyToAttack &&
                target != null)
            {
                SoundManager.Instance.PlayArcherCast();
                readyToAttack = false;
                var t = (BaseEnemy)target;
                if (t.GetFuturePosition(0.2f).x >= myTransform.position.x)
                {
                    // dir indexes firePoint: 1 when the enemy will be level with or right of the
                    // tower, 0 when left, so two fire points are needed.
                    dir = 1;
                }
                else
                {
                    dir = 0;
                }
                Attack();

                Invoke("ReadyToAttack", attackSpeed);
            }
        }

        protected void ReadyToAttack()
        {
            readyToAttack = true;
        }

        public override void Attack()
        {
            if (target != null)
            {
                float damage = Random.Range(minRangedDamage, maxRangedDamage + 1);
                if (damage < 0f) damage = 0;

                Bullet.Arrow b = (Bullet.Arrow)BulletSpawner.Instance.GetBullet(myArrow.id);
                b.myTransform.position = firePoint[dir].position;
                b.Init(damage, 0.2f, this, target);
            }
        }

        public override void SelectUnit()
        {
            EventManager.OnSelectUnit(this);
            myRange.enabled = true;
            // The deselect handler removes itself, so each selection hides the range once.
            EventManager.DeselectUnit += EventManager_DeselectUnit;
        }

        private void EventManager_DeselectUnit(BaseUnit unit)
        {
            EventManager.DeselectUnit -= EventManager_DeselectUnit;
            myRange.enabled = false;
        }
        #endregion

        #region Function
        #endregion
    }
}
