/*
 * Scroller cell for one hero: shows icon, level, lock state, skill badge and a selected marker.
 * One SetData overload binds it for HeroScene and another for the rune hero list; each subscribes
 * the cell to that owner's selection event so it can mark or unmark itself. Clicks go back through
 * the OnSelect delegate with the hero id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Data;

namespace Hero
{
    public class HeroItemUI : EnhancedScrollerCellView
    {
        public Image img;
        public Text lbLevel;
        public Image imgLock;
        [HideInInspector]
        public Action<int> OnSelect;
        [HideInInspector]
        public HeroItem data;
        public Material matGray;
        public Image ImgBadge;
        public Button btn;
        /// <summary>
        /// Marker shown only on the cell whose hero is selected.
        /// </summary>
        public GameObject IsSelectedGo;

        public void SetData(HeroItem data, Sprite icon, Action<int> OnSelect, HeroScene heroScene, int heroIdSelect)
        {
            this.data = data;
            // A null hero leaves the visuals and subscriptions from the previous bind untouched.
            if (data == null)
            {
                return;
            }
            this.OnSelect = OnSelect;
            img.sprite = icon;
            lbLevel.text = data.Level.ToString();
            // The lock image shows while Unlock is zero or below.
            imgLock.gameObject.SetActive(data.Unlock <= 0);
            UpdateBadge(data.GetPointSkill());
            IsSelectedGo.SetActive(data.Id == heroIdSelect);
            if(heroScene != null)
            {
                // Removing before adding keeps a recycled cell from being subscribed twice to the
                // same scene event.
                heroScene.OnSelectHero -= HandleSelectedHero;
                heroScene.OnSelectHero += HandleSelectedHero;
            }
        }

        internal void SetData(HeroItem data, Action<int> OnSelect, int heroIdSelect, Rune.RuneListHero heroContent)
        {
            this.data = data;
            if (data == null)
            {
                return;
            }
            this.OnSelect = OnSelect;
            img.sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.HeroIcon(data.Id));
            lbLevel.text = data.Level.ToString();
            imgLock.gameObject.SetActive(data.Unlock <= 0);
            // In the rune list, locked heroes cannot be clicked, and the badge is always hidden.
            btn.interactable = data.Unlock > 0;
            UpdateBadge(0);
            IsSelectedGo.SetActive(data.Id == heroIdSelect);

            if (heroContent != null)
            {
                heroContent.OnSelectHero -= HandleRuneSelectedHero;
                heroContent.OnSelectHero += HandleRuneSelectedHero;
            }
        }

        /// <summary>
        /// Marks this cell selected only when its hero matches, refreshing level and lock state,
        /// and unmarks every other cell.
        /// </summary>
        private void HandleRuneSelectedHero(int heroId)
        {

            if (data != null)
            {
                if (data.Id != heroId)
                {
                    IsSelectedGo.SetActive(false);
                }
                else
                {
                    IsSelectedGo.SetActive(true);
                    lbLevel.text = data.Level.ToString();
                    imgLock.gameObject.SetActive(data.Unlock <= 0);
                    UpdateBadge(0);
                }
            }
        }

        public void OnClickBtn()
        {
            if (OnSelect != null)
            {
                // Reports id 0 when no hero is bound.
                OnSelect(data != null ? data.Id : 0);
            }
        }

        void HandleSelectedHero(int heroId)
        {
            if (data != null)
            {
                if (data.Id != heroId)
                {
                    Deselect();
                }
                else
                {
                    Select();
                }
            }
        }

        /// <summary>
        /// Requires a bound hero, since it reads level, lock state and skill points from it.
        /// </summary>
        public void Select()
        {
            IsSelectedGo.SetActive(true);
            lbLevel.text = data.Level.ToString();
            imgLock.gameObject.SetActive(data.Unlock <= 0);
            UpdateBadge(data.GetPointSkill());
        }

        public void Deselect()
        {
            IsSelectedGo.SetActive(false);
        }

        internal void RefreshData()
        {
            if (data != null)
            {
                lbLevel.text = data.Level.ToString();
                imgLock.gameObject.SetActive(data.Unlock <= 0);
            }
        }

        internal void UpdateBadge(int count)
        {
            // The badge shows only for a positive count, so 0 or negatives hide it.
            ImgBadge.gameObject.SetActive(count > 0);
        }
    }
}
