/*
 * Freezing burst. Init plays its animation and particles, starts the fade after slowTime and
 * returns the burst to the pool half a second after that. Meanwhile each unit that enters gets a
 * pooled FrozenEffect lasting slowTime.
 */
using UnityEngine;

using Unit;
using DG.Tweening;

namespace Bullet
{
    public class FrostNova : BaseBullet
    {
        public Animator myAnim;
        public FrozenEffect myEffect;
        public float slowTime;
        public ParticleSystem myParticle;
        public bool isUltiAshe;

        public void Init()
        {
            if (!isUltiAshe)
            {
                SoundManager.Instance.PlayItemFreeze();
            }

            myAnim.SetTrigger(ConstantAnim.IDLE);
            myParticle.Play();
            Invoke("Fade", slowTime);
            Invoke("PushBullet", slowTime + 0.5f);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit bu = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            FrozenEffect fe = EffectSpawner.Instance.GetEffect(myEffect.id) as FrozenEffect;
            fe.target = bu;
            fe.liveTime = slowTime;
            fe.Init();
        }

        private void PushBullet()
        {
            myParticle.Pause();
            // With the flag reset, the next Init plays the freeze sound unless the caller sets
            // isUltiAshe again first.
            isUltiAshe = false;
            BulletSpawner.Instance.PushBullet(this);
        }

        private void Fade()
        {
            myAnim.SetTrigger(Animator.StringToHash("fade"));
        }
    }
}
