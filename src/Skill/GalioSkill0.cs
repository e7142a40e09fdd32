/*
 * Galio's first active skill takes the linked ready-skill's id so the spawner hands out that
 * object. PlaySkill triggers the hero's skill animation and, in the same call, spawns that object
 * at the hero's position. Region, value and time are copied into it before its Init runs.
 */
using UnityEngine;
using Unit;
using System.Collections.Generic;
using DG.Tweening;

namespace Skill
{
    public class GalioSkill0 : BaseSkillHero
    {
        public BaseSkillHero galioReadySkill0;

        public override void SetData(int level)
        {
            base.SetData(level);
            // The id is replaced after the base setup, so the spawner lookup uses the
            // ready-skill's id.
            id = galioReadySkill0.id;
        }

        public override void PlaySkill(Vector3 position, List<BaseUnit> targets)
        {
            position.z = myHero.myTransform.position.z;
            if (myHero != null)
            {
                myHero.SetTriggerAnim(ConstantAnim.SKILL0);
                DealDamage();
            }
        }

        void DealDamage()
        {
            // The previous position is pinned to where the hero stands when the area appears.
            myHero.SetPreviousPosition(myHero.myTransform.position);
            BaseSkillHero skillEffect = (BaseSkillHero)SingletonMonoBehaviour<SkillHeroSpawner>.Instance.GetSkill(galioReadySkill0.id);
            if (skillEffect != null)
            {
                skillEffect.mySkill.region = mySkill.region;
                skillEffect.mySkill.value = mySkill.value;
                skillEffect.mySkill.time = mySkill.time;
                skillEffect.transform.position = myHero.myTransform.position;
                skillEffect.myHero = myHero;
                skillEffect.Init();
            }
        }
    }
}
