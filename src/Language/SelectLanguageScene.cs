/*
 * Lists countries or languages in a scrolling view and reports the choice back through a callback
 * when the scene hides. OnSet stores the data, and OnShow calls LoadUI, which picks the cell
 * prefab for the mode and groups the list into rows. The scroller then asks this class for the row
 * count, the row heights and the cell views. A pick in a cell calls SelectLanguage, which stores
 * the result in param and closes the scene. OnHide hands param to the callback, so a close with no
 * pick or OK passes an empty string.
 */
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace Language
{
    public class SelectLanguageScene : SSController, IEnhancedScrollerDelegate
    {
        public UnityEngine.UI.ToggleGroup toggleGroup;
        public EnhancedScrollerCellView SelectCountryPrefab;
        public EnhancedScrollerCellView SelectLanguagePrefab;
        private EnhancedScrollerCellView cellView;
        public EnhancedScroller scroller;

        public string countryCode;

        List<List<string>> listSplits;
        SelectLanguageData data;
        string param;

        public override void OnSet(object data)
        {
            base.OnSet(data);
            // param is cleared on every set so that a result from an earlier showing is not
            // reported again.
            this.param = string.Empty;
            if (data is SelectLanguageData)
            {
                this.data = data as SelectLanguageData;
            }
        }

        public override void OnShow()
        {
            base.OnShow();
            LoadUI();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // With the delegate cleared, the next LoadUI assigns it again instead of calling
            // ReloadData.
            scroller.Delegate = null;
        }

        public override void OnHide()
        {
            base.OnHide();
            if (this.data != null && this.data.callback != null)
            {
                this.data.callback(this.param);
            }
        }

        void LoadUI()
        {
            if (this.data != null && this.data.list != null)
            {
                if (this.data.type == SelectLanguageType.SetCountry)
                {
                    cellView = SelectCountryPrefab;
                }
                else if (this.data.type == SelectLanguageType.SetLanguage)
                {
                    cellView = SelectLanguagePrefab;
                }
                // Each inner list becomes one scroller cell, and GetCellView passes it with
                // SplitCount to the cell.
                this.listSplits = GlobalFunction.SplitList<string>(this.data.list, this.data.SplitCount);
                if (scroller.Delegate == null)
                {
                    scroller.Delegate = this;
                }
                else
                {
                    scroller.ReloadData();
                }
            }
            else
            {
                // Missing data or a missing list closes the scene at once, and the error popup is
                // shown from the close callback.
                SSSceneManager.Instance.Close(false, () =>
                {
                    GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                });
            }
        }

        public void OnClickBtnOk()
        {
            // countryCode holds the value that SelectLanguage last stored in language mode.
            param = this.countryCode.ToString();
            SSSceneManager.Instance.Close(false, null);
        }

        void SelectLanguage(object country)
        {
            if (this.data.type == SelectLanguageType.SetLanguage)
            {
                try
                {
                    // The argument is cast to LanguageType, and its name is used as the language
                    // code. If this step throws, the code falls back to "EN" and countryCode keeps
                    // its previous value.
                    I2.Loc.LocalizationManager.CurrentLanguageCode = ((LanguageType)country).ToString();
                    this.countryCode = country.ToString();
                }
                catch
                {
                    I2.Loc.LocalizationManager.CurrentLanguageCode = "EN";
                }
                
                param = ((LanguageType)country).ToString();
            }
            
            else if (this.data.type == SelectLanguageType.SetCountry && this.data.callback != null)
            {
                // In country mode the argument is an index into the full list, not into a row.
                // Without a callback, param is left unchanged.
                param = this.data.list[(int)country];
            }
            SSSceneManager.Instance.Close(false, null);

        }

        #region Implement

        /// <summary>
        /// Each row is one cell, so the count is zero until LoadUI has built the rows.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            if (this.listSplits == null)
                return 0;
            return this.listSplits.Count;
        }

        /// <summary>
        /// A row is 80 high for countries and 130 for languages, and 80 for any other case or when
        /// there is no data.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            if (this.data != null)
            {
                if (this.data.type == SelectLanguageType.SetCountry)
                {
                    return 80;
                }
                if (this.data.type == SelectLanguageType.SetLanguage)
                {
                    return 130;
                }
            }
            return 80;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The cell comes from the prefab that LoadUI chose. The image type follows the mode,
            // and SelectLanguage is passed in as the handler for picks.
            LanguageItemUI view = scroller.GetCellView(cellView) as LanguageItemUI;
            var imageType = ImageType.None;
            if (this.data.type == SelectLanguageType.SetCountry)
            {
                imageType = ImageType.Country;
            }
            else if (this.data.type == SelectLanguageType.SetLanguage)
            {
                imageType = ImageType.Language;
            }
            view.SetData(this.listSplits[dataIndex], dataIndex, this.data.SplitCount, imageType, this.SelectLanguage);
            return view;
        }
        #endregion
    }
}
