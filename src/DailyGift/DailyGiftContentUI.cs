/*
 * Shows the daily gifts one week at a time. Choosing a tab index cuts a window of DailyGiftWeek
 * entries out of the full daily gift list. Each entry goes to a RollupItemUI slot along with its
 * absolute day index, and any spare slots are hidden. Tab notification badges are worked out again
 * from the user's rollup state after every refresh and whenever a slot reports a claim.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;
using DG.Tweening;
using LocalData;
using UnityEngine.UI;

namespace DailyGift
{
    public class DailyGiftContentUI : MonoBehaviour
    {

        public List<RollupItemUI> GiftsUI;

        public List<DailyGiftTabUI> Tabs;

        private List<DailyGiftLocalData> data = new List<DailyGiftLocalData>();

        private int indexTab;

        private void Start()
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                 Tabs[i].SetTabName(GlobalFunction.GetText("worldmap/week_name") + " " + (i+1));
            }
        }

        private void SetData( List<DailyGiftLocalData> data, int startIndex)
        {
            if (data == null) return;
            
            
            // Slots are only filled when there are at least as many item views as entries;
            // otherwise no slot is touched, but the tab badges are still refreshed below.
            if(GiftsUI != null && GiftsUI.Count >= data.Count) { 
                for (var i = 0; i < GiftsUI.Count; i++)
                {
                    if (i < data.Count)
                    {
                        GiftsUI[i].gameObject.SetActive(true);
                        // startIndex + i is the absolute day index; for example, week tab 2 with a
                        // 7-day week passes startIndex 14, so the slots get days 14 to 20.
                        GiftsUI[i].SetData(data[i], startIndex + i, HandleOnReceived);
                    }
                    else
                    {
                         GiftsUI[i].gameObject.SetActive(false);
                    }
                }
            }
            else { 
                Log.Info( "[DailyGift] Data null"); }           

            SetStateTab();
        }

        void SetStateTab()
        {
            var indexDayNotify = -1;
            var dayReceive = BaseUser.Instance.Daily.Rollup.CheckCanReceiveRollup();

            // A tab gets a badge only when CheckCanReceiveRollup returns a positive value; the tab
            // is found by integer division, so day_rollup 9 with 7-day weeks marks tab 1.
            if (dayReceive > 0)
            {
                indexDayNotify = BaseUser.Instance.Daily.Rollup.day_rollup / (Singleton<BaseData>.Instance.config.DailyGiftWeek);
            }
            for (int i = 0; i < Tabs.Count; i++)
            {
                
                Tabs[i].SetNotify(i == indexDayNotify);
            }
        }
        
        
        private void HandleOnReceived( bool obj)
        {

            SetStateTab();
            
            // This loop runs after SetStateTab, so once any slot reports a claim, every tab badge
            // ends up cleared.
            for (int i = 0; i < Tabs.Count; i++)
            {
                Tabs[i].SetNotify(false);
            }
        }

        void OnTabbarChanged(int index)
        {
                this.indexTab = index;

                var data = Singleton<BaseData>.Instance.GetAllLocalData<DailyGiftLocalData>(LocalDataType.DailyGift);

                int countD = Singleton<BaseData>.Instance.config.DailyGiftWeek;
                var indexStart = countD * index;
                var indexEnd = countD * (index + 1);
                // The buffer is reused, so it is cleared first to keep entries from the previous
                // week out of the new view.
                this.data.Clear();
                 if (data != null)
                {
                    // If the week window runs past the end of the list, the buffer stays empty and
                    // SetData hides every slot.
                    if (indexStart>=0 && indexEnd<=data.Count && indexStart <= indexEnd)
                    {
                        for (int i = indexStart; i < indexEnd; i++)
                        {
                            this.data.Add(data[i]);
                        }
                    }
                }

                SetData( this.data, countD*index);
        }

    }
}
