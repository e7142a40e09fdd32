/*
 * PlaySkill stores the point, triggers the animation and sound, and 0.25 s later ReadySkill0 plays
 * a dust effect at the hero's skill point, mirrored to its facing. Half a second after that,
 * IReadySkill spawns mySkill.value clones near the point. Each clone is bound to the caster as
 * owner, loses control and skills, follows within mySkill.range, dies after mySkill.time, and gets
 * a 3-second effect.
 */
using UnityEngine;
using Unit;
using System.Collections.Generic;

namespace Skill
{
    public class WukongSkill0 : BaseSkillHero
    {
        public Unit.BaseEffect effect;
        public Unit.BaseEffect effectDust;
        Vector3 position;

        public override void PlaySkill(Vector3 position, List<BaseUnit> targets)
        {
            base.PlaySkill(position, targets);
            myHero.SetTriggerAnim(ConstantAnim.SKILL0);
            this.position = position;
            myHero.PlaySkillSound(0);
            Invoke("ReadySkill0", 0.25f);
        }

        private void ReadySkill0()
        {
            Unit.BaseEffect e = SingletonMonoBehaviour<Unit.EffectSpawner>.Instance.GetEffect(effectDust.id);
            e.myTransform.position = ((Unit.Wukong)myHero).skillPoint.position;
            Vector3 scale = e.myTransform.localScale;
            scale.x = myHero.isFlip ? -1 : 1;
            Vector3 pos = e.myTransform.position;
            // Unflipped gives scale x 1 and a shift of -0.45; flipped gives -1 and +0.45.
            pos.x += myHero.isFlip ? 0.45f : -0.45f;
            e.myTransform.localScale = scale;
            e.myTransform.position = pos;
            e.Init();
            
            Invoke("IReadySkill", 0.5f);
        }

        private void IReadySkill()
        {
            // Clones land in a square of ±0.5 around the stored point.
            float radius = 0.5f;
            for (int i = 0; i < mySkill.value; i++)
            {
                Wukong u = SingletonMonoBehaviour<HeroSpawner>.Instance.GetHero(-100) as Wukong;
                // With no pooled clone (id -100), a fresh hero of the caster's id is initialised
                // with true; reused clones get false.
                if (!u)
                {
                    u = SingletonMonoBehaviour<HeroSpawner>.Instance.GetHero(myHero.id) as Wukong;
                    u.gameObject.SetActive(true);
                    u.transform.position = position + new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0);
                    u.InitHero(true);
                }
                else
                {
                    u.gameObject.SetActive(true);
                    u.transform.position = position + new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0);
                    u.InitHero(false);
                }
                // -100 marks a clone, and stats are scaled only when a hero first becomes one, so
                // reuse does not shrink it again. Ratio 40 gives a factor of 0.4.
                if (u.id != -100)
                {
                    u.id = -100;
                    u.SetReduceData(mySkill.ratio / 100);
                }
                u.myRenderer.material = u.material;
                u.owner = myHero as Unit.Wukong;
                u.SetCloneHero();
                u.SetMoveToOwner(mySkill.range);
                u.SetLiveTime(mySkill.time);
                Unit.BaseEffect e = SingletonMonoBehaviour<Unit.EffectSpawner>.Instance.GetEffect(effect.id);
                e.liveTime = 3;
                e.myTransform.position = u.transform.position;
                e.Init();
            }
        }
    }
}
