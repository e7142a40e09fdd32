/*
 * Every few seconds, flies the hawk along a curve from startPoint to endPoint, pulled toward
 * tempPoint, one fixed step per frame, then snaps it back to startPoint.
 */
using UnityEngine;

namespace Environments
{
    public class Hawk : MonoBehaviour
    {
        public Transform myTransform;
        public Transform startPoint, endPoint;
        public Transform tempPoint;
        public Animator myAnim;
        public float timeFly;
        public int minTime, maxTime;

        bool isFlying;
        int count, numOfStep;

        void Start()
        {
            InvokeRepeating("Fly", 2, Random.Range(minTime, maxTime));
            // Step count is fixed from the first frame's delta: timeFly 2 at 0.02 s gives 100
            // steps, one per Update.
            numOfStep = (int)(timeFly / Time.deltaTime);
        }
        void Update()
        {
            if (isFlying)
            {
                myTransform.position = Bezier.GetPoint(startPoint.position, tempPoint.position, endPoint.position, count / (float)numOfStep);
                // count reaches numOfStep only after the fraction hits 1, so the end point is
                // drawn before the reset.
                if (count == numOfStep)
                {
                    FinishFlying();
                }
                else
                {
                    count++;
                }
            }
        }

        void Fly()
        {
            isFlying = true;
            count = 0;
            myAnim.SetTrigger(ConstantAnim.IDLE);
        }

        void FinishFlying()
        {
            myTransform.position = startPoint.position;
            isFlying = false;
        }
    }
}
