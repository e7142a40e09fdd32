/*
 * Hosts the shop tabs and fills a tab's content list when it is selected. The tab to open comes
 * from an int passed on set, or else from the tab bar's current index. Showing the screen resets
 * the last-built tab and selects the chosen one. A data-restore event marks the screen to rerun
 * Start on its next show, and hiding it flags the sale content to reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using RPGCaro.Constant;

namespace Shop
{
    public class ShopScene : SSController
    {
        public ShopTabbarWidget ShopTabbar;
        public List<ContentShopTab> listContent;

        private int activeIndex = -1;
        private int historyIndex = -1;

        private bool isRefreshData = false;
        private void OnDestroy()
        {
            EventManager.OnRestoreData -= HandleOnRestoreData;
        }

        private void HandleOnRestoreData()
        {
            isRefreshData = true;
        }

        public override void Start()
        {
            base.Start();

            // Removing before adding keeps one subscription even when OnShow calls Start again.
            EventManager.OnRestoreData -= HandleOnRestoreData;
            EventManager.OnRestoreData += HandleOnRestoreData;
        }

        public override void OnSet(object data)
        {
            base.OnSet(data);

            // A negative int or any non-int keeps the tab bar's current selection.
            if(data is int && (int)data >= 0)
            {
                activeIndex = (int)data;
            }
            else
            {
                activeIndex = ShopTabbar.activeIndex;
            }
        }

        public override void OnShow()
        {
            base.OnShow();

            if (isRefreshData)
            {
                isRefreshData = false;
                Start();
            }

            // Clearing the last-built index makes the next OnTabbarChanged rebuild its tab instead
            // of only reloading it.
            historyIndex = -1;
            if (activeIndex >= 0)
            {
                ShopTabbar.SetSelected(activeIndex);
            }
            else
            {
                ShopTabbar.SetSelected(0);
            }
        }

        public override void OnHide()
        {
            base.OnHide();

            int index = (int)Enums.Tabs.Sale;
            // The sale tab's content is flagged only when the list is long enough and that entry
            // is a ContentSale.
            if(listContent.Count > index && listContent[index] is ContentSale)
            {
                ((listContent[index]) as ContentSale).SetReload(true);
            }
        }

        public void SelectTab(int index)
        {
            ShopTabbar.SetSelected(index);
        }

        private void OnTabbarChanged(int index)
        {
            // Selecting the tab that was last built only reloads its content.
            if(historyIndex == index)
            {
                listContent[index].ReloadData();
                return;
            }

            System.Collections.IList data = null;

            if (index == (int)Enums.Tabs.Gems)
            {
                data = Data.BaseData.Instance.GetAllLocalData<LocalData.ShopItemData>(Data.LocalDataType.ShopGem);
                listContent[index].SetData(data);
            }
            else if (index == (int)Enums.Tabs.Summon)
            {
                data = Data.BaseData.Instance.GetAllLocalData<LocalData.RuneSummomItemData>(Data.LocalDataType.RuneSummon);
                listContent[index].SetData(data);
            }
            else if (index == (int)Enums.Tabs.Items)
            {
                data = Data.BaseData.Instance.GetAllLocalData<LocalData.ShopItemData>(Data.LocalDataType.ShopItem);
                listContent[index].SetData(data);
            }
            else if (index == (int)Enums.Tabs.Sale)
            {
                data = Data.BaseData.Instance.GetAllLocalData<LocalData.SaleBundleItemData>(Data.LocalDataType.ShopSaleBundle);
                System.Collections.IList shopSaleBundles = new List<LocalData.SaleBundleItemData>();
                // Only the bundles at the FastStartPackage and Stronger positions are kept, in
                // list order; all others are left out of the sale tab.
                for (int i = 0; i < data.Count; i++)
                {
                    if (i == (int)Enums.ListSaleBundle.FastStartPackage || i == (int)Enums.ListSaleBundle.Stronger)
                    {
                        shopSaleBundles.Add(data[i]);
                    }
                }
                listContent[index].SetData(shopSaleBundles);
            }

            // Set after building so that a repeat selection takes the reload path above.
            historyIndex = index;
        }
    }
}
