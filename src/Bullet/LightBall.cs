/*
 * Curving magic bolt. Init predicts where the enemy will be, builds two control points for an
 * S-shaped path and fixes a frame count for the flight. Each Update moves the ball one step along
 * a curve that ends at the predicted point. On the last step it deals magic damage through the
 * shooter, plays the impact sound and effect, and returns to the pool.
 */
using UnityEngine;

namespace Bullet
{
    public class LightBall : BaseBullet
    {
        public TrailRenderer trail;
        public SpriteRenderer myRenderer;
        private float timeFly;
        private int numOfStep;
        private int count;
        public int side;
        public float curveMagnitude;
        public float speed;
        public float minDistance;
        private Vector3 lastTargetPosition;
        private Vector3 originPosition;
        private Vector3 tempPoint;
        private Vector3 tempPoint1;
        public Unit.BaseEffect explodeEffect;

        private void Start()
        {
            trail.sortingLayerID = SortingLayer.NameToID("bullet");
        }

        public void Init(float damage, int side, Unit.BaseUnit shooter, Unit.BaseUnit target)
        {
            trail.Clear();
            this.damage = damage;
            this.shooter = shooter;
            this.target = target;
            this.side = side;
            myRenderer.enabled = true;
            originPosition = myTransform.position;
            // Flight time is distance over speed, capped at one second: 6 units at speed 10 gives
            // 0.6 s, and 15 units gives 1.5 s, cut to 1.
            timeFly = Vector3.Distance(originPosition, target.myTransform.position) / speed;
            if (timeFly > 1f)
            {
                timeFly = 1f;
            }
            lastTargetPosition = ((Unit.BaseEnemy)target).GetFuturePosition(timeFly) + target.effectPoint;

            Vector3 diffPos = target.myTransform.position + target.effectPoint - originPosition;
            // The control points sit at a quarter and three quarters of the straight path. Each is
            // pushed sideways by the path rotated 90° times curveMagnitude, on opposite sides, and
            // side sets which way the curve bends first.
            tempPoint = originPosition + (diffPos * 0.25f) + Quaternion.Euler(0f, 0f, 90f * side) * diffPos * curveMagnitude;
            tempPoint1 = originPosition + (diffPos * 0.75f) + Quaternion.Euler(0f, 0f, 90f * -side) * diffPos * curveMagnitude;
            // The step count uses the deltaTime of the frame that calls Init: 0.6 s at 0.0167 s
            // per frame gives 35 + 1 = 36.
            numOfStep = (int)(timeFly / Time.deltaTime) + 1;
            count = 0;
        }

        private void Update()
        {
            // Each frame restarts the curve from the ball's current position. At count ==
            // numOfStep the parameter reaches 1, the end point.
            myTransform.position = Bezier.GetPoint(myTransform.position, tempPoint, tempPoint1, lastTargetPosition, (float)count / numOfStep);
            if(count == numOfStep)
            {
                OnFinishMoving();
            }
            else
            {
                count++;
            }
        }

        private void OnFinishMoving()
        {
            shooter.EventAttack(damage, Unit.BaseUnit.DAMAGE_TYPE.MAGIC, Unit.BaseUnit.ATTACK_TYPE.RANGED, shooter, target);
            PushBullet();
        }

        private void PushBullet()
        {
            SoundManager.Instance.PlayMageImpact();
            Unit.BaseEffect be = Unit.EffectSpawner.Instance.GetEffect(explodeEffect.id);
            be.myTransform.position = myTransform.position;
            be.Init();
            BulletSpawner.Instance.PushBullet(this);
        }
    }

}
