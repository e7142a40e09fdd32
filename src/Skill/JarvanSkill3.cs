/*
 * PlaySkill triggers the PASSIVE2 animation and starts the cooldown. The public ReadySkill3 spawns
 * the linked ready-skill two attack distances ahead of the hero, on the side it faces, and copies
 * in region, value and time. It then clears the hero's skill-animation flag.
 */
using UnityEngine;
using DG.Tweening;
using Unit;

namespace Skill
{
    public class JarvanSkill3 : BaseSkillHero
    {
        public BaseSkillHero jarvanReadySkill3;

        public override void SetData(int level)
        {
            base.SetData(level);
            id = jarvanReadySkill3.id;
        }

        public override void PlaySkill()
        {
            base.PlaySkill();
            myHero.SetTriggerAnim(ConstantAnim.PASSIVE2);
            StartCooldown();
        }

        public void ReadySkill3()
        {
            BaseSkillHero skillEffect = (BaseSkillHero)SingletonMonoBehaviour<SkillHeroSpawner>.Instance.GetSkill(jarvanReadySkill3.id);
            if (skillEffect != null)
            {
                skillEffect.mySkill.region = mySkill.region;
                Vector3 postion = myHero.myTransform.position;
                // A direction x of exactly 0 counts as facing left: distanceAttack 1.5 then gives
                // x - 3.
                postion.x += myHero.direction.x > 0 ? myHero.distanceAttack * 2 : -myHero.distanceAttack * 2;
                skillEffect.transform.position = postion;
                skillEffect.mySkill.value = mySkill.value;
                skillEffect.mySkill.region = mySkill.region;
                skillEffect.mySkill.time = mySkill.time;
                skillEffect.Init();
            }
            // The flag is cleared even when the spawner returns no object.
            myHero.SetIsAnimSkill(0);
        }
    }
}
