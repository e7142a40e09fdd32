/*
 * The base class for pooled effects. Init arms a lifetime timer and restarts the idle animation.
 * When the time is up, the effect either plays a fade and then returns to the EffectSpawner, or
 * returns at once.
 */
using UnityEngine;

namespace Unit
{
public class BaseEffect : MonoBehaviour
    {
        public int id;
        public float liveTime;
        public bool isSingleton;
        public bool hasFadeAnim;
        public Transform myTransform;
        public Animator myAnim;
        public SpriteRenderer myRenderer;
    
        public virtual void Init()
        {
            // Reused instances may still have timers from an earlier life; cancelling them stops
            // an early return to the pool.
            CancelInvoke();
            
            // A liveTime of zero or less schedules nothing, so the effect stays until something
            // else pushes it.
            if (liveTime > 0)
            {
                if (hasFadeAnim)
                {
                    Invoke("Fade", liveTime);
                }
                else
                {
                    Invoke("PushEffect", liveTime);
                }
            }
            
            if (myAnim)
            {
                myAnim.SetTrigger(ConstantAnim.IDLE);
            }
        }

        private void Fade()
        {
            myAnim.SetTrigger(Animator.StringToHash("fade"));
            // With a fade, the effect lasts liveTime + 0.5 s in total.
            Invoke("PushEffect", 0.5f);
        }

        protected void PushEffect()
        {
            SingletonMonoBehaviour<EffectSpawner>.Instance.PushEffect(this);
        }
    }
}
