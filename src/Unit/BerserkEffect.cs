/*
 * A timed berserk buff raises a unit's melee and ranged damage and its attack rate, and lowers its
 * armor and resistance. All amounts are scaled from the unit's own stats at Init. The effect sizes
 * its sprite to the unit and hides it on soldiers. Expire undoes each change with the stored
 * amounts.
 */
using UnityEngine;

namespace Unit
{
public class BerserkEffect : DynamicEffect
    {
        public float damageBonus;
        public float rangeDamageBonus;
        public float speedBonus;
        public float armorPenalty;
        public float resistPenalty;
        public Vector2[] sizes;
        public void Init(BaseUnit target, float damageBonus, float speedBonus, float armorPenalty, float duration)
        {
            this.target = target;   
            this.liveTime = duration;
            // The bonus is the average damage times the factor. For example, min 10, max 20 and
            // factor 0.5 add 7.5 to both ends.
            this.damageBonus = (target.maxDamage + target.minDamage) / 2 * damageBonus;
            this.rangeDamageBonus = (target.maxRangedDamage + target.minRangedDamage) / 2 * damageBonus;
            // With maxAttackSpeed 1 and factor 0.5 this is 0.333. If attackSpeed starts at
            // maxAttackSpeed it falls to 0.667, which is 1 divided by 1.5 and matches the animator
            // multiplier of 1 + 0.5.
            this.speedBonus = target.maxAttackSpeed * speedBonus / (1 + speedBonus);
            this.armorPenalty = target.maxArmor * armorPenalty; 
            // Resistance is cut by the same fraction, armorPenalty, as armor.
            this.resistPenalty = target.maxResistance * armorPenalty;
            base.Init();
    
            if (isAcceptable)
            {
                target.minDamage += this.damageBonus;
                target.maxDamage += this.damageBonus;
                target.minRangedDamage += rangeDamageBonus;
                target.maxRangedDamage += rangeDamageBonus;
                target.attackSpeed -= this.speedBonus;
                // Inside Init, speedBonus here is the raw factor parameter, not the field derived
                // above.
                target.myAnim.SetFloat("attack_speed", 1 + speedBonus);
                target.armor -= this.armorPenalty;
                target.resistance -= resistPenalty;
                // The unit's size value indexes sizes, so the array needs an entry for every size
                // value used.
                myRenderer.size = sizes[(int)target.mySize];
                if (target is Soldier)
                {
                    myRenderer.enabled = false;
                }
                else
                {
                    myRenderer.enabled = true;
                }
            }
        }
    
        public override void Expire()
        {
            target.minDamage -= damageBonus;
            target.maxDamage -= damageBonus;
            target.minRangedDamage -= rangeDamageBonus;
            target.maxRangedDamage -= rangeDamageBonus;
            target.attackSpeed += speedBonus;
            // The animator is set back to normal speed and berserk is set to false, whatever their
            // values were before.
            target.myAnim.SetFloat(Animator.StringToHash("attack_speed"), 1);
            target.myAnim.SetBool(Animator.StringToHash("berserk"), false);
            target.armor += armorPenalty;
            target.resistance += resistPenalty;
            base.Expire();
        }
    }
}
