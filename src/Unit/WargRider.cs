/*
 * Warg rider that throws axes from firePoint. When killed, it drops an orc in its place, and the
 * orc carries on along the same path.
 */
using UnityEngine;
using DG.Tweening;
using Bullet;

namespace Unit{
	public class WargRider : BaseRangedEnemy{
		[SerializeField]
		FlyingAxe myAxe;

		[SerializeField]
		EnemyOrc myOrc;

		public override void Awake()
		{
			base.Awake();
            OnGetKilled += WargRider_OnGetKilled;
        }

        void WargRider_OnGetKilled(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target = null)
        {
            EnemyOrc enemyOrc = (EnemyOrc)EnemySpawner.Instance.GetEnemy(myOrc.id);
			// Init resets the orc to the path start, so the position and waypoint indices are
			// overwritten with the rider's own before the orc is announced.
			enemyOrc.Init(path);
			enemyOrc.myTransform.position = myTransform.position;
			enemyOrc.currentPoint = currentPoint;
			enemyOrc.nextPoint = nextPoint;
			enemyOrc.direction = path.points[nextPoint] - enemyOrc.myTransform.position;
			EventManager.OnNewEnemySpawned(enemyOrc);
        }

        public override void AttackRange()
		{
			FlyingAxe bullet = (FlyingAxe)BulletSpawner.Instance.GetBullet(myAxe.id);
			bullet.myTransform.position = firePoint.position;
			bullet.Init(Random.Range((float)minRangedDamage, (float)maxRangedDamage + 1), 0.3f, this, tempRangeTarget);
		}
	}
}
