/*
 * While ready, SetData subscribes to damage taken and sizes and enables a range circle to the
 * region. Each hit taken rolls mySkill.ratio percent to set the ready flag. PlaySkill faces the
 * target, triggers PASSIVE0 and a sound, and clears the flag. ReadySkill1 deals magic melee damage
 * of mySkill.value to every non-flying unit in the range list and then clears the hero's
 * skill-animation flag.
 */
using UnityEngine;
using Unit;

namespace Skill
{
    public class WukongSkill1 : BaseSkillHero
    {
        public RangeUnit range;

        public override void SetData(int level)
        {
            base.SetData(level);
            if (IsReady)
            {
                // Subscribed on every SetData call while ready; removing it first keeps a single
                // handler across level-ups.
                myHero.OnTakeDamage -= HandleOnTakeDamage;
                myHero.OnTakeDamage += HandleOnTakeDamage;
                if (range.myCircle.radius != mySkill.region)
                {
                    range.myCircle.radius = mySkill.region;
                }
                range.gameObject.SetActive(true);
            }
            else
            {
                // When not ready, the range is disabled but an earlier subscription stays
                // attached.
                range.gameObject.SetActive(false);
            }
        }

        void HandleOnTakeDamage(float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            // Once set, the flag holds until PlaySkill clears it, so further hits do not reroll.
            if (!_isReady)
                _isReady = Random.Range(0, 100) < mySkill.ratio;
        }

        public override void PlaySkill()
        {
            base.PlaySkill();
            if (myHero.target)
                myHero.UpdateDirection(myHero.target.myTransform.position);
            myHero.SetTriggerAnim(ConstantAnim.PASSIVE0);
            myHero.PlaySkillSound(1);
            _isReady = false;
        }

        private void ReadySkill1()
        {
            foreach (BaseUnit victim in range.list)
            {
                if (!victim.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
                {
                    victim.EventGetAttacked(mySkill.value, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.MELEE,
                                               myHero, victim);
                }
            }

            myHero.SetIsAnimSkill(0);
        }
    }
}
