/// <summary>
/// Keys of values kept in PlayerPrefs, and of texts in the localisation.
/// </summary>
public static class ConstantKey
{
    public const string LANGUAGE_LOCAL = "language_local";

    public const string COUNT_NEWSFEED_CHECK = "count_newsfeed_check";

    public const string POPUP_NOTIFY_REQUIRE_LEVEL = "popup/notify_require_level";

    public const string RuneEnhanceBonusRate = "worldmap/rune_enhance_bonus_rate";

    public const string ShopRuneDetailsBonus = "shop/rune_details_bonus";
}
