/*
 * Bow enemy whose AttackRange spawns an arrow from the bullet spawner at a fire offset, mirrored
 * when the sprite is flipped, aimed at tempRangeTarget.
 */
using UnityEngine;
using DG.Tweening;
using Bullet;

namespace Unit
{
	public class EnemyBow : BaseRangedEnemy
	{
		BaseUnit targetRow;

		public BaseBullet myArrow;

		public override void AttackRange()
		{
			//set fire point
			if (tempRangeTarget)
			{
				targetRow = tempRangeTarget;

				// Float Random.Range includes both ends, so min 10 and max 15 give 10 to 16; a
				// negative roll is clamped to 0 below.
				float damage = Random.Range((float)minRangedDamage, (float)maxRangedDamage + 1);
				Arrow bullet = (Arrow)BulletSpawner.Instance.GetBullet(myArrow.id);

				Vector3 firePos = new Vector3(-0.183f, 0.29f, 0);
				if(myRenderer.flipX){
					firePos.x *= -1;
				}

				bullet.myTransform.position = firePos + myTransform.position;
				bullet.Init(damage < 0 ? 0 : damage, 0.4f, this, targetRow);
			}

		}

	}
}
