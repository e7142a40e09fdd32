/*
 * Passive area strike. Every hero attack has a mySkill.ratio percent chance to arm the skill by
 * setting _isReady. PlaySkill fires the PASSIVE1 animation. ReadySkill2 hits each living,
 * non-flying unit in range with magic damage and then disarms the skill.
 */
using Unit;
using UnityEngine;

namespace Skill
{
    //area damage on attack
    public class ZelosSkill2 : BaseSkillHero
    {
        public RangeUnit range;
        int random;

        public override void SetData(int level)
        {
            base.SetData(level);
            if(IsReady)
            {
                range.gameObject.SetActive(true);
                range.myCircle.radius = mySkill.region;
                myHero.OnAttack -= HandleOnAttack;
                myHero.OnAttack += HandleOnAttack;
            }
            else
            {
                range.gameObject.SetActive(false);
            }
        }

        public override void PlaySkill()
        {
            base.PlaySkill();
            myHero.myAnim.SetTrigger(ConstantAnim.PASSIVE1);
        }

        void ReadySkill2()
        {
            myHero.PlaySkillSound(2);
            // Rolled once per strike, so every target in range takes the same amount.
            float damage = Random.Range(myHero.minDamage, myHero.maxDamage + 1);
            for (int i = 0; i < range.list.Count; i++)
            {
                if (!range.list[i].isDead && !range.list[i].myType.Contains(BaseUnit.UNIT_TYPE.FLY))
                {
                    // A negative roll is clamped to 0, so each target takes at least
                    // mySkill.value.
                    if (damage < 0) damage = 0;
                    range.list[i].EventGetAttacked(damage + mySkill.value, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, myHero, range.list[i]);
                }
            }
            myHero.SetIsAnimSkill(0);
            _isReady = false;
        }

        void HandleOnAttack(float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            random = Random.Range(0, 100);
            // A skill that is already armed is not rolled again until ReadySkill2 clears it.
            if (random < mySkill.ratio && !_isReady)
            {
                _isReady = true;
            }
        }
    }
}
