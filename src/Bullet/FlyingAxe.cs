/*
 * Thrown axe that arcs toward its target and either hits it or lands. Init launches it with a
 * ballistic impulse, enables body collision halfway through the flight and schedules StopMotion
 * for the end. A hit on the intended living target deals physical ranged damage, shows the
 * optional impact effect and returns the axe at once. With no hit, StopMotion drops it in place on
 * the unit sorting layer, plays its attack animation and returns it two seconds later.
 */
using UnityEngine;
using Unit;

namespace Bullet
{
    public class FlyingAxe : BaseBullet
    {
        public Rigidbody2D myRigidbody;
        public Animator myAnim;
        public SpriteRenderer myRender;
        public TrailRenderer myTrail;
        public BaseEffect impactEffect;
        private bool flying;
        private Vector3 des;

        private void Start()
        {
            if (myTrail)
            {
                myTrail.sortingLayerID = SortingLayer.NameToID("bullet");
                myTrail.sortingOrder = -1;
            }
        }

        public void Init(float damage, float timeFly, BaseUnit shooter, BaseUnit target)
        {
            if (myTrail)
            {
                myTrail.Clear();
            }
            this.damage = damage;
            this.shooter = shooter;
            this.target = target;
            // The nothing layer holds until AllowCollide runs at half the flight time.
            gameObject.layer = ConstantLayer.nothing;
            myRender.sortingLayerID = SortingLayer.NameToID("bullet");
            myAnim.SetTrigger(ConstantAnim.IDLE);
            myRigidbody.simulated = true;
            flying = true;
            if (target is BaseEnemy)
            {
                // Enemies are aimed at their predicted position after timeFly, other units at
                // where they are now, both raised by effectPoint.
                this.des = (target as BaseEnemy).GetFuturePosition(timeFly) + target.effectPoint;
            }
            else
            {
                this.des = target.myTransform.position + target.effectPoint;
            }
            OnMove(myTransform.position, this.des, timeFly);
            Invoke("AllowCollide", timeFly / 2f);
            Invoke("StopMotion", timeFly);
        }

        protected void AllowCollide()
        {
            if (target is BaseEnemy)
            {
                // The layer follows the target's side: enemy bodies for a BaseEnemy target, ally
                // bodies otherwise.
                gameObject.layer = ConstantLayer.enemy_body_only;
            }
            else
            {
                gameObject.layer = ConstantLayer.ally_body_only;
            }
        }

        protected void StopMotion()
        {
            des = myTransform.position;
            // z = y / 10 again, so an axe landing at y = 2 sits at z = 0.2.
            des.z = des.y / 10f;
            myTransform.position = des;
            gameObject.layer = ConstantLayer.nothing;
            myRigidbody.simulated = false;
            myRender.sortingLayerID = SortingLayer.NameToID("unit");
            myAnim.SetTrigger(ConstantAnim.ATTACK);
            flying = false;
            Invoke("PushBullet", 2f);
        }

        protected void PushBullet()
        {
            BulletSpawner.Instance.PushBullet(this);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            UnitBody ub = other.GetComponent(typeof(UnitBody)) as UnitBody;
            // Only the intended living target counts; other bodies the axe passes are ignored.
            if(ub.myUnit.GetInstanceID() == target.GetInstanceID() && !target.isDead)
            {
                shooter.EventAttack(damage, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.RANGED, shooter, target);
                if (impactEffect)
                {
                    BaseEffect be = EffectSpawner.Instance.GetEffect(impactEffect.id);
                    be.myTransform.position = target.myTransform.position + target.effectPoint;
                    be.Init();
                }
                // Cancels the pending AllowCollide and StopMotion so they don't run after the axe
                // is back in the pool.
                CancelInvoke();
                BulletSpawner.Instance.PushBullet(this);
            }
        }

        protected void OnMove(Vector3 startPos, Vector3 endPos, float t)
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
            vx = (diffPos.x) / Mathf.Cos(theta) / t;
            theta = theta * Mathf.Rad2Deg;
            Vector3 dir = Quaternion.Euler(0, 0, theta) * Vector2.right;
            myTransform.rotation = Quaternion.Euler(0, 0, theta);
            // ForceMode2D.Impulse changes velocity by the force divided by mass. So vx becomes the
            // launch speed only for a body of mass 1 that starts at rest.
            myRigidbody.AddForce(dir * vx, ForceMode2D.Impulse);
        }
    }
}
