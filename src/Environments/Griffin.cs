/*
 * Snatches a ground enemy that enters its trigger, leaps onto it, carries it off and kills it,
 * then flies back and waits out a cooldown. myAI drives Update: JUMP turns the body along its
 * velocity, FLY heads to flyOutPoint, and RETURN heads to returnPoint2 and ends in IDLE. A catch
 * runs on Invoke timers in order: PrepareJump after 0.8 s, then Pound at 1 s and FinishJump at 1.5
 * s, then FinishFly on reaching flyOutPoint. target is held until FinishFly, and canAttack stays
 * false until ReadyToAttack.
 */
using UnityEngine;
using Unit;

namespace Environments
{
    public class Griffin : MonoBehaviour
    {
        public Transform myTransform;
        public Transform preyPoint;
        public Transform flyOutPoint;
        public Transform returnPoint1;
        public Transform returnPoint2;
        public Animator myAnimator;
        public float flySpeed;
        public float cooldown;

        Unit.BaseEnemy target;
        [SerializeField]
        Rigidbody2D myRigidbody;

        [SerializeField]
        bool canAttack;

        enum AIState
        {
            IDLE,
            JUMP,
            FLY,
            RETURN
        }
        AIState myAI;

        void Start()
        {
            // Integer Random.Range excludes its maximum, so the first delay and the fixed repeat
            // interval are each 5 to 9 seconds.
            InvokeRepeating("Idle2", UnityEngine.Random.Range(5, 10), UnityEngine.Random.Range(5, 10));
        }
        private void Update()
        {
            if (myAI == AIState.JUMP)
            {
                // Adding 180 turns the sprite to face away from its motion: velocity (1, 0) gives
                // 180 degrees.
                float angle = (Mathf.Atan2(myRigidbody.velocity.y, myRigidbody.velocity.x) * 180 / Mathf.PI) + 180;
                myTransform.rotation = Quaternion.Euler(0, 0, angle);
            }
            else if (myAI == AIState.FLY)
            {
                if (Vector3.Distance(myTransform.position, flyOutPoint.position) < flySpeed * Time.deltaTime)
                {
                    FinishFly();
                }
                else
                {
                    myTransform.position = Vector3.MoveTowards(myTransform.position, flyOutPoint.position, flySpeed * Time.deltaTime);
                }
            }
            else if (myAI == AIState.RETURN)
            {
                if (Vector3.Distance(myTransform.position, returnPoint2.position) < flySpeed * Time.deltaTime)
                {
                    myAnimator.SetTrigger(ConstantAnim.IDLE);
                    myAI = AIState.IDLE;
                }
                else
                {
                    myTransform.position = Vector3.MoveTowards(myTransform.position, returnPoint2.position, flySpeed * Time.deltaTime);
                }

            }
        }

        void FinishFly()
        {
            target.enabled = true;
            target.myTransform.SetParent(EnemySpawner.Instance.transform);
            target.myTransform.localRotation = Quaternion.Euler(0, 0, 0);
            // The huge direct hit kills the carried enemy once it is re-enabled and detached from
            // preyPoint.
            target.EventGetAttacked(99999, BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, null, target);
            target = null;
            myTransform.position = returnPoint1.position;
            myAI = AIState.RETURN;
            Invoke("ReadyToAttack", cooldown);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (canAttack)
            {
                BaseEnemy enemy = other.GetComponent(typeof(BaseEnemy)) as BaseEnemy;
                if (enemy && !enemy.isDead && !enemy.myType.Contains(BaseUnit.UNIT_TYPE.BOSS) && !enemy.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
                {
                    target = enemy;
                    // Layer 2 is Unity's built-in Ignore Raycast layer.
                    other.gameObject.layer = 2;
                    if (enemy is BaseRangedEnemy)
                    {
                        ((BaseRangedEnemy)enemy).myRange.radius = 0;
                    }
                    // Walks backward so effects that drop out of the list as they are removed
                    // don't shift entries still to visit.
                    for (int i = enemy.myEffects.Count - 1; i >= 0; i--)
                    {
                        enemy.myEffects[i].OnGetRemove();
                    }

                    var s = (StunEffect)SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(54);
                    s.myTransform.position = enemy.myTransform.position + enemy.effectHeadPoint;
                    s.liveTime = 0;
                    s.target = enemy;
                    s.Init();

                    target.healthBarBg.SetActive(false);
                    target.AIState = BaseEnemy.AI_STATE.NONE;
                    canAttack = false;
                    // The delay lets the stun show before the leap; PrepareJump rechecks the
                    // target because it can die meanwhile.
                    Invoke("PrepareJump", .8f);
                }
            }
        }

        void ReadyToAttack()
        {
            canAttack = true;
        }

        void Idle2()
        {
            if (myAI == AIState.IDLE)
            {
                myAnimator.SetTrigger(ConstantAnim.IDLE1);
            }
        }

        void PrepareJump()
        {
            if (target.isDead)
            {
                target = null;
                canAttack = true;
            }
            else
            {
                StartJump();
            }
        }
        void StartJump()
        {
            myRigidbody.simulated = true;
            myAI = AIState.JUMP;
            Jump(myTransform.position, target.myTransform.position + target.effectHeadPoint, 1.5f);
            myAnimator.SetTrigger(ConstantAnim.MOVE);
            Invoke("Pound", 1);
            // Matches the 1.5 s flight time passed to Jump, so the griffin lands on the target
            // when FinishJump runs.
            Invoke("FinishJump", 1.5f);
        }
        void Pound()
        {
            myAnimator.SetTrigger(ConstantAnim.ATTACK);
        }
        void FinishJump()
        {
            myRigidbody.simulated = false;
            myRigidbody.velocity = Vector2.zero;
            myAI = AIState.FLY;
            myTransform.rotation = Quaternion.Euler(0, 0, 0);
            myAnimator.SetTrigger(ConstantAnim.MOVE0);
            target.myTransform.SetParent(preyPoint);
            // Offsetting by minus effectHeadPoint puts the enemy's head point on preyPoint.
            target.myTransform.localPosition = target.effectHeadPoint * -1;
            target.myTransform.localRotation = Quaternion.Euler(0, 0, 0);
            for (int i = target.myEffects.Count - 1; i >= 0; i--)
            {
                target.myEffects[i].OnGetRemove();
            }
            // Disabling the enemy's component stops its own behaviour while it is carried.
            target.enabled = false;
        }
        /// <summary>
        /// Launches an arc that reaches endPos after t seconds. Horizontal speed is dx / t and
        /// vertical speed is (dy - 0.5 g t²) / t, so their ratio is the tangent of the launch angle
        /// and dx / cos / t is the launch speed. With dx = 3, dy = 0, g = -9.81, gravityScale 1 and
        /// t = 1.5: tan = 3.68, angle about 74.8 degrees, speed about 7.63, that is (2, 7.36). The
        /// impulse equals that velocity only for a body of mass 1 at rest.
        /// </summary>
        protected void Jump(Vector3 startPos, Vector3 endPos, float t)
        {
            Vector3 displacementXZ = endPos - startPos;
            float velocityXZ = 0;
            float launchAngle = 0;
            if (displacementXZ.x == 0)
            {
                // Avoids dividing by zero when the target is straight above or below.
                displacementXZ.x = .01f;
            }
            float tanAlpha = (displacementXZ.y - 0.5f * Physics2D.gravity.y * myRigidbody.gravityScale * t * t) / displacementXZ.x;
            launchAngle = Mathf.Atan(tanAlpha);
            velocityXZ = displacementXZ.x / Mathf.Cos(launchAngle) / t;
            launchAngle *= 180 / Mathf.PI;
            Vector2 dir = Quaternion.Euler(0, 0, launchAngle) * Vector2.right;
            myTransform.rotation = Quaternion.Euler(0, 0, launchAngle);
            // For dx < 0 the speed comes out negative and flips dir, so dx = -3 gives (-2, 7.36).
            myRigidbody.AddForce(dir * velocityXZ, ForceMode2D.Impulse);

        }
    }
}
