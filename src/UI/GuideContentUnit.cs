/*
 * Detail panel for the guide. SetData builds the item tiles, wires each one's callback and toggle
 * group to this panel, and selects the first entry. OnSelectUnit then fills stat rows, icon, name,
 * description and skill text for the chosen enemy or tower. Awake caches the localized speed and
 * range words that the Get*Text helpers return, so it must run before any selection.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LocalData;

namespace UI
{
    public class GuideContentUnit : Content.BaseContentUI
    {
        public Text lbHp;
        public Text lbAtk;
        public Text lbDef;
        public Text lbRes;
        public Text lbMoveSpd;
        public Text lbAtkSpd;
        public Text lbRange;
        public Text lbName;
        public Text lbDescription;
        public Text lbSkill;
        public Image img;
        
        public string m_fast;
        public string m_medium;
        public string m_slow;
        
		public string m_short;
		public string m_long;
        public string m_melee;

		public ToggleGroup toggleGroup;

        public void Awake()
        {
            m_fast = GlobalFunction.GetText("gameplay/fast");
            m_medium = GlobalFunction.GetText("gameplay/medium");
            m_slow = GlobalFunction.GetText("gameplay/slow");

            m_short = GlobalFunction.GetText("gameplay/short");
            m_long = GlobalFunction.GetText("gameplay/long");
            m_melee = GlobalFunction.GetText("gameplay/melee");
        }

        public void OnSelectUnit(object obj, int dataIndex)
		{
			BaseUnitData data = obj as BaseUnitData;
			// Stats are truncated to int for display, so a health of 99.9 shows as 99.
			int health = (int)data.Health;
			int minDamage = (int)data.MinDamage;
			int maxDamage = (int)data.MaxDamage;
            int minRangedDamage = (int)data.MinRangedDamage;
            int maxRangedDamage = (int)data.MaxRangedDamage;
			int armor = (int)data.Armor;
			int resistance = (int)data.Resistance;
            float moveSpeed = data.MoveSpeed;
            float attackSpeed = data.AttackSpeed;

            // Each stat row is hidden when its value is not positive. The text is written only if
            // the row is active in the hierarchy, so an inactive ancestor leaves the old text in
            // place.
            lbHp.transform.parent.gameObject.SetActive(health > 0);
            if (lbHp.transform.parent.gameObject.activeInHierarchy)
            {
                lbHp.text = health.ToString();
            }
                
            lbAtk.transform.parent.gameObject.SetActive((minDamage > 0 || minRangedDamage > 0));
            if (lbAtk.transform.parent.gameObject.activeInHierarchy)
            {
                // Melee values are preferred and ranged values fill in where melee is zero. Melee
                // 0–0 with ranged 12–18 shows "12-18", and min 5 with max 0 and ranged max 9 shows
                // "5-9".
                lbAtk.text = (minDamage > 0 ? minDamage.ToString() : minRangedDamage.ToString()) + "-" + (maxDamage > 0 ? maxDamage.ToString() : maxRangedDamage.ToString());
            }
                
            lbDef.transform.parent.gameObject.SetActive(armor > 0);
            if (lbDef.transform.parent.gameObject.activeInHierarchy)
            {
                lbDef.text = armor.ToString();
            }
                
            lbRes.transform.parent.gameObject.SetActive(resistance > 0);
            if (lbRes.transform.parent.gameObject.activeInHierarchy)
            {
                lbRes.text = resistance.ToString();
            }

            lbMoveSpd.transform.parent.gameObject.SetActive(moveSpeed > 0);
            if (lbMoveSpd.transform.parent.gameObject.activeInHierarchy)
            {
                lbMoveSpd.text = GetMoveText(moveSpeed);
            }

            lbAtkSpd.transform.parent.gameObject.SetActive(attackSpeed > 0);
            if (lbAtkSpd.transform.parent.gameObject.activeInHierarchy)
            {
                lbAtkSpd.text = GetAttackSpeedText(attackSpeed);
            }

            string skillName = string.Empty;
            string desc = string.Empty;
            string name = string.Empty;

            if (data is BaseEnemyData)
            {
                // Enemies have no range row.
                lbRange.transform.parent.gameObject.SetActive(false);
                img.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.GuideEnemyIcon(data.Id));
                skillName = GlobalFunction.GetText("gameplay/enemy_skill_" + data.Id);
                desc = GlobalFunction.GetText("gameplay/enemy_details" + data.Id);
                name = GlobalFunction.GetText("gameplay/enemy_name" + data.Id);
            }
            else if (data is BaseTowerData)
            {
                BaseTowerData tower = data as BaseTowerData;

                lbRange.transform.parent.gameObject.SetActive(tower.AttackRange > 0);
                if (lbRange.transform.parent.gameObject.activeInHierarchy)
                {
                    lbRange.text = GetRangeText(tower.AttackRange);
                }
                
                img.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.GuideTowerIcon(tower.Id, tower.Level + tower.Branch));
                // The skill key adds 1 to the level only when Branch is 1, the image and
                // description use Level + Branch, and the name uses Level alone. Level 3 with
                // Branch 1 reads skill keys _4_0 and _4_1, image and description level 4, and name
                // _3.
                int level = tower.Level;
                if (tower.Branch == 1)
                {
                    level += 1;
                }
                string skill1 = GlobalFunction.GetText("gameplay/tower_skill_name_" + tower.Id + "_" + level + "_0");
                string skill2 = GlobalFunction.GetText("gameplay/tower_skill_name_" + tower.Id + "_" + level + "_1");
                name = GlobalFunction.GetText("gameplay/tower_name_" + tower.Id + "_" + tower.Level);
                if (!string.IsNullOrEmpty(skill1) || !string.IsNullOrEmpty(skill2))
                {
                    // When only one skill is present, the result keeps the comma, as in "Burn,".
                    skillName += skill1 + "," + skill2;
                }
                desc = GlobalFunction.GetText("gameplay/tower_description_" + tower.Id + "_" + (tower.Level + tower.Branch));
            }
            else
            {
                // Any other data type leaves the stat rows as set above and clears the image and
                // the texts.
                img.sprite = null;
            }

            lbDescription.text = desc;
            lbSkill.text = skillName;
            lbName.text = name;
        }

        public string GetMoveText(float value)
        {
            // Speeds of 3 or more are fast, 1.5 up to 3 is medium and anything lower is slow, so 2
            // reads as medium.
            if (value >= 3)
            {
                return m_fast;
            }
            else if (value >= 1.5f)
            {
                return m_medium;
            }
            return m_slow;
        }

        public string GetAttackSpeedText(float value)
        {
            // The scale is reversed because a larger value means slower attacks: 0.8 is fast, 1.2
            // medium and 2.5 slow.
            if (value >= 2)
            {
                return m_slow;
            }
            else if (value >= 1)
            {
                return m_medium;
            }

            return m_fast;
        }

        public string GetRangeText(float value)
        {
            // A range of 3.5 or more is long, 2.8 up to 3.5 medium, 0.5 up to 2.8 short, and below
            // 0.5 melee, so 3.0 reads as medium.
            if (value >= 3.5f)
            {
                return m_long;
            }
            else if (value >= 2.8f)
            {
                return m_medium;
            }
            else if(value >= 0.5)
            {
                return m_short;
            }

            return m_melee;
        }

        public override void SetData(System.Collections.IList list)
        {
            base.SetData(list);
            for (int i = 0; i < listItemUI.Count; i++)
            {
                // Tiles that are not GuideUnitItemUI are skipped, so only guide tiles report
                // selections here.
                GuideUnitItemUI itemUI = listItemUI[i] as GuideUnitItemUI;
                if (itemUI != null)
                {
                    itemUI.callback = OnSelectUnit;
                    itemUI.toggle.group = toggleGroup;
                }
            }

            // Selecting index 0 makes the panel open on the first unit's details.
            Select(0, false, 0.5f);
        }
    }
    
}
