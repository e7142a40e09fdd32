/*
 * Arcing arrow that explodes where it lands. Init aims a ballistic impulse at the target's
 * predicted or current position. It schedules AllowCollide 0.1 seconds before the flight ends and
 * StopMotion at the end. Only in that last window does the object sit on a layer that meets units,
 * so units touching the aoe circle then take magic damage. StopMotion freezes the arrow, spawns
 * the impact effect and returns it to the pool 0.3 seconds later.
 */
using UnityEngine;
using Unit;

namespace Bullet
{
    public class ExplodeArrow : BaseBullet
    {
        public Rigidbody2D myRigidbody;
        public SpriteRenderer myRender;
        public TrailRenderer myTrail;
        public BaseEffect impactEffect;
        public CircleCollider2D aoe;
        private bool flying;
        private Vector3 des;

        private void Start()
        {
            if (myTrail)
            {
                myTrail.sortingLayerID = SortingLayer.NameToID("bullet");
            }
        }

        public void Init(float damage, float aoe, float timeFly, BaseUnit shooter, BaseUnit target)
        {
            // With no target the arrow goes straight back to the pool without flying.
            if (target)
            {
                this.damage = damage;
                this.aoe.radius = aoe;
                this.shooter = shooter;
                this.target = target;
                gameObject.layer = ConstantLayer.nothing;
                myRigidbody.simulated = true;
                flying = true;
                // Enemies are aimed at where they will be after timeFly; other targets at their
                // current position plus effectPoint.
                if (target is BaseEnemy)
                {
                    this.des = (target as BaseEnemy).GetFuturePosition(timeFly);
                }
                else
                {
                    this.des = target.myTransform.position + target.effectPoint;
                }
                OnMove(myTransform.position, this.des, timeFly);
                Invoke("AllowCollide", timeFly - 0.1f);
                Invoke("StopMotion", timeFly);
            }
            else
            {
                PushBullet();
            }
        }

        protected void AllowCollide()
        {
            // The target's side picks the hit layer: enemy targets make the blast hit enemies
            // only, any other target allies only.
            if (target is BaseEnemy)
            {
                gameObject.layer = ConstantLayer.enemy_only;
            }
            else
            {
                gameObject.layer = ConstantLayer.ally_only;
            }
        }

        protected void StopMotion()
        {
            des = myTransform.position;
            // z is tied to y, so a landing at y = 3 gives z = 0.3.
            des.z = des.y / 10f;
            myTransform.position = des;
            gameObject.layer = ConstantLayer.nothing;
            myRigidbody.simulated = false;
            flying = false;

            BaseEffect be = EffectSpawner.Instance.GetEffect(impactEffect.id);
            be.myTransform.position = myTransform.position;
            be.Init();
            Invoke("PushBullet", 0.3f);
        }

        protected void PushBullet()
        {
            BulletSpawner.Instance.PushBullet(this);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit bu = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            bu.EventGetAttacked(damage, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.RANGED, shooter, bu);
        }

        private void Update()
        {
            if (flying)
            {
                // Faces the arrow along its current velocity, so it tilts down the arc.
                float angle = Mathf.Atan2(myRigidbody.velocity.y, myRigidbody.velocity.x) * Mathf.Rad2Deg;
                myTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
            }
        }

        protected void OnMove(Vector3 startPos, Vector3 endPos, float t)
        {
            Vector3 diffPos = endPos - startPos;
            float vx = 0f;
            float theta = 0f;

            // A zero horizontal distance is nudged to 0.01 so the division below stays finite.
            if (diffPos.x == 0)
            {
                diffPos.x = 0.01f;
            }

            // f_ is the tangent of the launch angle that lands at endPos after t seconds under the
            // body's gravity, and vx is the launch speed along that angle. With dx 4, dy 0, t 1
            // and gravity -9.81 at scale 1: f_ = 4.905 / 4 ≈ 1.23, theta ≈ 50.8°, vx ≈ 4 / 0.632 ≈
            // 6.33.
            float f_ = (diffPos.y - 0.5f * Physics2D.gravity.y * myRigidbody.gravityScale * t * t) / diffPos.x;
            theta = Mathf.Atan(f_);
            vx = (diffPos.x) / Mathf.Cos(theta) / t;
            theta = theta * Mathf.Rad2Deg;
            Vector3 dir = Quaternion.Euler(0, 0, theta) * Vector2.right;
            myTransform.rotation = Quaternion.Euler(0, 0, theta);
            myRigidbody.AddForce(dir * vx, ForceMode2D.Impulse);
        }
    }
}
