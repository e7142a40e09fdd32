/*
 * Plays an idle animation at random intervals of min to max seconds and an attack animation when
 * clicked. Idle reschedules itself with a new random delay each time.
 */
using UnityEngine;

namespace Environments
{
    internal class Sheep : MonoBehaviour
    {
        public Animator myAnim;
        public float min = 3, max = 10;

        void Start()
        {
            Invoke("Idle", Random.Range(min, max));
        }

        void OnMouseUpAsButton()
        {
            myAnim.SetTrigger(ConstantAnim.ATTACK);
        }

        void Idle()
        {
            myAnim.SetTrigger(ConstantAnim.IDLE);
            Invoke("Idle", Random.Range(min, max));
        }
    }
}
