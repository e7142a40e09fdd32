/*
 * Shop entry for the batch rune open that works out which payment its button offers. Each SetData
 * picks keys when the configured change item is a RuneKeyOpen the user can afford, and gems at the
 * entry price otherwise. It shows that price with the currency icon. The parent's OnClickBtn then
 * passes the choice to the click handler.
 */
namespace Shop
{
    using UnityEngine;
    using UnityEngine.UI;
    using Data;

    public class RuneOpenMultiItemUI : RuneShopItemUI
    {
        public Text detailsLb;
        public Text priceLb;
        public Text nameLb;
        public Image image;
        public Image starImg;

        float price;
        ItemType itemType;

        public override void SetData(LocalData.BaseItemData data)
        {
            base.SetData(data);
            LocalData.RuneSummomItemData summonItem = data as LocalData.RuneSummomItemData;
            if (summonItem == null)
            {
                return;
            }
            float star = Singleton<BaseData>.Instance.config.RuneSummonStarBonus;
            int starMax = Singleton<BaseData>.Instance.config.RuneMaxStar;
            // The name is formatted with Quantity - 1 and 1, so a quantity of 11 gives 10 and 1.
            nameLb.text = GlobalFunction.GetTextFormat("shop/rune_name_1", summonItem.Quantity - 1, 1);
            detailsLb.text = string.Format(GlobalFunction.GetText(ConstantKey.ShopRuneDetailsBonus), Singleton<BaseData>.Instance.config.RuneSummonStarBonus + 1);
            // Uses the same fill rule as RuneItemUI, applied to the bonus star.
            starImg.fillAmount = (star + 1) / (float)(starMax + 1);
            // Reset on each call, so a key choice does not stick once keys run out.
            runeOpenType = RuneOpenType.None;
            RewardItemData spentItem = summonItem.ItemChange;
            if (runeOpenType == RuneOpenType.None)
            {
                bool canSpent = false;
                if (spentItem.ItemType == ItemType.RuneKeyOpen)
                {
                    Money money = BaseUser.Instance.MoneyData;
                    canSpent = money.CheckCanBuyItem(spentItem, false);
                }
                if (canSpent)
                {
                    runeOpenType = RuneOpenType.Key;
                    price = spentItem.Quantity;
                    itemType = spentItem.ItemType;
                }
            }
            if (runeOpenType == RuneOpenType.None)
            {
                runeOpenType = RuneOpenType.Gem;
                price = summonItem.Price;
                itemType = summonItem.ItemBuyType;
            }
            priceLb.text = price.ToString();
            image.sprite = GlobalFunction.GetIcon(itemType);
        }

        //reload data
        public override void ReloadData()
        {
            // Re-runs SetData on the stored data to refresh the payment choice.
            base.ReloadData();
            SetData(data);
        }
    }
}
