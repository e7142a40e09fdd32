/*
 * Row for one hero skill: a toggle that reports its skill position through a callback set once by
 * InitData, and a fill image showing the skill's level against MaxLevelSkill. UpgradeSkill raises
 * the bound skill's level directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Hero
{
    using Data;

    public class SkillHeroItemUI : MonoBehaviour
    {
        public Image imgTypeSkill;
        public Image imgSkill;
        public Image imgUpgrade;
        public Toggle toggle;

        private System.Action<int> OnChange;
        private Data.Skill data;
        private int index;

        public void OnToggleChange(bool value)
        {
            if (value)
            {
                // Only the turning-on edge is reported, so switching away from a row sends
                // nothing.
                OnChange(index);
            }
        }

        public void InitData(System.Action<int> OnChange, int index) {
            this.OnChange = OnChange;
            this.index = index;
        }

        public void SetData(Data.Skill data, Sprite img) {
            this.data = data;
            imgSkill.sprite = img;
            // Fill is level over max: level 3 of 10 fills 0.3.
            imgUpgrade.fillAmount = (float)data.level / (float)Singleton<Data.BaseData>.Instance.configHero.MaxLevelSkill;
        }

        public void UpgradeSkill() {
            // Clamped so the level never passes MaxLevelSkill or goes below 0.
            data.level = Mathf.Clamp(data.level + 1, 0, BaseData.Instance.configHero.MaxLevelSkill);
        }

        internal void Select()
        {
            // Turning the toggle off first forces a change, so OnChange fires even when this row
            // was already selected.
            if (toggle.isOn)
            {
                toggle.isOn = false;
            }
            toggle.isOn = true;
        }
    }
}
