/*
 * SetData sizes the range circle to mySkill.range and, when ready, hooks the enter and exit events
 * and restarts a resync coroutine. Each enemy entering while fewer than 10 are listed adds
 * mySkill.value to armor and resistance, and each enemy leaving subtracts it. Every 10 s the
 * coroutine resets both to their max plus count times value, capped at max_value.
 */
using UnityEngine;
using System.Collections;
using Unit;
using System.Collections.Generic;

namespace Skill
{
    public class WukongSkill3 : BaseSkillHero
    {
        public RangeUnit range;
        Coroutine playSkillRoutine;
        public override void SetData(int level)
        {
            base.SetData(level);
            if (range.myCircle.radius != mySkill.range)
            {
                range.myCircle.radius = mySkill.range;
            }

            if (IsReady)
            {
                // Handlers and the resync coroutine are replaced on every SetData call while ready,
                // so level-ups keep a single subscription and coroutine.
                range.EnemyInRange -= HandleEnemyInRange;
                range.EnemyOutRange -= HandleEnemyOutRange;
                range.EnemyInRange += HandleEnemyInRange;
                range.EnemyOutRange += HandleEnemyOutRange;
                range.gameObject.layer = ConstantLayer.enemy_only;
                if (playSkillRoutine != null)
                {
                    StopCoroutine(playSkillRoutine);
                }
                playSkillRoutine = StartCoroutine(IPlaySkill());
            }
            else
            {
                range.gameObject.layer = ConstantLayer.nothing;
            }
        }

        /// <summary>
        /// Leaving subtracts without the count check used on entry; the next resync recomputes both
        /// values.
        /// </summary>
        void HandleEnemyOutRange(BaseUnit obj)
        {
            {
                myHero.armor -= mySkill.value;
                myHero.resistance -= mySkill.value;
            }
        }

        void HandleEnemyInRange(BaseUnit obj)
        {
            if (range.list.Count < 10)
            {
                myHero.armor += mySkill.value;
                myHero.resistance += mySkill.value;
            }
        }

        IEnumerator IPlaySkill()
        {
            while(true)
            {
                yield return new WaitForSeconds(10);
                // 4 enemies at value 5 with max_value 15 gives 20, capped to 15.
                float bonus = range.list.Count * mySkill.value;
                bonus = Mathf.Min(bonus, mySkill.max_value);
                myHero.armor = myHero.maxArmor + bonus;
                myHero.resistance = myHero.maxResistance + bonus;
            }
        }
    }
}
