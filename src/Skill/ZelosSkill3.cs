/*
 * Stacks a damage bonus on Zelos for each kill, raising damageAttackBonus by value up to
 * max_value. Kills that add to the stack play one sound. The first kill after the cap plays a
 * different sound once. The hero's death resets both the bonus and that flag.
 */
using Unit;
using UnityEngine;

namespace Skill
{
    //damage bonus stack on kill
    public class ZelosSkill3 : BaseSkillHero
    {
        /// <summary>
        /// Makes sure the capped sound plays once per stack, until death resets it.
        /// </summary>
        bool checkPlaySoundFull;

        public override void SetData(int level)
        {
            base.SetData(level);
            if(IsReady)
            {
                // Removing before adding means repeated SetData calls leave exactly one
                // subscription of each handler.
                myHero.OnKill -= HandleOnKill;
                myHero.OnGetKilled -= HandleOnGetKilled;
                myHero.OnKill += HandleOnKill;
                myHero.OnGetKilled += HandleOnGetKilled;
            }
        }

        void HandleOnGetKilled(float damage, Unit.BaseUnit.DAMAGE_TYPE damageType, Unit.BaseUnit.ATTACK_TYPE attackType, Unit.BaseUnit attacker, Unit.BaseUnit target)
        {
            (myHero as Zelos).damageAttackBonus = 0;
            checkPlaySoundFull = false;
        }

        void HandleOnKill(float damage, Unit.BaseUnit.DAMAGE_TYPE damageType, Unit.BaseUnit.ATTACK_TYPE attackType, Unit.BaseUnit attacker, Unit.BaseUnit target)
        {
            if ((myHero as Zelos).damageAttackBonus < mySkill.max_value)
            {
                // With value 5 and max_value 12, kills take the bonus 0 to 5 to 10 to 12, the last
                // step clamped by Mathf.Min. The next kill finds 12, which is not below 12, and
                // plays the capped sound.
                myHero.PlaySkillSound(3, 1);
                (myHero as Zelos).damageAttackBonus = Mathf.Min(mySkill.value + (myHero as Zelos).damageAttackBonus, mySkill.max_value);
            }
            else if(!checkPlaySoundFull)
            {
                checkPlaySoundFull = true;
                myHero.PlaySkillSound(3, 0);
            }
        }
    }
}
