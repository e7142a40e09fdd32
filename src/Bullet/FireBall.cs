/*
 * Arcing magic projectile. Init launches it with a ballistic impulse toward the enemy's predicted
 * position and schedules StopMotion for the end of the flight. StopMotion deals the damage through
 * the shooter without any contact check, spawns the impact effect, hides the ball and returns it
 * to the pool half a second later. While it flies, Update turns it to face its velocity.
 */
using UnityEngine;
using Unit;

namespace Bullet
{
    public class FireBall : BaseBullet
    {
        public BaseEffect myEffect;
        public Rigidbody2D myRigidbody;
        public TrailRenderer myTrail;
        public SpriteRenderer myRender;
        public float speed;
        private bool flying;

        private void Start()
        {
            myTrail.sortingLayerID = SortingLayer.NameToID("bullet");
            myTrail.sortingOrder = -1;
        }

        public void Init(float damage, float timeFly, BaseUnit shooter, BaseUnit target)
        {
            // Clearing the trail stops a reused ball from drawing a streak from where it was last
            // pooled.
            myTrail.Clear();
            this.damage = damage;
            this.shooter = shooter;
            this.target = target;
            flying = true;
            myRender.enabled = true;
            myRigidbody.simulated = true;

            // The aim point is the target's position after timeFly plus effectPoint, so the target
            // must be a BaseEnemy for the cast to succeed.
            OnMove(myTransform.position, ((BaseEnemy)target).GetFuturePosition(timeFly) + target.effectPoint, timeFly);
            Invoke("StopMotion", timeFly);
        }

        private void OnMove(Vector3 startPos, Vector3 endPos, float t)
        {
            Vector3 diffPos = endPos - startPos;
            float vx = 0f;
            float theta = 0f;

            if (diffPos.x == 0)
            {
                diffPos.x = 0.01f;
            }

            float f_ = (diffPos.y - 0.5f * Physics2D.gravity.y * myRigidbody.gravityScale * t * t) / diffPos.x;
            theta = Mathf.Atan(f_);
            // For a target on the left, theta comes out negative and so does vx, which flips the
            // impulse up and to the left: dx -4, dy 0, t 1 gives (-4, 4.9).
            vx = (diffPos.x) / Mathf.Cos(theta) / t;
            theta = theta * Mathf.Rad2Deg;
            Vector3 dir = Quaternion.Euler(0, 0, theta) * Vector2.right;
            myRigidbody.AddForce(dir * vx, ForceMode2D.Impulse);
        }

        private void StopMotion()
        {
            flying = false;
            BaseEffect be = EffectSpawner.Instance.GetEffect(myEffect.id);
            be.myTransform.position = myTransform.position;
            be.Init();
            myRender.enabled = false;
            myRigidbody.simulated = false;
            shooter.EventAttack(damage, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.RANGED, shooter, target);
            Invoke("PushBullet", 0.5f);
        }

        private void PushBullet()
        {
            BulletSpawner.Instance.PushBullet(this);
        }

        private void Update()
        {
            if (flying)
            {
                float angle = Mathf.Atan2(myRigidbody.velocity.y, myRigidbody.velocity.x) * Mathf.Rad2Deg;
                myTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
            }
        }
    }
}
