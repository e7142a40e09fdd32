/*
 * Mage enemy whose AttackRange spawns a magic ball at a fire offset, switching to the positive x
 * offset when flipped, aimed at tempRangeTarget. Damage is rolled the same way as for the bow.
 */
using UnityEngine;
using DG.Tweening;
using Bullet;


namespace Unit
{
	public class EnemyMage : BaseRangedEnemy
	{
		public MagicBall myMagic;

		public override void AttackRange()
		{
			if (tempRangeTarget)
			{
				//set fire point
				Vector3 firePos = new Vector3(-0.126f, 0.362f, 0);
				if (myRenderer.flipX)
				{
					firePos.x = 0.126f;
				}

				MagicBall bullet = (MagicBall)BulletSpawner.Instance.GetBullet(myMagic.id);
				bullet.myTransform.position = myTransform.position + firePos;
				float damage = Random.Range((float)minRangedDamage, (float)maxRangedDamage + 1);
				bullet.Init(damage, this, tempRangeTarget);
			}
		}
	}
}
