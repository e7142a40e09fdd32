/*
 * A timed buff adds fixed armor and resistance bonuses while the effect is accepted, and takes the
 * same amounts off when it expires.
 */
using UnityEngine;

namespace Unit
{
public class ArmorUpEffect : DynamicEffect
    {
        public float armorBonus;
        public float resisBonus;
        
        public void Init(BaseUnit target, float duration, float armorBonus, float resisBonus)
        {
            this.target = target;
            liveTime = duration;
            this.armorBonus = armorBonus;
            this.resisBonus = resisBonus;
            base.Init();
    
            // The bonuses are applied only if base.Init accepted the effect.
            if (isAcceptable)
            {
                target.armor += armorBonus;
                target.resistance += resisBonus;
            }
        }

        public override void Expire()
        {
            // Subtracts the values stored at Init, so armorBonus and resisBonus must not change
            // while the effect is active.
            target.armor -= armorBonus;
            target.resistance -= resisBonus;
            base.Expire();
        }
    }
}
