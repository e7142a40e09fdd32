/*
 * Homing magic bolt. Each Update steers toward the target's current effect point at speed units
 * per second. When the remaining distance fits in one frame's step, it deals magic damage through
 * the caster, spawns the hit effect and returns to the pool. If the target is missing, it goes
 * back without dealing damage.
 */
using UnityEngine;
using Unit;

namespace Bullet
{
    public class MagicBall : BaseBullet
    {
        public float speed;
        public BaseEffect myEffect;
        /// <summary>
        /// Blocks a second hit in the same life; Init clears it for reuse.
        /// </summary>
        private bool isCollide;

        public void Init(float damage, BaseUnit caster, BaseUnit target)
        {
            this.damage = damage;
            this.shooter = caster;
            this.target = target;
            isCollide = false;

            if(target == null)
            {
                BulletSpawner.Instance.PushBullet(this);
            }
        }

        private void Update()
        {
            if (target)
            {
                if (!isCollide)
                {
                    Vector3 diff = target.myTransform.position + target.effectPoint - myTransform.position;
                    // With speed 8 and a 0.02 s frame the step is 0.16, so the hit lands once the
                    // ball is within 0.16 units.
                    if (diff.magnitude > speed * Time.deltaTime)
                    {
                        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                        myTransform.rotation = Quaternion.Euler(0, 0, angle);
                        myTransform.position += diff.normalized * speed * Time.deltaTime;
                    }
                    else
                    {
                        isCollide = true;
                        shooter.EventAttack(damage, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.RANGED, shooter, target);
                        BaseEffect be = EffectSpawner.Instance.GetEffect(myEffect.id);
                        be.myTransform.position = target.myTransform.position + target.effectPoint;
                        be.Init();
                        BulletSpawner.Instance.PushBullet(this);
                    }
                }
            }
            else
            {
                BulletSpawner.Instance.PushBullet(this);
            }
        }
    }
}
