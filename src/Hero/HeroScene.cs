/*
 * Hero selection screen: OnShow copies the user's heroes, drops configured ids, and SetData feeds
 * them to an EnhancedScroller whose cells subscribe to OnSelectHero. Select and OnSelect store the
 * hero id, redraw the level, experience, name, image and buy buttons, re-select the active tab and
 * raise OnSelectHero so cells and listeners follow. The level-up and unlock buttons confirm a gem
 * price from local shop data, call ShopService, and on success apply rewards, deduct the price and
 * reselect. Throughout, the user hero list is indexed by idHero, so a hero's list position is used
 * as its id.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Hero
{
    using Data;
    public class HeroScene : SSController, IEnhancedScrollerDelegate
    {
        public ToggleGroup toggleGroup;
        public ShopTabbarWidget tabbar;
        public Text lbLevelHero;
        public Text lbNameHero;
        public Text lbExpHero;
        public Image imgExpHero;
        public GameObject btnUplevel;
        public GameObject btnMaxLevel;
        public GameObject btnUnLock;
        public Text lbGemUplevel;
        public Text lbGemUnlock;
        public Image imgHero;
        public HeroItemUI ItemPrefab;
        public EnhancedScroller Scroller;

        [HideInInspector]
        public int idHero;

        /// <summary>
        /// Heroes shown in the scroller, after the skipped ids are removed.
        /// </summary>
        private List<HeroItem> datas;
        private HeroItemUI itemUICurrent;
        /// <summary>
        /// Set when saved data is restored, so the next OnShow runs Start again.
        /// </summary>
        private bool isRefreshData;

        public event System.Action<int> OnSelectHero;

        void OnDestroy()
        {
            EventManager.OnRestoreData -= HandleOnRestoreData;
        }

        void HandleOnRestoreData()
        {
            isRefreshData = true;
        }

        public override void Start()
        {
            base.Start();
            // Removing first keeps the handler registered once even though OnShow can call Start
            // again after a restore.
            EventManager.OnRestoreData -= HandleOnRestoreData;
            EventManager.OnRestoreData += HandleOnRestoreData;
        }

        public override void OnSet(object data)
        {
            base.OnSet(data);
            if (data is int)
            {
                idHero = (int)data;
                // Keeps the id inside the hero range: with MaxNumberHero 6, a value of 9 becomes 5
                // and -1 becomes 0.
                idHero = Mathf.Clamp(idHero, 0, Singleton<Data.BaseData>.Instance.configHero.MaxNumberHero - 1);
            }
        }

        public override void OnHide()
        {
            base.OnHide();
            // Detaching the delegate stops the scroller from asking this hidden screen for cells.
            Scroller.Delegate = null;
        }

        public override void OnShow()
        {
            base.OnShow();
            if (isRefreshData)
            {
                isRefreshData = false;
                Start();
            }
            var data = Data.BaseUser.Instance.InfoData.Heros;
            if (data != null)
            {
                // Works on a copy, so removing skipped ids leaves the user's own hero list intact.
                // If Heros is null, datas keeps its previous value.
                datas = new List<HeroItem>(data);
                var listIdSkip = Singleton<Data.BaseData>.Instance.configHero.listIdSkip;
                for (int i = 0; i < listIdSkip.Count; i++)
                {
                    // Only the first hero with each skipped id is removed; ids not present are
                    // ignored.
                    int indexSkip = datas.FindIndex(x => x.Id == listIdSkip[i]);
                    if (indexSkip >= 0)
                    {
                        datas.RemoveAt(indexSkip);
                    }
                }
            }
            SetData(datas);
        }

        public void SetData(List<HeroItem> list)
        {
            // Drops every subscriber, including cells from earlier loads; ReloadData then binds
            // cells that subscribe again, and Select runs afterwards so the new cells receive the
            // event.
            OnSelectHero = null;
            Scroller.Delegate = this;
            Scroller.ReloadData();
            Select(idHero);
            if (list != null)
            {
                int indexGo = list.FindIndex(x => x.Id == idHero);
                // Jumps only for positions after the first; position 0 and a missing id (-1) both
                // reset the content to the top.
                if (indexGo > 0)
                {
                    Scroller.JumpToDataIndex(indexGo);
                }
                else
                {
                    Scroller.ScrollRect.content.localPosition = Vector3.zero;
                }
            }
        }

        public void OnClickBtnUpLevel()
        {
            var heroitem = Data.BaseUser.Instance.InfoData.Heros[idHero];
            // Blocks level-up at MaxLevelHero with a notice.
            if (heroitem.Level >= Singleton<Data.BaseData>.Instance.configHero.MaxLevelHero)
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("popup/notify_maxlevelhero"));
            }
            else if (Data.BaseUser.Instance.InfoData.Heros[idHero].Level >= Singleton<Data.BaseData>.Instance.configHero.MaxLevelHero)
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("popup/notify_maxlevelhero"));
            }
            else
            {
                float requireGem = 0;
                // The price comes from the shop entry of the next level: a level 3 hero uses entry
                // 4. With no entry the click does nothing.
                LocalData.ShopItemData item = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.ShopItemData>(Data.LocalDataType.ShopExpHero, Data.BaseUser.Instance.InfoData.Heros[idHero].Level + 1);
                if (item == null) return;
                requireGem = item.Price;
                GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("popup/require_uplevelhero"), result =>
                {
                    if (result)
                    {
                        // Gems are checked when the player confirms, not when the price is read.
                        if (Data.BaseUser.Instance.MoneyData.Gem < requireGem)
                        {
                            GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("popup/require_buygem"), resultGem =>
                            {
                                if (resultGem)
                                {
                                    GlobalFunction.GoToShop(Constant.CurrencyType.Gem);
                                }
                            });
                        }
                        else
                        {
                            // Captures the id so the reward goes to the hero that was paid for
                            // even if the selection changes before the callback.
                            int paidHeroId = idHero;
                            Singleton<Data.ShopService>.Instance.UpLevelHero(idHero, requireGem, resultUpLevel =>
                            {
                                if (resultUpLevel)
                                {
                                    // Grants the entry's quantity as experience to the paid hero.
                                    RewardItemData reward = new RewardItemData
                                    {
                                        Id = paidHeroId,
                                        Quantity = item.Quantity,
                                        Type = (int)Constant.CurrencyType.Exp
                                    };
                                    Data.BaseUser.Instance.InfoData.AddData(reward);
                                    RewardItemData dataReward = new RewardItemData
                                    {
                                        Id = 0,
                                        Quantity = -(int)item.Price,
                                        Type = (int)item.ItemBuyType
                                    };
                                    Data.BaseUser.Instance.InfoData.AddData(dataReward);
                                    // Skill points and the hero cache are updated before
                                    // reselecting, so the redraw and listeners see the new level.
                                    UpdatePointSkill(paidHeroId);
                                    BaseData.Instance.UpdateCacheHero(paidHeroId);
                                    // Reselects the current idHero, which may differ from the paid
                                    // hero.
                                    Select(idHero);
                                    UpdateUIUpLevelHero();
                                }
                            });
                        }

                    }
                });
            }
        }

        public void OnBtnUnlockHero()
        {
            // An already unlocked hero only gets a notice.
            if (Data.BaseUser.Instance.InfoData.Heros[idHero].Unlock > 0)
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("popup/notify_exist_unlock_hero"));
            }
            else
            {
                float requireGem = 0;
                // Unlock prices are keyed by hero id rather than by level.
                LocalData.ShopItemData unlockData = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.ShopItemData>(Data.LocalDataType.ShopUnlockHero, idHero);
                if (unlockData == null) return;
                requireGem = unlockData.Price;
                GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("popup/require_unlock_hero"), result =>
                {
                    if (result)
                    {
                        if (Data.BaseUser.Instance.MoneyData.Gem < requireGem)
                        {
                            GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("popup/require_buygem"), resultGem =>
                            {
                                if (resultGem)
                                {
                                    GlobalFunction.GoToShop(Constant.CurrencyType.Gem);
                                }
                            });
                        }
                        else
                        {
                            int unlockedHeroId = idHero;
                            Singleton<Data.ShopService>.Instance.UnlockHero(idHero, requireGem, resultUnlock =>
                            {
                                if (resultUnlock)
                                {
                                    RewardItemData reward = new RewardItemData();
                                    // The reward granted is built from the same shop entry that
                                    // holds the price.
                                    reward.ParseData(unlockData);
                                    Data.BaseUser.Instance.InfoData.AddData(reward);
                                    RewardItemData dataReward = new RewardItemData
                                    {
                                        Id = 0,
                                        Quantity = -(int)unlockData.Price,
                                        Type = (int)unlockData.ItemBuyType
                                    };
                                    Data.BaseUser.Instance.InfoData.AddData(dataReward);
                                    // Reports a purchase of one unit of this hero to other
                                    // listeners.
                                    EventManager.OnBuyHero(unlockedHeroId, 1);
                                    UpdatePointSkill(unlockedHeroId);
                                    BaseData.Instance.UpdateCacheHero(unlockedHeroId);
                                    Select(idHero);
                                    UpdateUIUnlockHero();
                                }
                            });
                        }

                    }
                });
            }
        }

        /// <summary>
        /// Callback handed to each cell; it does the same work as Select.
        /// </summary>
        private void OnSelect(int id)
        {
            idHero = id;
            UpdateUI();
            // Re-selects the tab that is already active, after idHero has changed.
            tabbar.SetSelected(tabbar.activeIndex);

            if(OnSelectHero != null)
            {
                OnSelectHero(idHero);
            }
        }

        public void Select(int id)
        {

            idHero = id;
            UpdateUI();
            tabbar.SetSelected(tabbar.activeIndex);

            if (OnSelectHero != null)
            {
                OnSelectHero(id);
            }
        }

        private void UpdateUI()
        {
            var heroItem = Data.BaseUser.Instance.InfoData.Heros[idHero];
            var heroData = Data.BaseData.Instance.GetLocalData<LocalData.BaseHeroData>(Data.LocalDataType.Hero, idHero);
            lbLevelHero.text = heroItem.Level.ToString();
            if (heroData != null)
            {
                lbNameHero.text = heroData.MyName;
                imgHero.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.HeroLargeIcon(idHero));
            }

            // The bar shows progress inside the current level: with thresholds 100 for the
            // previous level and 300 for this one and 150 experience, the fill is 50/200 = 0.25
            // and the label reads "50/200".
            float exp = GlobalFunction.GetExpHeroUpLevel(heroItem.Level);
            float expBefore = GlobalFunction.GetExpHeroUpLevel(heroItem.Level - 1);
            imgExpHero.fillAmount = (heroItem.Exp - expBefore) / (exp - expBefore);
            lbExpHero.text = (heroItem.Exp - expBefore).ToString() + "/" + (exp - expBefore).ToString();

            // Unlocked heroes get either the level-up button with the next level's price or the
            // max-level marker; locked heroes get only the unlock button with its price. A missing
            // shop entry shows a price of "0".
            if (heroItem.Unlock > 0)
            {
                btnUnLock.SetActive(false);
                if (heroItem.Level < Singleton<Data.BaseData>.Instance.configHero.MaxLevelHero)
                {
                    btnUplevel.SetActive(true);
                    btnMaxLevel.SetActive(false);
                    LocalData.ShopItemData item = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.ShopItemData>(Data.LocalDataType.ShopExpHero, heroItem.Level + 1);

                    if (item != null)
                    {
                        lbGemUplevel.text = item.Price.ToString();
                    }
                    else
                    {
                        lbGemUplevel.text = "0";
                    }
                }
                else
                {
                    btnUplevel.SetActive(false);
                    btnMaxLevel.SetActive(true);
                }
            }
            else
            {
                btnUplevel.SetActive(false);
                btnMaxLevel.SetActive(false);
                btnUnLock.SetActive(true);
                LocalData.ShopItemData item = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.ShopItemData>(Data.LocalDataType.ShopUnlockHero, idHero);
                if (item != null)
                {
                    lbGemUnlock.text = item.Price.ToString();
                }
                else
                {
                    lbGemUnlock.text = "0";
                }
            }
        }

        private void UpdatePointSkill(int heroId)
        {
            // Looks the hero up by id through GetHeroItem; a missing hero is skipped.
            var heroItem = Data.BaseUser.Instance.InfoData.GetHeroItem(heroId);
            if (heroItem != null)
            {
                heroItem.UpdatePointSkill();
            }
        }

        private void UpdateUIUpLevelHero()
        {
            // Floating "+1" level text at the screen origin for 1 second.
            SingletonMonoBehaviour<HudTextManager>.Instance.ShowGiftText(GlobalFunction.GetText("gameplay/level") + " +1", Vector3.zero, 150f, 1.0f);
        }

        private void UpdateUIUnlockHero()
        {
            SingletonMonoBehaviour<HudTextManager>.Instance.ShowGiftText(lbNameHero.text + " x1", Vector3.zero, 150f, 1.0f);
        }

        #region Scroller Event
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            if (datas == null)
                return 0;
            return datas.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every cell has the same fixed height of 120.
            return 120f;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The scroller returns a recycled or new cell of the prefab's type, which is then
            // rebound to this data row with the current selection.
            HeroItemUI heroItemUI = Scroller.GetCellView(ItemPrefab) as HeroItemUI;
            Sprite icon = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.HeroIcon(datas[dataIndex].Id));
            heroItemUI.SetData(datas[dataIndex], icon, OnSelect, this, idHero);
            return heroItemUI;
        }
        #endregion
    }

}
