/*
 * Runs a minion thrown by a TreeGolemTower: a physics impulse arcs it onto the tower's rally
 * point, after which it becomes static, walks to its own offset from that point, idles and watches
 * for ground enemies. It chases the first enemy it sees and, on reaching it, explodes, damaging
 * every enemy in sight with the tower's slot 0 skill and moving itself to the tower's inactive
 * list. The myAIState setter drives animation, facing and whether the sight collider detects
 * anything; Init writes the backing field directly so the flight starts without those side
 * effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Unit;

namespace Unit
{
    public class TreeMinion : BaseUnit, HasRangeUnit
    {
        public TreeGolemTower myMother;
        public BaseEffect myExplosion;
        public CircleCollider2D mySight;
        public Rigidbody2D myRigidbody;
        [SerializeField] private AudioClip[] explodeSound;

        private Vector3 rallyPoint;
        private Vector3 diff;
        private Vector3 direction;

        [SerializeField]
        private AIState _myAIState;
        private enum AIState
        {
            IDLE = 0,
            RALLY,
            CHASE,
        }

        private AIState myAIState
        {
            get
            {
                return _myAIState;
            }
            // IDLE turns sight on and schedules a turn in 10 to 15 s; RALLY turns sight off and
            // faces the rally point once, a direction Update then follows in a straight line;
            // CHASE needs target set first, since it faces the target.
            set
            {
                _myAIState = value;
                if (_myAIState == AIState.IDLE)
                {
                    myAnim.ResetTrigger(ConstantAnim.MOVE);
                    myAnim.SetTrigger(ConstantAnim.IDLE);
                    mySight.gameObject.layer = ConstantLayer.enemy_only;

                    Invoke("TurnAround", UnityEngine.Random.Range(10, 16));
                }
                else if (myAIState == AIState.RALLY)
                {
                    mySight.gameObject.layer = ConstantLayer.nothing;

                    direction = (rallyPoint - myTransform.position).normalized;
                    if (direction.x < 0)
                    {
                        myRenderer.flipX = false;
                    }
                    else
                    {
                        myRenderer.flipX = true;
                    }

                    myAnim.SetTrigger(ConstantAnim.MOVE);
                }
                else if (myAIState == AIState.CHASE)
                {
                    direction = (target.myTransform.position - myTransform.position).normalized;
                    if (direction.x < 0)
                    {
                        myRenderer.flipX = false;
                    }
                    else
                    {
                        myRenderer.flipX = true;
                    }

                    myAnim.SetTrigger(ConstantAnim.MOVE);
                }
            }
        }

        /// <summary>
        /// Every ground enemy is listed, so all are caught by the explosion, but only the first
        /// becomes the chase target.
        /// </summary>
        public void OnDetectEnemyInRange(BaseUnit enemy)
        {
            if (!enemy.myType.Contains(UNIT_TYPE.FLY))
            {
                enemyInSight.Add(enemy);
                if (target == null)
                {
                    target = enemy;
                    myAIState = AIState.CHASE;
                }
            }
        }

        public void OnEnemyGetOutRange(BaseUnit enemy)
        {
            if (!enemy.myType.Contains(UNIT_TYPE.FLY))
            {
                enemyInSight.Remove(enemy);
                // Losing the target switches to the first remaining enemy without re-running the
                // setter, so the chase continues with no facing change; with none left, the minion
                // walks back to rally.
                if (target.GetInstanceID() == enemy.GetInstanceID())
                {
                    target = null;
                    if (enemyInSight.Count > 0)
                    {
                        target = enemyInSight[0];
                    }
                    else
                    {
                        myAIState = AIState.RALLY;
                    }
                }
            }
        }

        /// <summary>
        /// The body is dynamic only during the throw, and sight stays off, so nothing is detected
        /// in flight. The arc lands on the tower's rally point, and Landing after timeFly seconds
        /// starts the walk to that point plus diff.
        /// </summary>
        public void Init(float timeFly, Vector3 diff)
        {
            base.Init();
            myRigidbody.bodyType = RigidbodyType2D.Dynamic;
            mySight.gameObject.layer = ConstantLayer.nothing;
            enemyInSight.Clear();
            target = null;
            _myAIState = AIState.IDLE;
            this.diff = diff;
            rallyPoint = myMother.rallyPoint + diff;
            OnMove(myTransform.position, myMother.rallyPoint, timeFly);
            Invoke("Landing", timeFly);
        }

        void Update()
        {
            if (myAIState == AIState.RALLY)
            {
                if (Vector3.Distance(myTransform.position, rallyPoint) < moveSpeed * Time.deltaTime)
                {
                    myTransform.position = rallyPoint;
                    myAIState = AIState.IDLE;
                }
                else
                {
                    myTransform.position += Time.deltaTime * moveSpeed * direction;
                }
            }
            else if (myAIState == AIState.CHASE)
            {
                // Explodes once within one frame's step of the target; otherwise direction is
                // recomputed every frame so the minion follows a moving target.
                if (Vector3.Distance(myTransform.position, target.myTransform.position) < moveSpeed * Time.deltaTime)
                {
                    Explode();
                }
                else
                {
                    direction = target.myTransform.position - myTransform.position;
                    myTransform.position += Time.deltaTime * moveSpeed * direction.normalized;
                }
            }
        }

        public void SetNewRallyPoint(Vector3 point)
        {
            rallyPoint = point + diff;
            myAIState = AIState.RALLY;
        }

        private void Landing()
        {
            myRigidbody.bodyType = RigidbodyType2D.Static;
            myAIState = AIState.RALLY;
        }

        private void TurnAround()
        {
            if (myAIState == AIState.IDLE)
            {
                myAnim.SetTrigger(Animator.StringToHash("turn"));

                Invoke("TurnAround", UnityEngine.Random.Range(10, 16));
            }
        }

        /// <summary>
        /// Damage is read from the tower's slot 0 skill at its current level and credited to the
        /// tower as attacker; the list changes and hits all happen before deactivation.
        /// </summary>
        private void Explode()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX(explodeSound[UnityEngine.Random.Range(0, explodeSound.Length)]);

            BaseEffect effect = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(myExplosion.id);
            effect.myTransform.position = this.myTransform.position;
            effect.Init();

            myMother.activeMinion.Remove(this);
            myMother.inactiveMinion.Add(this);

            for (int i = 0; i < enemyInSight.Count; i++)
            {
                enemyInSight[i].EventGetAttacked(
                    ((Skill.SeedThrowSkill)myMother.mySkills[0].skill).damage[myMother.mySkills[0].level],
                    DAMAGE_TYPE.PHYSIC,
                    ATTACK_TYPE.DAMAGE_OVER_TIME,
                    myMother,
                    enemyInSight[i]);
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Solves for the launch impulse that moves the body by dir in t seconds under gravity g =
        /// gravity.y times gravityScale: vertical velocity must be (dy − ½gt²)/t and horizontal
        /// dx/t, so tan(angle) = (dy − ½gt²)/dx and speed = dx/(cos(angle)·t).
        /// </summary>
        protected void OnMove(Vector3 startPos, Vector3 endPos, float t)
        {
            Vector3 dir = endPos - startPos;

            float vel = 0;
            float angle = 0;

            // A zero horizontal distance is nudged to 0.01 to avoid dividing by zero.
            if (dir.x == 0)
            {
                dir.x = 0.01f;
            }

            float tangent = (dir.y - 0.5f * Physics2D.gravity.y * myRigidbody.gravityScale * t * t) / dir.x;
            angle = Mathf.Atan(tangent);
            // Example: dx 2, dy 0, t 1, g −9.81 gives tangent 2.45, angle about 67.8° and speed
            // about 5.29. A negative dx makes speed negative, flipping the impulse leftward.
            vel = dir.x / Mathf.Cos(angle) / t;

            angle *= Mathf.Rad2Deg;

            Vector2 force = Quaternion.Euler(0, 0, angle) * Vector2.right;
            // An impulse changes velocity by impulse divided by mass, so the computed speed is
            // reached exactly only for a mass of 1.
            myRigidbody.AddForce(force * vel, ForceMode2D.Impulse);
        }

        void Flip()
        {
            myRenderer.flipX = !myRenderer.flipX;
        }
    }
}
