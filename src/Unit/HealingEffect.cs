/*
 * Heal-over-time effect: once accepted, it heals healPerSec every second, starting after one
 * second, by sending negative direct damage to the target.
 */
using UnityEngine;
namespace Unit
{
    public class HealingEffect : DynamicEffect
    {
        public float healPerSec;
        public Bullet.HealingWard myWard;
        public override void Init()
        {
            base.Init();
            if (isAcceptable)
            {
                InvokeRepeating("Heal", 1f, 1f);
            }
        }
        void Heal()
        {
            // Dead or full-health targets are skipped, so no heal and no animation happen on that
            // tick.
            if (!target.isDead && target.health < target.maxHealth)
            {
                target.EventTakeDamage(-healPerSec, BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, null, target);
                myAnim.SetTrigger(Animator.StringToHash("idle"));
            }
        }
    }
}
