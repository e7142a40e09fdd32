namespace Data
{
    /// <summary>
    /// The tables BaseData holds, by what they hold (only a dictionary key: the numbers are not stored).
    /// </summary>
    public enum LocalDataType
    {
        Archer,
        Barrack,
        Mage,
        Golem,
        ElfBarrack,
        EnemyNormal,
        EnemyHard,
        Item,
        Hero,
        UpgradeStar,
        UpgradeUnit,
        ShopGem,
        ShopItem,
        ShopSaleBundle,
        ShopExpHero,
        ShopUnlockHero,
        Map,
        QuestNormal,
        QuestAchievement,
        Facebook,
        DailyGift,
        AdsRewardVideo,
        RuneItem,
        RuneSummon
    }
}
