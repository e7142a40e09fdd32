/*
 * A pooled ally aura clears its tracked list, sets its trigger radius to the region, and derives a
 * ratio from the skill value. Each allied unit that enters has its attack speed multiplied by the
 * ratio and its attack animation speed set to the inverse, and is tracked. Leaving restores max
 * attack speed and normal animation. DealDamage plays a random sound, switches to the ally-only
 * layer and shows an effect for the skill time. After that time SpeedDown resets everyone tracked,
 * and Hide runs one second later.
 */
using UnityEngine;
using Unit;
using System.Collections.Generic;
using DG.Tweening;

namespace Skill
{
    public class JarvanReplySkill3 : BaseSkillHero
    {
        public CircleCollider2D myCollider;
        public Unit.BaseEffect effectPrefab;
        public Transform myTranform;
        public Animator myAnim;
        public HeroSound sound;
        /// <summary>
        /// These are the units whose attack speed the aura changed; SpeedDown and Hide rely on this
        /// list.
        /// </summary>
        List<BaseUnit> listAttacker = new List<BaseUnit>();
        float ratio = 1;

        public override void Init()
        {
            base.Init();

            listAttacker.Clear();
            myCollider.radius = mySkill.region;
            // Value 50 gives ratio 1 / (1 + 0.5) ≈ 0.667, so attackSpeed drops by a third and the
            // animation runs at 1.5x.
            ratio = 1f / (1 + mySkill.value / 100);
            Show();
        }

        protected override void Show()
        {
            base.Show();
            gameObject.SetActive(true);
            myAnim.SetTrigger(ConstantAnim.IDLE);
        }

        protected override void Hide()
        {
            base.Hide();

            listAttacker.Clear();
            SingletonMonoBehaviour<SkillHeroSpawner>.Instance.PushSkill(this);
        }

        public void DealDamage()
        {
            // The integer Range excludes its upper bound, so the index is always a valid audio
            // slot.
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(sound.Audios[UnityEngine.Random.Range(0, sound.Audios.Length)]);

            gameObject.layer = ConstantLayer.ally_only;
            ShowEffect();
            Invoke("SpeedDown", mySkill.time);
        }

        private void ShowEffect()
        {
            BaseEffect effect = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(effectPrefab.id);
            if (effect != null)
            {
                effect.liveTime = mySkill.time;
                effect.myTransform.position = transform.position;
                float region = mySkill.region;
                if (effect.myTransform.localScale.x != region)
                {
                    effect.myTransform.localScale = new Vector3(region, region, region);
                }
                effect.Init();
            }

        }

        private void SpeedDown()
        {
            foreach (BaseUnit b in listAttacker)
            {
                b.attackSpeed = b.maxAttackSpeed;
                b.SetAttackAnimationSpeed(1f);
            }
            // Units entering during the remaining wait are left at normal speed.
            ratio = 1f;
            Invoke("Hide", 1f);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit u = (BaseUnit)other.GetComponent(typeof(BaseUnit));

            if (u != null && !(u is BaseEnemy))
            {
                // Each entry multiplies the current value, so a unit entering again before leaving
                // is scaled again. Exit and SpeedDown restore maxAttackSpeed rather than dividing
                // back out.
                u.attackSpeed *= ratio;

                u.SetAttackAnimationSpeed(1f / ratio);
                listAttacker.Add(u);
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            BaseUnit u = (BaseUnit)other.GetComponent(typeof(BaseUnit));

            if (u != null)
            {
                // Exit resets any BaseUnit, enemies included, to max attack speed and removes one
                // list entry.
                u.attackSpeed = u.maxAttackSpeed;
                u.SetAttackAnimationSpeed(1);
                listAttacker.Remove(u);
            }

        }
    }
}
