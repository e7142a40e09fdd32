/*
 * Melee soldier with two attacks: a normal hit that deals half the rolled damage, and a bleed hit
 * that deals the full roll and attaches a bleed effect to a target that survives it.
 */
using UnityEngine;

namespace Unit
{
    public class ElfWarrior : Soldier
    {
        public override void Attack()
        {
            if (target)
            {
                // Rolls between minDamage and maxDamage + 1 and clamps at zero; a roll of 10 lands
                // as 5 because this normal attack halves it.
                float damage = UnityEngine.Random.Range(minDamage, maxDamage + 1);
                if (damage < 0)
                    damage = 0;

                EventAttack(damage / 2f, DAMAGE_TYPE.PHYSIC, ATTACK_TYPE.MELEE, this, target);
                SingletonMonoBehaviour<SoundManager>.Instance.PlayBarrackCast();
            }
        }

        public void BleedAttack()
        {
            if (target)
            {
                float damage = UnityEngine.Random.Range(minDamage, maxDamage + 1);
                if (damage < 0)
                    damage = 0;

                EventAttack(damage, DAMAGE_TYPE.PHYSIC, ATTACK_TYPE.MELEE, this, target);

                if (!target.isDead)
                {
                    // Skill slot 0 must hold a BleedSkill at level 0 or more, since its level
                    // indexes the duration and damage arrays; the effect is fully configured
                    // before Init is called.
                    BleedEffect bleed = (BleedEffect)SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(36);
                    bleed.target = target;
                    bleed.liveTime = ((Skill.BleedSkill)myOwnSkill[0].skill).duration[myOwnSkill[0].level];
                    bleed.damageBleed = ((Skill.BleedSkill)myOwnSkill[0].skill).damage[myOwnSkill[0].level];
                    bleed.Init();
                }

                SingletonMonoBehaviour<SoundManager>.Instance.PlayBarrackCast();
            }
        }
    }
}
