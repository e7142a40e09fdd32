/*
 * Counts hero or item purchases depending on targetType, adding one for each purchase event. Init
 * subscribes to BuyHero or BuyItem, CleanEventQuest and CompleteAllQuest remove the same handler,
 * and RefreshLocalize puts the current level's target into the localized description.
 */
namespace Quest
{
    public class BuyQuest : BaseQuest
    {
        public BuyQuest()
            : base()
        {

        }

        public override void Init()
        {
            base.Init();
            if (targetType == TARGET_TYPE.HERO)
            {
                EventManager.BuyHero += OnBuyHero;
            }
            else if (targetType == TARGET_TYPE.ITEM)
            {
                EventManager.BuyItem += OnBuyItem;
            }
        }

        /// <summary>
        /// Quantity is ignored: one event that buys three items adds 1, not 3.
        /// </summary>
        void OnBuyItem(int itemId, int quantity)
        {
            currentCount++;
        }

        void OnBuyHero(int heroId, int quantity)
        {
            currentCount++;
        }

        public override void SetData(Data.QuestItem data)
        {
            base.SetData(data);
        }

        /// <summary>
        /// Called from SetData after the level is loaded, so Count is the target of the saved
        /// level.
        /// </summary>
        public override void RefreshLocalize()
        {
            base.RefreshLocalize();
            if (targetType == TARGET_TYPE.HERO)
            {
                description = string.Format(GlobalFunction.GetText("quest/buy_hero"), this.Count);
            }
            else if (targetType == TARGET_TYPE.ITEM)
                description = string.Format(GlobalFunction.GetText("quest/buy_power_item"), this.Count);
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (targetType == TARGET_TYPE.HERO)
            {
                EventManager.BuyHero -= OnBuyHero;
            }
            else if (targetType == TARGET_TYPE.ITEM)
            {
                EventManager.BuyItem -= OnBuyItem;
            }
        }

        /// <summary>
        /// Removing a handler twice, here and in CleanEventQuest, does nothing the second time.
        /// </summary>
        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (targetType == TARGET_TYPE.HERO)
            {
                EventManager.BuyHero -= OnBuyHero;
            }
            else if (targetType == TARGET_TYPE.ITEM)
            {
                EventManager.BuyItem -= OnBuyItem;
            }
        }
    }

}
