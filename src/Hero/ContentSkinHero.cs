/*
 * Drives the hero skin tab: SetData fills a pooled list of skin items from the hero prefab's skin
 * list, and each item reports its state through OnChange when toggled on. OnChange stores that
 * state and decides whether the buy or the select button is visible; both buttons act on the
 * stored state and call OnChange again to refresh the buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Hero
{
    using Data;

    /// <summary>
    /// State reported by a skin item when it is toggled on and stored as the current selection.
    /// </summary>
    public class ContentSkinData
    {
        public int idHero;
        public int indexSkin;
        public bool isLock;
        public bool isOwner;
    }

    public class ContentSkinHero : MonoBehaviour
    {
        public ToggleGroup toggleGroup;
        public SkinHeroItemUI skinPrefab;
        public GameObject layout;
        public HeroScene heroScene;

        public Button btnBuySkin;
        public Button btnSelectSkin;

        private List<SkinHeroItemUI> listUI;
        private Data.HeroItem data;

        /// <summary>
        /// Last state passed to OnChange; both button handlers read it, so a skin must have been
        /// toggled on before either is pressed.
        /// </summary>
        private ContentSkinData dataCallback;


        #region Outside Event
        public void SetData(Data.HeroItem data)
        {
            this.data = data;
            // A null hero stores null and leaves the item list unchanged.
            if (data == null)
                return;

            if (listUI == null)
                listUI = new List<SkinHeroItemUI>();
            var hero = Resources.Load<Unit.BaseHero>(Constant.PrefabPath.Hero(data.Id));
            // A missing hero prefab counts as zero skins, so the second loop hides every existing
            // item.
            int count = hero != null ? hero.listSkins.Count : 0;
            for (int i = 0; i < count; i++)
            {
                // Items are created only when the pool is too short and are never destroyed;
                // extras past count are hidden instead.
                if (listUI.Count <= i)
                    listUI.Add(GlobalFunction.AddChildren(skinPrefab, layout));
                listUI[i].gameObject.SetActive(true);
                listUI[i].SetData(hero.listSkins[i], data, toggleGroup, OnChange);
            }
            for (int i = count; i < listUI.Count; i++)
                listUI[i].gameObject.SetActive(false);
        }

        public void OnChange(ContentSkinData data)
        {
            dataCallback = data;
            btnSelectSkin.gameObject.SetActive(data.isOwner || data.isLock);
            // Buy shows whenever select is not active in the hierarchy, so exactly one of the two
            // is visible at this point.
            btnBuySkin.gameObject.SetActive(!btnSelectSkin.gameObject.activeInHierarchy);

            if (this.data.GetSkinSelect() == data.indexSkin)
            {
                // Hidden afterwards for the skin already in use; buy stays hidden because it was
                // decided from the earlier state.
                btnSelectSkin.gameObject.SetActive(false);
            }
        }

        #endregion

        #region Inside Event

        public void OnClickBtnBuySkin()
        {
            GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("popup/require_buy_skin"), result =>
            {
                UpdateData(result);
            });
        }

        public void OnClickBtnSelectSkin()
        {
            data.UpdateSelectSkin(dataCallback.indexSkin);
            // Re-running OnChange hides the select button now that this skin is the selected one.
            OnChange(dataCallback);
        }

        /// <summary>
        /// Marks the skin bought only when the player confirms the popup, then refreshes the
        /// buttons for the now owned skin.
        /// </summary>
        private void UpdateData(bool result)
        {
            if (result)
            {
                data.UpdateBuySkin(dataCallback.indexSkin);
                dataCallback.isOwner = true;
                OnChange(dataCallback);
            }
        }

        private void OnTabbarChanged(int index)
        {
            var data = Data.BaseUser.Instance.InfoData.Heros[heroScene.idHero];
            SetData(data);
        }
        #endregion
    }

}
