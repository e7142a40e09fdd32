/*
 * Shop entry for the single rune open. Each SetData picks a payment in priority order: free once
 * the free time has passed, then keys, then gems. It also shows the countdown to the next free
 * open and toggles the free button.
 */
namespace Shop
{
    using UnityEngine;
    using UnityEngine.UI;
    using Data;
    using TimeRemainUI = UI.TimeRemainUI;

    public class RuneOpenOnceItemUI : RuneShopItemUI
    {
        public Text priceLb;
        public Text nameLb;
        public GameObject freeButtonGo;
        public TimeRemainUI timeRemain;
        public Image image;
        /// <summary>
        /// False until the free option has been offered once. After that, a free offer also
        /// requires the server time to have been fetched.
        /// </summary>
        bool isFirstOpen;
        float price;
        ItemType itemType;
        
        public override void SetData(LocalData.BaseItemData data)
        {
            base.SetData(data);
            runeOpenType = RuneOpenType.None;
            LocalData.RuneSummomItemData summonItem = data as LocalData.RuneSummomItemData;
            if (summonItem == null)
            {
                return;
            }
            ShopData shopData = BaseUser.Instance.ShopData;
            long timeRemainOpen = shopData.TimeFreeOpenRune;
            long now = Singleton<TimeManager>.Instance.TimeSecondsUTC;
            // Remaining seconds until the next free open; the value is negative once that time has
            // passed.
            timeRemain.SetTimeRemain(timeRemainOpen - Singleton<TimeManager>.Instance.TimeSecondsUTC);
            bool active = false;

            // Before the first free offer, the clock comparison alone decides.
            if (!isFirstOpen)
            {
                active = now > timeRemainOpen;
                freeButtonGo.SetActive(active);
            }
            else
            {
                active = Singleton<TimeManager>.Instance.HadInitTime && now > timeRemainOpen;
                freeButtonGo.SetActive(active);
            }
            if (active)
            {
                isFirstOpen = true;
                runeOpenType = RuneOpenType.Free;
                // A free open shows a price of 0 with the gem icon.
                price = 0;
                itemType = ItemType.Gem;
            }
            nameLb.text = GlobalFunction.GetText("shop/rune_name_0");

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
                    // Absolute values keep the label positive, whatever sign the config uses.
                    price = Mathf.Abs(spentItem.Quantity);
                    itemType = spentItem.ItemType;
                }
            }
            if (runeOpenType == RuneOpenType.None)
            {
                runeOpenType = RuneOpenType.Gem;
                itemType = summonItem.ItemBuyType;
                price = Mathf.Abs(summonItem.Price);
            }
            priceLb.text = price.ToString();
            image.sprite = GlobalFunction.GetIcon(itemType);
        }

        //reload data
        public override void ReloadData()
        {
            base.ReloadData();
            SetData(data);
        }
    }
}
