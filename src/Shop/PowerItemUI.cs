/*
 * Shows one power item in the shop and buys it with gems. SetData fills the labels and icons from
 * the shop entry and caches its quantity and price. The buy button checks the gem balance and asks
 * ShopService to buy. On success, UpdateData adds the item, deducts the price, refreshes the owned
 * count and shows floating text through HudTextManager.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using Data;
namespace Shop
{
    using System;
    using UnityEngine;
    public class PowerItemUI : ShopItemUI
    {
        public Text lbName;
        public Text lbDetails;
        public Text lbQuantity;
        public Text lbPrice;
        public Text lbNameBtnBuy;
        public Text lbQuantityCurrent;

        public Image imgSmallItem;
        public Image img;
        /// <summary>
        /// Cached by SetData and used by UpdateData as the granted amount and the deducted price,
        /// so SetData must run before a purchase completes.
        /// </summary>
        private ObscuredInt quantity, priceGem;
        public override void SetData(LocalData.BaseItemData data)
        {
            base.SetData(data);
            this.data = data;
            LocalData.ShopItemData shopItem = data as LocalData.ShopItemData;
            // Entries that are not shop entries leave the labels untouched after the base call.
            if (shopItem == null)
            {
                return;
            }
            quantity = shopItem.Quantity;
            priceGem = (int)shopItem.Price;
            // Localization keys append the id directly, so id 3 gives shop/item_name3.
            lbName.text = GlobalFunction.GetText("shop/item_name" + shopItem.Id);
            lbDetails.text = GlobalFunction.GetText("shop/item_details" + shopItem.Id);
            lbQuantity.text = shopItem.Quantity.ToString();
            lbPrice.text = shopItem.Price.ToString();
            img.sprite = Singleton<BaseData>.Instance.GetImage(ImageType.PowerItem, shopItem.Id);
            Image imgSmallItem = this.imgSmallItem;
            Sprite sprite = Singleton<BaseData>.Instance.GetImage(ImageType.PowerItem, shopItem.Id);
            img.sprite = sprite;
            imgSmallItem.sprite = sprite;

            PowerItem item = BaseUser.Instance.InfoData.GetItem(data.Id);
            // The owned count is written only when the user already has an item record; otherwise
            // the label keeps its earlier text.
            if (item != null)
            {
                lbQuantityCurrent.text = item.Quantity.ToString();
            }
        }

        public void OnClickBtnBuy()
        {
            // Too few gems opens a prompt instead of buying; accepting it opens shop tab 0.
            if (BaseUser.Instance.MoneyData.Gem < (data as  LocalData.ShopItemData).Price)
            {
                GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("popup/require_buygem"), (result) =>
                {
                    if (result)
                    {
                        GlobalFunction.GoToShop(0);
                    }
                });
                return;
            }
            Singleton<ShopService>.Instance.BuyPower(data.Id, (data as LocalData.ShopItemData).Price, UpdateData);
        }

        //reload data
        public override void ReloadData()
        {
            base.ReloadData();
            if (data == null)
            {
                return;
            }
            lbName.text = GlobalFunction.GetText("shop/item_name" + data.Id);
            lbDetails.text = GlobalFunction.GetText("shop/item_details" + data.Id);

            PowerItem item = BaseUser.Instance.InfoData.GetItem(data.Id);
            if (item != null)
            {
                lbQuantityCurrent.text = item.Quantity.ToString();
            }
        }

        private void UpdateData(bool isUpdate)
        {
            if (isUpdate)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayUISound(SoundManager.UI_SOUND.PURCHASE);
                LocalData.ShopItemData shopItem = data as LocalData.ShopItemData;
                RewardItemData rewardData = new RewardItemData();
                Info info = BaseUser.Instance.InfoData;
                // Starts from the entry's own data, then overrides the quantity with the cached
                // value.
                rewardData.ParseData(data);
                rewardData.Quantity = quantity;
                info.AddData(rewardData);

                // The price is deducted as a negative quantity of the entry's buy currency.
                RewardItemData refundItem = new RewardItemData()
                {
                    Id = 0,
                    Quantity = -priceGem,
                    Type = (int)shopItem.ItemBuyType,
                };
                info.AddData(refundItem);

                // Reads the count after the add, indexing Items by the item id.
                lbQuantityCurrent.text = BaseUser.Instance.InfoData.Items[data.Id].Quantity.ToString();
                EventManager.OnBuyItem(data.Id, data.Quantity);
                // Reuses the label texts, so a name label with quantity 5 shows the name followed
                // by x5.
                HudTextManager.Instance.ShowGiftText(lbName.text + " x" + lbQuantity.text, Vector3.zero, 150, 1);
            }
        }
    }
}
