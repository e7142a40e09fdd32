/*
 * Zelos plays random voice lines on attack and rolls attack damage between min and max, plus a
 * flat damageAttackBonus, clamped at zero. In the skill state, its move animation uses the move
 * bool with the SKILL0_End trigger instead of the base move animation.
 */
using UnityEngine;
using Unit;
using Skill;

namespace Unit
{
    public class Zelos : BaseHero
    {
        public float damageAttackBonus;
        public HeroSound VoiceSound;

        public override void HeroAttack()
        {
            base.HeroAttack();
            PlayVoiceSound();
        }

        public void PlayVoiceSound()
        {
            if (Random.Range(0, 100) < VoiceSound.ratio)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(VoiceSound.Audios[Random.Range(0, VoiceSound.Audios.Length)]);
            }
        }
        public override void Attack()
        {
            if (target)
            {
                // Float Range is inclusive, so the +1 lets damage reach one above max: min 10 and
                // max 20 give 10–21, and a bonus of -5 shifts that to 5–16.
                float dame = Random.Range(minDamage, maxDamage + 1);
                dame += damageAttackBonus;
                if (dame < 0)
                {
                    dame = 0;
                }
                EventAttack(dame, DAMAGE_TYPE.PHYSIC, ATTACK_TYPE.MELEE,
                                            this, target);
            }

            // The sound and the deal-damage hook run even when there is no target.
            PlayAttackSound();
            HeroDealDamageAttack();
        }

        public override void SetMoveAnim(MoveType moveType, StateUnit stateUnit)
        {
            if (stateUnit == StateUnit.SKILL)
            {
                SetBoolAnim(ConstantAnim.BOOL_MOVE, true);
                SetTriggerAnim(ConstantAnim.SKILL0_End);
            }
            else
            {
                base.SetMoveAnim(moveType, stateUnit);
            }            
        }
    }
}
