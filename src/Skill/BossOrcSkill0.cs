/*
 * Boss heal skill. A repeating check marks the skill usable while the boss or any unit in its
 * range circle is below a set fraction of its max health. PlaySkill starts the animation and
 * stores the heal targets in the list field. ReadySkill0 later heals each stored unit that is
 * still alive by data.value and shows a heal effect on it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skill
{
    public class BossOrcSkill0 : BaseSkillEnemy
    {
        public Unit.RangeUnit range;

        public Unit.BaseEffect efHealth;

        private bool checkSkill = false;

        private float ratio;

        List<Unit.BaseUnit> list = new List<Unit.BaseUnit>();

        private void Start()
        {
            range.myCircle.radius = data.region;
            // data.ratio is a percentage: 40 gives 0.4, meaning below 40% of max health.
            ratio = (float)data.ratio / 100f;
            CheckReady();
            InvokeRepeating("CheckReady", 0f, 0.3f);
        }

        public override bool CheckCondition()
        {
            return isReady && checkSkill;
        }

        public override void PlaySkill()
        {
            base.PlaySkill();
            enemy.myAnim.SetTrigger(ConstantAnim.SKILL0);

            // The boss joins only when it is below the threshold, while other units join whenever
            // they are missing any health. The loop stops once the list holds more than
            // data.region units, so with a region of 3 at most 4 are kept.
            list.Clear();
            if (enemy.health < enemy.maxHealth * ratio)
            {
                list.Add(enemy);
            }
            for (int j = range.list.Count - 1; j >= 0; j--)
            {
                if (list.Count > data.region)
                {
                    break;
                }
                if (range.list[j].health < range.list[j].maxHealth)
                {
                    list.Add(range.list[j]);
                }
            }
        }

        private void ReadySkill0()
        {
            enemy.PlaySkillSound(0);
            foreach (Unit.BaseUnit item in list)
            {
                if ((item == null) || (item.isDead))
                {
                    continue;
                }

                // Negative DIRECT damage heals: TakeDamage subtracts it without mitigation and
                // caps health at maxHealth.
                item.EventTakeDamage(-data.value, Unit.BaseUnit.DAMAGE_TYPE.DIRECT, Unit.BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, null, item);
                Unit.BaseEffect tmp = Unit.EffectSpawner.Instance.GetEffect(efHealth.id);
                tmp.myTransform.position = item.myTransform.position;
                if (item.myType.Contains(Unit.BaseUnit.UNIT_TYPE.BOSS))
                {
                    tmp.myAnim.SetBool(Animator.StringToHash("isBoss"), true);
                }
                else
                {
                    tmp.myAnim.SetBool(Animator.StringToHash("isBoss"), false);
                }
                tmp.Init();
            }
            // Clearing isAnim lets the boss's Update act again.
            enemy.isAnim = false;
        }

        private void CheckReady()
        {
            if (isReady && checkSkill)
            {
                return;
            }

            if (enemy.health < enemy.maxHealth * ratio)
            {
                checkSkill = true;
                return;
            }

            foreach (Unit.BaseUnit item in range.list)
            {
                if (item && item.health < item.maxHealth * ratio)
                {
                    checkSkill = true;
                    return;
                }
            }

            checkSkill = false;
        }
    }
}
