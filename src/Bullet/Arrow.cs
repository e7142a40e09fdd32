using UnityEngine;
using Unit;

namespace Bullet
{
    /// <summary>
    /// Ballistic arrow that hits only its own target's body; if it misses, it sticks in the ground
    /// for a second. Subclasses change the hit by declaring their own OnTriggerEnter2D.
    /// </summary>
    public class Arrow : BaseBullet
    {
        /// <summary>
        /// When impactEffect shows: on a hit, where a miss lands, or both.
        /// </summary>
        public enum EFFECT_TYPE
        {
            ON_IMPACT,
            ON_MISS,
            BOTH,
        }

        public Rigidbody2D myRigidbody;
        public BaseEffect impactEffect;
        public EFFECT_TYPE myEffectType;
        private bool flying;

        public void Init(float damage, float timeFly, BaseUnit shooter, BaseUnit target)
        {
            this.damage = damage;
            this.shooter = shooter;
            this.target = target;
            gameObject.layer = ConstantLayer.nothing;
            myRigidbody.simulated = true;
            myRigidbody.velocity = Vector2.zero;
            flying = true;
            Vector3 des;
            if (target is BaseEnemy)
            {
                des = (target as BaseEnemy).GetFuturePosition(timeFly) + target.effectPoint;
            }
            else
            {
                des = target.myTransform.position + target.effectPoint;
            }
            OnMove(myTransform.position, des, timeFly);
            // Collisions open halfway through the flight so the arrow cannot meet a body near the
            // shooter.
            Invoke("AllowCollide", timeFly / 2f);
            Invoke("StopMotion", timeFly);
        }

        protected void AllowCollide()
        {
            gameObject.layer = target is BaseEnemy ? ConstantLayer.enemy_body_only : ConstantLayer.ally_body_only;
        }

        /// <summary>
        /// The flight ended without a hit: the arrow lies where it came down.
        /// </summary>
        protected void StopMotion()
        {
            Vector3 p = myTransform.position;
            p.z = p.y / 10f;
            myTransform.position = p;
            gameObject.layer = ConstantLayer.nothing;
            myRigidbody.simulated = false;
            flying = false;
            if (impactEffect && (myEffectType == EFFECT_TYPE.ON_MISS || myEffectType == EFFECT_TYPE.BOTH))
            {
                BaseEffect be = EffectSpawner.Instance.GetEffect(impactEffect.id);
                be.myTransform.position = myTransform.position;
                be.Init();
            }
            Invoke("PushBullet", 1f);
        }

        protected void PushBullet()
        {
            BulletSpawner.Instance.PushBullet(this);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            UnitBody ub = other.GetComponent(typeof(UnitBody)) as UnitBody;
            if (ub.myUnit.GetInstanceID() == target.GetInstanceID() && !target.isDead)
            {
                shooter.EventAttack(damage, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.RANGED, shooter, target);
                if (impactEffect && (myEffectType == EFFECT_TYPE.ON_IMPACT || myEffectType == EFFECT_TYPE.BOTH))
                {
                    BaseEffect be = EffectSpawner.Instance.GetEffect(impactEffect.id);
                    be.myTransform.position = target.myTransform.position + target.effectPoint;
                    be.Init();
                }
                CancelInvoke();
                PushBullet();
            }
        }

        private void Update()
        {
            if (flying)
            {
                Vector2 v = myRigidbody.velocity;
                myTransform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg);
            }
        }

        /// <summary>
        /// Launch impulse that lands on endPos after t seconds under this body's gravity (the same
        /// solve as ExplodeArrow).
        /// </summary>
        protected void OnMove(Vector3 startPos, Vector3 endPos, float t)
        {
            Vector3 diffPos = endPos - startPos;
            if (diffPos.x == 0)
            {
                diffPos.x = 0.01f;
            }
            float theta = Mathf.Atan((diffPos.y - 0.5f * Physics2D.gravity.y * myRigidbody.gravityScale * t * t) / diffPos.x);
            float v = diffPos.x / Mathf.Cos(theta) / t;
            theta = theta * Mathf.Rad2Deg;
            Vector3 dir = Quaternion.Euler(0, 0, theta) * Vector2.right;
            myTransform.rotation = Quaternion.Euler(0, 0, theta);
            myRigidbody.AddForce(dir * v, ForceMode2D.Impulse);
        }
    }
}
