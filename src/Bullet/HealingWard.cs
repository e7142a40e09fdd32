/*
 * Healing area for allies. Init sizes the circle and keeps it on the ally layer for liveTime
 * seconds. Fade then moves it to the nothing layer, plays the fade and returns it to the pool half
 * a second later. Each unit that enters gets a pooled HealingEffect linked to this ward, and
 * leaving removes it.
 */
using UnityEngine;
using Unit;

namespace Bullet
{
    public class HealingWard : BaseBullet
    {
        public CircleCollider2D myCollider;
        public HealingEffect myEffect;
        public float healPerSec;
        public Animator myAnim;

        public void Init(float range, float liveTime)
        {
            SoundManager.Instance.PlayItemHealing();
            myCollider.radius = range;
            gameObject.layer = ConstantLayer.ally_only;
            myAnim.SetTrigger(ConstantAnim.IDLE);
            Invoke("Fade", liveTime);
        }

        private void Fade()
        {
            gameObject.layer = ConstantLayer.nothing;
            myAnim.SetTrigger(Animator.StringToHash("fade"));
            Invoke("PushBullet", 0.5f);
        }

        private void PushBullet()
        {
            BulletSpawner.Instance.PushBullet(this);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit bu = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            HealingEffect he = EffectSpawner.Instance.GetEffect(myEffect.id) as HealingEffect;
            he.target = bu;
            he.healPerSec = healPerSec;
            he.liveTime = 0f;
            he.myWard = this;
            he.Init();
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            BaseUnit bu = other.GetComponent<BaseUnit>();
            // Every effect on the unit whose id equals myEffect.id is told to remove itself, not
            // only the one this ward created.
            for(int count = 0; count < bu.myEffects.Count; count++)
            {
                if(bu.myEffects[count].id == myEffect.id)
                {
                    bu.myEffects[count].OnGetRemove();
                }
            }
        }
    }
}
