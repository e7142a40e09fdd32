/*
 * Extends the archer tower with a trueshot aura tied to skill index 1. Each upgrade of that skill
 * removes the current aura and, after half a second, spawns a new one at the tower for the new
 * level. Selling the tower also removes the aura.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using Aura;

namespace Unit
{
    public class NightElfTower : ArcherTower
    {

        public TrueshotAura myAura;

        public BaseAura currentAura;

        #region Override method
        public override void InitTower(TowerPointController point)
        {
            base.InitTower(point);

            currentAura = null;
        }

        public override void OnUpgradeSkill(int id)
        {
            base.OnUpgradeSkill(id);
            if (id == 1)
            {
                Timing.RunCoroutine(UpgradeSkill(), Segment.Update);
            }
        }

        public override void OnSell()
        {
            if (currentAura)
            {
                currentAura.DestroyAura();
            }
            base.OnSell();
        }

        #endregion

        #region Function
        IEnumerator<float> UpgradeSkill()
        {
            if (currentAura)
            {
                currentAura.DestroyAura();
            }
            yield return Timing.WaitForSeconds(0.5f);
            Skill.TrueshotAuraSkill s = (Skill.TrueshotAuraSkill)mySkills[1].skill;
            var l = mySkills[1].level;
            TrueshotAura a = (TrueshotAura)AuraSpawner.Instance.GetAura(myAura.id);
            a.myTransform.position = myTransform.position;

            // Aura radius grows with the range bonus; range 3 with a 20 percent bonus gives 3 ×
            // 1.2 = 3.6.
            a.Init(this, maxAttackRange * (s.rangePercentBonus[l]/100f + 1), l, s.critChanceBonus[l], s.rangePercentBonus[l]);
            currentAura = a;
        }
        #endregion
    }
}
