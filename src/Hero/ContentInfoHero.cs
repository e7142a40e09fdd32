/*
 * Fills the hero detail panel with the selected hero's combat stats. Localized speed and range
 * words are loaded on enable for GetRangeText. SetData reads the hero's current level from the
 * user's saved heroes and the hero upgrade level. It then asks the hero data for each total stat
 * and writes each one as two-decimal text. OnTabbarChanged reloads the hero's local data by
 * heroScene.idHero, refreshes the labels and posts the skill-point badge.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using LocalData;

namespace Hero
{
    public class ContentInfoHero : MonoBehaviour
    {

        public Text lbHp, lbAtkMax, lbDef, lbRes, lbMoveSpd, lbAtkSpd, lbCritRate, lbHpRegen, lbCritDamage, lbLifeSteal;
        public HeroScene heroScene;
        private HeroItem data;
        [HideInInspector]
        public string m_fast, m_medium, m_slow, m_short, m_long, m_melee;

        public void OnEnable()
        {
            m_fast = GlobalFunction.GetText("gameplay/fast");
            m_medium = GlobalFunction.GetText("gameplay/medium");
            m_slow = GlobalFunction.GetText("gameplay/slow");
            m_short = GlobalFunction.GetText("gameplay/short");
            m_long = GlobalFunction.GetText("gameplay/long");
            m_melee = GlobalFunction.GetText("gameplay/melee");
        }

        public void SetData(BaseHeroData data)
        {
            // With no hero data every label shows "0.00" and this.data is left unchanged.
            if (data == null)
            {
                this.lbHp.text = this.lbAtkMax.text = this.lbDef.text = this.lbRes.text = this.lbMoveSpd.text = this.lbAtkSpd.text = this.lbCritRate.text = this.lbHpRegen.text = this.lbCritDamage.text = this.lbLifeSteal.text = "0.00";
                return;
            }
            BaseHeroData d = data.UpgradeLevelData;

            // The level comes from the player's saved hero, not from the static data passed in, so
            // both must exist for heroScene.idHero.
            this.data = BaseUser.Instance.InfoData.Heros[heroScene.idHero];
            var upgradeLevel = BaseUser.Instance.InfoData.GetLevelUpgrade(UpgradeType.Hero);
            var curLevel = this.data.Level;

            var hp = data.GetTotalHealth(curLevel, upgradeLevel);
            var minRangeDmg = data.GetTotalMinRangeDamage(curLevel, upgradeLevel);
            var maxRangeDmg = data.GetTotalMaxRangeDamage(curLevel, upgradeLevel);
            var minDmg = data.GetTotalMinDamage(curLevel, upgradeLevel);
            var maxDmg = data.GetTotalMaxDamage(curLevel, upgradeLevel);
            var def = data.GetTotalArmor(curLevel, upgradeLevel);
            var res = data.GetTotalResistance(curLevel, upgradeLevel);
            var moveSpd = data.GetTotalMoveSpeed(curLevel, upgradeLevel);
            var attackSpd = data.GetTotalAttackSpeed(curLevel, upgradeLevel);
            // Chance is turned into a whole percent before formatting; for example, 0.153 becomes
            // 15.3, then 15, shown as "15.00".
            var critRt = Mathf.Round(data.GetTotalCritChance(curLevel, upgradeLevel) * 100);
            var hpRegen = data.GetTotalRegentRate(curLevel, upgradeLevel);
            var critPerc = data.GetTotalCritDamage(curLevel, upgradeLevel) * 100;
            var lifeSteelPerc = data.GetTotalLifeSteal(curLevel, upgradeLevel) * 100;

            this.lbHp.text = string.Format("{0:F2}", hp);


            // Ranged damage is used when above zero, otherwise melee. The pair is joined into a
            // string first, so F2 does not apply and the values show in default float form, such
            // as "12-18".
            this.lbAtkMax.text = string.Format("{0:F2}",
                (minRangeDmg > 0 ? minRangeDmg : minDmg) + "-" + (maxRangeDmg > 0 ? maxRangeDmg : maxDmg));
            this.lbDef.text = string.Format("{0:F2}", def);
            this.lbRes.text = string.Format("{0:F2}", res);
            this.lbMoveSpd.text = string.Format("{0:F2}", GetMoveText(moveSpd));
            this.lbAtkSpd.text = string.Format("{0:F2}", GetAttackSpeedText(attackSpd));
            this.lbCritRate.text = string.Format("{0:F2}", critRt);
            this.lbHpRegen.text = string.Format("{0:F2}", hpRegen);
            this.lbCritDamage.text = string.Format("{0:F2}", critPerc);
            this.lbLifeSteal.text = string.Format("{0:F2}", lifeSteelPerc);
        }

        public float GetMoveText(float value)
        {
            return value;
        }

        /// <summary>
        /// Turns the delay between attacks into attacks per second; for example, 0.5 becomes 2, and
        /// zero or negative delays show as 1.
        /// </summary>
        public float GetAttackSpeedText(float value)
        {
            if (value > 0f)
            {
                return 1 / value;
            }
            else
            {
                return 1f;
            }
        }

        public string GetRangeText(float value)
        {
            // Thresholds are checked from longest down, so 3.0 gives medium and 0.4 gives melee.
            if (value >= 3.5f)
            {
                return m_long;
            }
            else if (value >= 2.8f)
            {
                return m_medium;
            }
            else if (value >= 0.5f)
            {
                return m_short;
            }

            return m_melee;
        }

        void OnTabbarChanged(int index)
        {
            var d = Data.BaseData.Instance.GetLocalData<LocalData.BaseHeroData>(LocalDataType.Hero, this.heroScene.idHero);
            this.SetData(d);

            // Read again here because SetData returns early on null data without setting
            // this.data, and the badge needs the skill points.
            this.data = BaseUser.Instance.InfoData.Heros[this.heroScene.idHero];

            NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.HeroSkill, this.data.GetPointSkill());
        }
    }
}
