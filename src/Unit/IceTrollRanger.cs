/*
 * Ranged troll that throws snowballs which may freeze. Init reads the freeze chance and time from
 * the first skill's data and marks every skill not ready, so Update does not pick them until
 * something sets them ready again.
 */
using UnityEngine;
using Bullet;
using Map;
using Skill;

namespace Unit
{
	public class IceTrollRanger : BaseRangedEnemy
	{
		public float freezeChance;
		public float freezeTime;

		public override void Init(WayPoint wp)
		{
			base.Init(wp);
			if (skills.Count > 0)
			{
				SkillData skill = skills[0].GetData();
				if (skill != null)
				{
					freezeChance = skill.ratio;
					freezeTime = skill.time;
				}
				foreach (BaseSkillEnemy sk in skills)
				{
					sk.isReady = false;
				}
			}
		}

		public override void AttackRange()
		{
			//set fire point
			if (!myRenderer.flipX)
			{
				firePoint.localPosition = new Vector3(-0.329f, 0.566f, 0);
			}
			else
			{
				firePoint.localPosition = new Vector3(0.329f, 0.566f, 0);
			}

			SnowBall ball = (SnowBall)BulletSpawner.Instance.GetBullet(29);
			ball.myTransform.position = firePoint.position;
			// A roll of 0 to 99 below freezeChance makes a freezing ball, so a freezeChance of 25
			// freezes on 25 rolls in 100.
			int rdChance = Random.Range(0, 100);
			bool type = rdChance < freezeChance;
			ball.Init(Random.Range((float)minRangedDamage, (float)maxRangedDamage), type, freezeTime, 0.3f, this, tempRangeTarget);
		}
	}
}
