/*
 * Jarvan's on-attack passive subscribes to the hero's OnAttack at Start, if it is ready then. Each
 * attack spawns the linked ready-skill carrying mySkill.value percent of that attack's damage. The
 * area goes on the hero's current target when there is one, otherwise on the event's target. That
 * current target is placed in the area's victim list before Init.
 */
using UnityEngine;
using Unit;

namespace Skill
{
    public class JarvanSkill1 : BaseSkillHero
    {
        public BaseSkillHero JarvanReadySkill1;

        public override void SetData(int level)
        {
            base.SetData(level);
            id = JarvanReadySkill1.id;
        }

        public override void Start()
        {
            base.Start();
            // The subscription is made only at Start; becoming ready later does not add it.
            if (IsReady)
            {
                myHero.OnAttack += HandleOnAttack;
            }
        }

        void HandleOnAttack(float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if (IsReady)
            {
                // Value 30 and a 200-damage attack give 30 / 100 * 200 = 60.
                float value = mySkill.value / 100 * damage;
                if (target != null)
                {
                    DealDamage(value, target.myTransform.position);
                }
            }
        }

        void DealDamage(float damage, Vector3 position)
        {
            if (myHero.target != null)
            {
                position = myHero.target.transform.position;
            }
            BaseSkillHero skillEffect = (BaseSkillHero)SingletonMonoBehaviour<SkillHeroSpawner>.Instance.GetSkill(JarvanReadySkill1.id);
            if (skillEffect != null)
            {
                skillEffect.mySkill.region = mySkill.region;
                skillEffect.mySkill.value = damage;
                skillEffect.transform.position = position;
                skillEffect.myHero = myHero;
                // Clearing first stops a pooled area from keeping victims from an earlier use.
                skillEffect.victim.Clear();
                if (myHero.target != null)
                {
                    skillEffect.victim.Add(myHero.target);
                }
                if (skillEffect != null)
                {
                    skillEffect.Init();
                }
            }
        }
    }
}
