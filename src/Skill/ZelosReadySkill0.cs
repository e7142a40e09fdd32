/*
 * Init shows a pooled visual and schedules Hide after mySkill.time, while Stop hides it at once.
 * Show starts an empty border with its animation, and after timeBorder seconds IShowAura swaps the
 * border for the aura, particles and glow. Hide, if the visual is active, fires HIDE on the fire
 * animators and drops the border. Aura, particles and glow go off 0.4 s later, and Push runs at 1
 * s.
 */
using Unit;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Skill
{
    public class ZelosReadySkill0 : BaseSkillHero
    {
        public float timeBorder;
        public Transform myTransform;
        public Animator borderAnim;
        public Animator[] fireAnim;
        public GameObject glowGo;
        public Animator auraAnim;
        public ParticleSystem particle;
        public Image imgBorder;

        public override void Init()
        {
            base.Init();
            Show();
            Invoke("Hide", mySkill.time);
        }

        public override void Stop()
        {
            base.Stop();
            Hide();
        }

        protected override void Hide()
        {
            base.Hide();

            // An inactive object skips the fade and is not pushed back by this path.
            if (gameObject.activeInHierarchy)
            {
                foreach (Animator a in fireAnim)
                {
                    a.SetTrigger(ConstantAnim.HIDE);
                }
                borderAnim.gameObject.SetActive(false);
                Invoke("StopParticle", 0.4f);
                Invoke("Push", 1f);
            }
        }

        void StopParticle()
        {
            auraAnim.SetTrigger(ConstantAnim.HIDE);
            particle.gameObject.SetActive(false);
            glowGo.SetActive(false);
        }

        void Push()
        {
            // CancelInvoke drops a pending Hide or IShowAura left over from an early Stop, so a
            // reused object gets no stale calls.
            CancelInvoke();
            SingletonMonoBehaviour<SkillHeroSpawner>.Instance.PushSkill(this);
        }

        protected override void Show()
        {
            base.Show();
            gameObject.SetActive(true);
            auraAnim.gameObject.SetActive(false);
            imgBorder.fillAmount = 0;
            borderAnim.gameObject.SetActive(true);
            borderAnim.SetTrigger(ConstantAnim.IDLE);
            Invoke("IShowAura", timeBorder);
        }

        void IShowAura()
        {
            borderAnim.gameObject.SetActive(false);
            auraAnim.gameObject.SetActive(true);
            auraAnim.SetTrigger(ConstantAnim.IDLE);
            particle.gameObject.SetActive(true);
            glowGo.SetActive(true);
        }
    }
}
