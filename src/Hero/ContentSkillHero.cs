/*
 * Drives the hero skill tab: each skill row found under upgradeContent reports its position
 * through OnChange, which fills the name and details labels for that skill. SetData binds a hero,
 * refreshes every row, the point counter and both buttons, then re-selects the current row so the
 * labels follow. TrainSkill raises the selected skill, recounts points, asks HeroScene to reselect
 * the hero and saves. Reset is paid for in gems through ShopService and then rebinds the same hero
 * through SetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Hero
{
    public class ContentSkillHero : MonoBehaviour
    {
        /// <summary>
        /// Shows the localized name of the selected skill, keyed by hero id and skill position.
        /// </summary>
        public Text lbNameSkill;
        public Text lbDetailsSkill;
        /// <summary>
        /// Shows the hero's unspent skill points.
        /// </summary>
        public Text lbSkillPoint;
        public GameObject upgradeContent;
        public Button btnTrain;
        public Button btnResetSkill;
        public HeroScene heroScene;
        public ToggleGroup group;

        /// <summary>
        /// Skill rows in hierarchy order; a row's position here is the skill index passed to the
        /// hero data and to the text keys.
        /// </summary>
        private List<SkillHeroItemUI> listSkill;
        private Dictionary<int, string> mapDetails = new Dictionary<int, string>();
        private Data.HeroItem data;
        /// <summary>
        /// Position of the selected skill row; kept when the same hero is bound again and reset to
        /// 0 when another hero is bound.
        /// </summary>
        private int indexSkill;
        private int pointCurrent;
        /// <summary>
        /// Gem price checked and sent to ShopService for a reset.
        /// </summary>
        private float gemResetSkill = 50;

        public void Awake()
        {
            listSkill = new List<SkillHeroItemUI>();
            // The true argument also collects rows on inactive objects, so every row gets an index
            // even if its object starts hidden.
            upgradeContent.GetComponentsInChildren(true, listSkill);
            for (int i = 0; i < listSkill.Count; i++)
            {
                listSkill[i].InitData(OnChange, i);
            }
            group.ActiveToggles();
        }

        public void TrainSkill()
        {
            // Nothing is spent once the skill is at MaxLevelSkill; the max-level popup is shown
            // instead.
            if (data.GetSkill(indexSkill).level < Data.BaseData.Instance.configHero.MaxLevelSkill)
            {
                if (indexSkill == 0)
                {
                    int level = data.GetSkill(indexSkill).level;
					// Only the first skill is tied to hero level, through integer division: hero
					// level 8 with skill level 2 gives 4, which blocks, while hero level 10 gives
					// 5 and passes. A skill level of 0 skips the check, which also avoids dividing
					// by zero.
					if (level > 0 && data.Level / level < 5)
					{
						GlobalFunction.ShowNotifyPopup(string.Format(GlobalFunction.GetText(ConstantKey.POPUP_NOTIFY_REQUIRE_LEVEL), data.Level < 5 ? 5 : 10));
						return;
					}
                }
                listSkill[indexSkill].UpgradeSkill();
                // The point count is recomputed by the hero data after the level change, not
                // decremented here.
                pointCurrent = data.UpdatePointSkill();
                // Reselecting the hero through the scene refreshes the scene's labels and notifies
                // its listeners of the new state.
                heroScene.Select(data.Id);
                Data.BaseUser.Instance.InfoData.SaveData();
            }
            else
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("popup/notify_maxlevelskill"));
            }
        }

        public void OnClickBtnResetSkill()
        {
            // With too few gems the player is only offered the gem shop; nothing is sent to
            // ShopService.
            if (Data.BaseUser.Instance.MoneyData.Gem < gemResetSkill)
            {
                GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("popup/require_buygem"), result =>
                {
                    if (result)
                    {
                        GlobalFunction.GoToShop(Constant.CurrencyType.Gem, null);
                    }
                });
            }
            else
            {
                Singleton<Data.ShopService>.Instance.ResetSkill(data.Id, gemResetSkill, result =>
                {
                    if (result)
                    {
                        // Runs only after ShopService reports success; levels are cleared before
                        // SetData so rows and buttons show the returned points.
                        data.ResetAllLevelSkill();
                        SetData(data);
                        // The local gem balance is lowered by 50 here, on top of the service call,
                        // and both user data stores are then saved.
                        Data.BaseUser.Instance.InfoData.AddData(new RewardItemData { Id = 0, Type = (int)Constant.CurrencyType.Gem, Quantity = -50 }, false);
                        Data.BaseUser.Instance.InfoData.SaveData();
                        Data.BaseUser.Instance.MoneyData.SaveData();
                        // Updates the skill badge with the hero's point count after the reset.
                        NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.HeroSkill, data.GetPointSkill());
                    }
                });
            }
        }

        /// <summary>
        /// Called by a skill row when its toggle turns on; requires data to be bound already, since
        /// the text keys and levels come from it.
        /// </summary>
        public void OnChange(int index)
        {
            indexSkill = index;
            lbNameSkill.text = GlobalFunction.GetText("gameplay/hero_nameskill" + data.Id + "_" + index);
            string des = GlobalFunction.GetText("gameplay/hero_skill" + data.Id + "_" + index);
            var dat = Data.BaseData.Instance.GetLocalData<LocalData.BaseHeroData>(Data.LocalDataType.Hero, data.Id);
            mapDetails.Clear();
            if (dat != null)
            {
                var skill = dat.GetSkill(index);
                if (skill != null)
                {
                    // Checks placeholders {0} to {6}: a description of "Deal {0} damage for {2}s"
                    // gets details for 0 and 2 at the skill's current level, and empty strings for
                    // the other five, which string.Format ignores.
                    for (int i = 0; i < 7; i++)
                    {
                        if (des.Contains("{" + i + "}"))
                        {
                            mapDetails[i] = skill.GetDetailsFrom(i, data.GetSkill(index).level);
                        }
                        else
                        {
                            mapDetails[i] = string.Empty;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < 7; i++)
                    {
                        mapDetails[i] = string.Empty;
                    }
                }
                // If GetSkill returns null, every placeholder is filled with an empty string.
                lbDetailsSkill.text = string.Format(des, mapDetails[0], mapDetails[1], mapDetails[2], mapDetails[3], mapDetails[4], mapDetails[5], mapDetails[6]);
            }
            else
            {
                // Without local hero data the details label is blanked rather than showing the raw
                // description.
                lbDetailsSkill.text = string.Empty;
            }
        }

        public void SetData(Data.HeroItem data)
        {
            // The first bind, while this.data is still null, keeps indexSkill at its current
            // value.
            if(this.data != null && this.data.Id != data.Id)
            {
                indexSkill = 0;
            }
            this.data = data;

            for (int i = 0; i < listSkill.Count; i++)
            {
                // Each row gets its icon from a resource path built from hero id and skill
                // position.
                Sprite icon = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.HeroSkillIcon(data.Id, i));
                listSkill[i].SetData(data.GetSkill(i), icon);
            }

            pointCurrent = data.GetPointSkill();
            lbSkillPoint.text = pointCurrent.ToString();
            // Must follow the assignment of this.data, because selecting the row fires OnChange,
            // which reads it.
            listSkill[indexSkill].Select();
            bool isEnableButton = pointCurrent > 0;
            GlobalFunction.SetStateButton(btnTrain, isEnableButton);
            // Reset becomes available when fewer points remain than level minus one: at hero level
            // 5 it is enabled with 3 or fewer unspent points and disabled with 4.
            SetStateButtonReset(btnResetSkill, pointCurrent < this.data.Level - 1);
        }

        private void OnTabbarChanged(int index)
        {
            // Reads the user's hero list at position heroScene.idHero, treating that position as
            // the hero id.
            var data = Data.BaseUser.Instance.InfoData.Heros[heroScene.idHero];
            SetData(data);
            NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.HeroSkill, this.data.GetPointSkill());
        }

		/// <summary>
		/// Greys out a button by hand as well as setting interactable: each child graphic whose
		/// name differs from the button's own gets white or the button's disabled colour, and its
		/// shadows are switched on or off with it.
		/// </summary>
		private void SetStateButtonReset(Button btn, bool interactable)
        {
            btn.interactable = interactable;
            var graphic = btn.GetComponentsInChildren<Graphic>();
            if (graphic != null)
            {
                foreach (var g in graphic)
                {
                    if (!g.name.Equals(btn.name))
                    {
                        g.color = interactable ? Color.white : btn.colors.disabledColor;
                        Shadow[] ss = g.GetComponents<Shadow>();
                        foreach (Shadow s in ss)
                        {
                            s.enabled = interactable;
                        }
                    }
                }
            }
        }
    }
}
