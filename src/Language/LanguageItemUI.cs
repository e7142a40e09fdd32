/*
 * Scroller row holding a fixed set of icon buttons; SetData fills them with one row's codes and
 * gives each a global index, and clicks are forwarded through OnSelect.
 */
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Language
{
    public class LanguageItemUI : EnhancedScrollerCellView
    {
        public List<LanguageItemItemUI> listUI;
        /// <summary>
        /// Row position in the scroller, sent when the whole row is clicked.
        /// </summary>
        private int rowIndex;
        /// <summary>
        /// Items per row, used to turn a slot into a global index.
        /// </summary>
        private int numberRowIndex;
        private Action<System.Object> OnSelect;
        public void OnClickBtn()
        {
            if (OnSelect != null)
            {
                // Sends the row index, while the private overload below sends an item index; both
                // go through the same callback.
                OnSelect(rowIndex);
            }
        }

        #region drop
        public void SetData(List<string> countryCodes, int index, int numberIndex, ImageType imgType, Action<System.Object> action)
        {
            rowIndex = index;
            numberRowIndex = numberIndex;
            OnSelect = action;
            // A row is drawn only when it has enough slots; with more codes than slots every slot
            // is hidden.
            if (listUI.Count >= countryCodes.Count)
            {
                for (int i = 0; i < listUI.Count; i++)
                {
                    if (i < countryCodes.Count)
                    {
                        listUI[i].gameObject.SetActive(true);
                        // Global index is items per row times row plus slot: with 4 per row, slot
                        // 1 of row 2 gets 9.
                        listUI[i].SetData(countryCodes[i], numberIndex * index + i, imgType, OnClickBtn);
                    }
                    else
                    {
                        // Slots beyond the codes are hidden so a short last row shows no stale
                        // icons.
                        listUI[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < listUI.Count; i++)
                {
                    listUI[i].gameObject.SetActive(false);
                }
            }
        }

        private void OnClickBtn(int index)
        {
            if (OnSelect != null)
            {
                OnSelect(index);
            }
        }
        #endregion
    }
}
