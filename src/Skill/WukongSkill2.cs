/*
 * While ready, this sets the hero's reduceDamage from a percent to a fraction, for example ratio
 * 25 gives 0.25.
 */
using UnityEngine;
using Unit;

namespace Skill
{
    public class WukongSkill2 : BaseSkillHero
    {
        public override void SetData(int level)
        {
            base.SetData(level);
            if (IsReady)
            {
                (myHero as Unit.Wukong).reduceDamage = mySkill.ratio/100;
            }
        }
    }
}
