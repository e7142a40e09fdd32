/*
 * Expanding frost blast. Init stores the damage and freeze time, sets the radius and grows the
 * object from zero to full scale over 0.5 seconds with DOTween. It returns to the pool as the
 * growth ends.
 */
using UnityEngine;
using Unit;
using DG.Tweening;

namespace Bullet
{
    public class IceAge : BaseBullet
    {
        public CircleCollider2D myCollider;
        private float timeFreeze;

        public void Init(float damage, float timeFreeze, float radius)
        {
            this.damage = damage;
            this.timeFreeze = timeFreeze;
            myCollider.radius = radius;
            transform.localScale = Vector3.zero;
            transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
            Invoke("PushBullet", 0.5f);
        }

        private void PushBullet()
        {
            BulletSpawner.Instance.PushBullet(this);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit bu = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            // Towers are frozen but take no damage.
            if (!(bu is BaseTower))
            {
                bu.EventGetAttacked(damage, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.RANGED, shooter, bu);
            }

            // A unit killed by this hit gets no freeze.
            if (!bu.isDead)
            {
                FrozenEffect fe = EffectSpawner.Instance.GetEffect(4) as FrozenEffect;
                fe.target = bu;
                fe.liveTime = timeFreeze;
                fe.Init();
            }
        }
    }
}
