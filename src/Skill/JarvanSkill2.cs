/*
 * Jarvan's execute passive rolls on each of the hero's attacks while ready. A roll below
 * mySkill.ratio out of 100 deals 100000 direct damage to a target that is not a boss.
 */
using UnityEngine;
using Unit;

namespace Skill
{
    public class JarvanSkill2 : BaseSkillHero
    {
        public override void SetData(int level)
        {
            base.SetData(level);
        }

        public override void Start()
        {
            base.Start();
            // The handler is attached unconditionally, and readiness is checked on each attack
            // instead.
            myHero.OnAttack += HandleOnAttack;
        }

        void HandleOnAttack(float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            
            if (IsReady)
            {
                float ratio = mySkill.ratio;
                // Range(0, 100) yields 0 to 99, so ratio is the percent chance.
                bool isReady = (UnityEngine.Random.Range(0, 100) < (ratio)) ? true : false;
                // Bosses and null targets are skipped even when the roll succeeds.
                if (isReady && target != null && !target.myType.Contains(BaseUnit.UNIT_TYPE.BOSS))
                {
                    target.EventGetAttacked(100000f, BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.MELEE,
                                               myHero, target);
                }
            }
        }
    }
}
