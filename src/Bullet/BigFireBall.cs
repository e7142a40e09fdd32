using UnityEngine;
using Unit;

namespace Bullet
{
    /// <summary>
    /// Arcing fireball thrown at a point. On landing it hits every enemy in its radius with magic
    /// damage, then slows and burns the survivors for duration seconds.
    /// </summary>
    public class BigFireBall : BaseBullet
    {
        public Rigidbody2D myRigidbody;
        public SpriteRenderer myRender;
        public CircleCollider2D aoe;
        public BaseEffect explodeEffect;
        public SlowEffect slowEffect;
        public PoisonEffect burnEffect;
        private float duration;
        private float slowAmount;
        private float burnDamage;
        private bool flying;

        public void Init(float initDamage, float radius, float duration, float slowAmount, float burnDamage, float timeFly, BaseUnit shooter, Vector3 targetPos)
        {
            damage = initDamage;
            aoe.radius = radius;
            this.duration = duration;
            this.slowAmount = slowAmount;
            this.burnDamage = burnDamage;
            this.shooter = shooter;
            gameObject.layer = ConstantLayer.nothing;
            myRender.enabled = true;
            myRigidbody.simulated = true;
            myRigidbody.velocity = Vector2.zero;
            flying = true;
            OnMove(myTransform.position, targetPos, timeFly);
            Invoke("StopMotion", timeFly);
        }

        /// <summary>
        /// Landing: the area is open to enemies for 0.1 s, so each one inside is hit once.
        /// </summary>
        private void StopMotion()
        {
            flying = false;
            myRigidbody.simulated = false;
            myRender.enabled = false;
            Vector3 p = myTransform.position;
            p.z = p.y / 10f;
            myTransform.position = p;
            myTransform.rotation = Quaternion.identity;
            BaseEffect be = EffectSpawner.Instance.GetEffect(explodeEffect.id);
            be.myTransform.position = myTransform.position;
            be.Init();
            gameObject.layer = ConstantLayer.enemy_only;
            Invoke("CloseArea", 0.1f);
            Invoke("PushBullet", 0.5f);
        }

        private void CloseArea()
        {
            gameObject.layer = ConstantLayer.nothing;
        }

        private void PushBullet()
        {
            BulletSpawner.Instance.PushBullet(this);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit bu = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            bu.EventGetAttacked(damage, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.AOE, shooter, bu);
            if (!bu.isDead)
            {
                SlowEffect slow = EffectSpawner.Instance.GetEffect(slowEffect.id) as SlowEffect;
                slow.target = bu;
                slow.liveTime = duration;
                slow.ratio = slowAmount;
                slow.Init();
                PoisonEffect burn = EffectSpawner.Instance.GetEffect(burnEffect.id) as PoisonEffect;
                burn.target = bu;
                burn.liveTime = duration;
                burn.damagePerSec = burnDamage;
                burn.Init();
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
        private void OnMove(Vector3 startPos, Vector3 endPos, float t)
        {
            Vector3 diffPos = endPos - startPos;
            if (diffPos.x == 0)
            {
                diffPos.x = 0.01f;
            }
            float theta = Mathf.Atan((diffPos.y - 0.5f * Physics2D.gravity.y * myRigidbody.gravityScale * t * t) / diffPos.x);
            float v = diffPos.x / Mathf.Cos(theta) / t;
            theta = theta * Mathf.Rad2Deg;
            myRigidbody.AddForce(Quaternion.Euler(0, 0, theta) * Vector2.right * v, ForceMode2D.Impulse);
        }
    }
}
