using Data;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    /// <summary>
    /// A gem pack of the shop, bought for real money; a paid purchase adds its gems and its bonus item.
    /// </summary>
    public class GemItemUI : ShopItemUI
    {
        public Text lbName;
        public Text lbQuantity;
        public Text lbPrice;
        public Image img;

        public override void SetData(LocalData.BaseItemData data)
        {
            base.SetData(data);
            LocalData.ShopItemData shopItem = data as LocalData.ShopItemData;
            if (shopItem == null)
            {
                return;
            }
            lbName.text = GlobalFunction.GetText("quest/gem_name");
            lbQuantity.text = shopItem.Quantity.ToString();
            string price = IAPTD2.IAPManager.Instance.GetPriceById(shopItem.ProductID);
            lbPrice.text = string.IsNullOrEmpty(price) ? "$" + shopItem.Price : price;
            img.sprite = Singleton<BaseData>.Instance.GetImage(ImageType.GemShop, shopItem.Id);
        }

        public void OnClickBtnBuy()
        {
            LocalData.ShopItemData shopItem = data as LocalData.ShopItemData;
            if (shopItem == null)
            {
                return;
            }
            ShopService.Instance.BuyGem(shopItem.Id, shopItem.ProductID, lbName.text, delegate (bool result)
            {
                if (!result)
                {
                    return;
                }
                SingletonMonoBehaviour<SoundManager>.Instance.PlayUISound(SoundManager.UI_SOUND.PURCHASE);
                Info info = BaseUser.Instance.InfoData;
                RewardItemData gems = new RewardItemData();
                gems.ParseData(shopItem);
                info.AddData(gems);
                LocalData.ShopGemItemData gemPack = shopItem as LocalData.ShopGemItemData;
                if (gemPack != null && gemPack.ItemBonus != null)
                {
                    info.AddData(gemPack.ItemBonus);
                }
                HudTextManager.Instance.ShowGiftText(lbName.text + " x" + lbQuantity.text, Vector3.zero, 150, 1);
            });
        }
    }
}
