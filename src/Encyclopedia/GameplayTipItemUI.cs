/*
 * A row in the gameplay tips list: SetData stores the row index and click callback and looks up
 * the localized name under a key built from that index; a click passes the index back to the
 * callback, if one was set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using EnhancedUI.EnhancedScroller;
using Data;

namespace Encyclopedia
{
    public class GameplayTipItemUI : EnhancedScrollerCellView
    {
        public Text NameLb;

        private Action<int> callback;

        private int index;
        
        
        
        public void SetData(int index, Action<int> callback)
        {
            this.index = index;
            this.callback = callback;
            NameLb.text = GlobalFunction.GetText("tips/tip_name_" + index);
        }

        public void OnClickBtn()
        {
            if (callback != null)
            {
                callback(index);
            }
        }
        
    }
}
