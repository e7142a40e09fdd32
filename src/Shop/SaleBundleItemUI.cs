/*
 * Renders a sale-bundle offer and handles its one-time purchase. SetData fills the hero cards,
 * gift slots for power items, a gem-count label, a localized price and the package name, then sets
 * the buy button from the purchase record. Buying goes through ShopService, and on success every
 * item in the bundle is granted into the user's info data. Item and hero purchase events then
 * fire, user data is saved and the product is recorded as purchased, which disables the button.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    public class SaleBundleItemUI : ShopItemUI
    {
        public List<SaleBundleGiftItemUI> GiftsUI;
        public List<SaleBundleHeroItemUI> HeroUI;

        public UnityEngine.UI.Button BuyBtn;
        public UnityEngine.UI.Text PackageNameLb;
        public UnityEngine.UI.Text PriceLb;
        public UnityEngine.UI.Text NumberGemLb;

        /// <summary>
        /// Data that is not a SaleBundleItemData is still stored by the base call, but nothing is
        /// drawn and the button state is not refreshed.
        /// </summary>
        public override void SetData(LocalData.BaseItemData dataBase)
        {
            base.SetData(dataBase);

            LocalData.SaleBundleItemData data = dataBase as LocalData.SaleBundleItemData;
            if (data == null)
                return;

            List<LocalData.ShopItemData> heros = data.GetHeros();
            // Hero slots fill in order and extra slots hide: with one hero and two slots, slot 0
            // shows it and slot 1 is hidden.
            for (int i = 0; i < HeroUI.Count; i++)
            {
                if (heros != null && i < heros.Count)
                {
                    HeroUI[i].gameObject.SetActive(true);
                    HeroUI[i].SetData(data.Id, heros[i].Id);
                    continue;
                }

                HeroUI[i].gameObject.SetActive(false);
            }

            List<int> lequip = data.FindIndexByType(ItemType.Power);
            // Gift slots show the bundle's Power-type items in order. When the bundle has none,
            // the slots are not touched and keep their previous state.
            if (lequip != null && lequip.Count > 0 && GiftsUI != null)
            {
                for (int i = 0; i < GiftsUI.Count; i++)
                {
                    if (lequip.Count > i)
                    {
                        GiftsUI[i].gameObject.SetActive(true);
                        LocalData.ShopItemData shopItemData = data.GetItem(lequip[i]);
                        GiftsUI[i].SetSalebundleData(shopItemData);
                    }
                    else
                    {
                        GiftsUI[i].gameObject.SetActive(false);
                    }
                }
            }

            List<int> lgems = data.FindIndexByType(ItemType.Gem);
            // Only the first Gem-type item feeds the label, e.g. quantity 500 gives "+ 500 "
            // followed by the localized gem name.
            if (lgems != null && lgems.Count > 0)
            {
                LocalData.ShopItemData gemItem = data.GetItem(lgems[0]);
                if (gemItem != null)
                {
                    NumberGemLb.text = "+ " + gemItem.Quantity.ToString() + " " + GlobalFunction.GetText("quest/gem_name");
                }
            }

            string price = IAPTD2.IAPManager.Instance.GetPriceById(data.ProductID);
            // When the store gives no price string, the configured price is shown with a dollar
            // sign, e.g. 4.99 becomes "$4.99".
            if (string.IsNullOrEmpty(price))
            {
                price = "$" + data.Price.ToString();
            }

            PriceLb.text = price;

            if (PackageNameLb != null)
            {
                PackageNameLb.text = GlobalFunction.GetText("shop/salebundle_name" + data.Id);
            }

            UpdateReceiveUI();
        }
        public void OnClickBtnBuy()
        {
            LocalData.SaleBundleItemData data = this.data as LocalData.SaleBundleItemData;
            if (data == null)
                return;

            string packageName = GlobalFunction.GetText("shop/salebundle_name" + data.Id);

            // An already purchased product only shows an error notice, so a bundle can be bought
            // once.
            if (!Data.BaseUser.Instance.ShopData.CheckItemPurchased(data.ProductID))
            {
                Data.ShopService.Instance.BuySaleBundle(data.Id, data.ProductID, packageName, delegate (bool result)
                {
                    if(result)
                    {
                        Data.Info info = Data.BaseUser.Instance.InfoData;
                        if (data != null)
                        {
                            // Each item index from 0 to NumberItem - 1 is converted to a reward
                            // and added to the info data before saving.
                            for (int i = 0; i < data.NumberItem; i++)
                            {
                                RewardItemData reward = new RewardItemData();
                                reward.ParseData(data.GetItem(i));
                                info.AddData(reward, false);
                            }

                            Data.BaseUser.Instance.InfoData.SaveData();
                            Data.BaseUser.Instance.QuestData.SaveData();
                        }

                        // Only Item and HeroUnlock types raise events here; gems and other types
                        // are granted above without one.
                        for (int i = 0; i < data.NumberItem; i++)
                        {
                            LocalData.ShopItemData item = data.GetItem(i);

                            if (item != null)
                            {
                                if (item.Type == (int)ItemType.Item)
                                {
                                    EventManager.OnBuyItem(item.Id, item.Quantity);
                                }
                                else if (item.Type == (int)ItemType.HeroUnlock)
                                {
                                    EventManager.OnBuyHero(item.Id, item.Quantity);
                                }
                            }
                        }

                        Data.BaseUser.Instance.InfoData.SaveData();
                        Data.BaseUser.Instance.MoneyData.SaveData();
                        Data.BaseUser.Instance.QuestData.SaveData();
                        // The purchase must be recorded before UpdateReceiveUI, which reads it to
                        // turn the buy button off.
                        Data.BaseUser.Instance.ShopData.AddItemPurchase(data.ProductID);

                        Data.BaseUser.Instance.ShopData.SetSalebundleChampionPurchase(data.ProductID);
                        Data.BaseUser.Instance.ShopData.SaveData();

                        HudTextManager.Instance.ShowGiftText(packageName + " x1", Vector3.zero, 150, 1);
                        UpdateReceiveUI();
                    }
                });
            }
            else
            {
                GlobalFunction.ShowNotifyError();
            }
        }
        /// <summary>
        /// The button is enabled only while bundle data is present and its product is not yet
        /// purchased.
        /// </summary>
        private void UpdateReceiveUI()
        {
            LocalData.SaleBundleItemData data = this.data as LocalData.SaleBundleItemData;

            if (data != null)
            {
                GlobalFunction.SetStateButton(BuyBtn, !Data.BaseUser.Instance.ShopData.CheckItemPurchased(data.ProductID));
            }
            else
            {
                GlobalFunction.SetStateButton(BuyBtn, false);
            }
        }

        /// <summary>
        /// Same effect colouring as the hero card: an optional Gradient, all NicerOutline
        /// components, and a Shadow on the given label.
        /// </summary>
        protected void UpdateColor(SaleBundleColor color, UnityEngine.UI.Text text)
        {
            if (color == null)
                return;

            UnityEngine.UI.Extensions.Gradient gradient = text.GetComponent<UnityEngine.UI.Extensions.Gradient>();
            if (gradient != null)
            {
                gradient.Vertex1 = color.GradientColor;
                gradient.Vertex2 = color.GradientColor1;
            }

            UnityEngine.UI.Extensions.NicerOutline[] nicerOutlines = text.GetComponents<UnityEngine.UI.Extensions.NicerOutline>();
            if (nicerOutlines != null)
            {
                for (int i = 0; i < nicerOutlines.Length; i++)
                {
                    nicerOutlines[i].effectColor = color.OulineColor;
                }
            }

            UnityEngine.UI.Shadow shadow = text.GetComponent<UnityEngine.UI.Shadow>();
            if (shadow != null)
            {
                shadow.effectColor = color.ShadowColor;
            }
        }
    }
}
