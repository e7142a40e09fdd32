/*
 * Spawns a short-lived area that buffs units in its circle. Init sets the radius and buff values
 * and schedules the return to BulletSpawner's pool 0.5 seconds later. Each trigger entry places a
 * pooled BerserkEffect on that unit and passes it the stored values.
 */
using UnityEngine;
using Unit;

namespace Bullet
{
    public class BuffDamage : BaseBullet
    {
        public CircleCollider2D myCollider;
        private float damagePercent;
        private float speedPercent;
        private float buffTime;

        public void Init(float radius, float damagePercent, float speedPercent, float time)
        {
            myCollider.radius = radius;
            this.damagePercent = damagePercent;
            this.speedPercent = speedPercent;
            this.buffTime = time;
            // Units are buffed only by trigger entries inside this 0.5 second window.
            Invoke("PushBullet", 0.5f);
        }

        private void PushBullet()
        {
            BulletSpawner.Instance.PushBullet(this);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit bu = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            BerserkEffect be = EffectSpawner.Instance.GetEffect(26) as BerserkEffect;
            be.myTransform.position = bu.myTransform.position;
            be.Init(bu, damagePercent, speedPercent, 0f, buffTime);
        }
    }
}
