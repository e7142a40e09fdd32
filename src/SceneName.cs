/*
 * Lists the scene names used to load each screen and popup, gathered in one place so that callers
 * avoid typing the strings by hand. The string value is what identifies the scene, and several
 * values differ from their constant names. Gameplay is "GamePlay", RequireBuyItemPopup is
 * "RequireBuyItemScene", TournamentRewardScene is "TournamentRewardsScene", and TournamentRules
 * has no "Scene" suffix. Renaming a scene asset means updating its value here, or loading by that
 * constant will fail to find it. The class is nested in the partial Constant class.
 */
using UnityEngine;

public static partial class Constant
{
public static class SceneName
{
    public const string MainMenu = "MainMenu";
    public const string WorldMap = "WorldMap";
    /// <summary>
    /// The value uses a capital P, unlike the constant name.
    /// </summary>
    public const string Gameplay = "GamePlay";
    public const string RewardPopupScene = "RewardPopupScene";
    public const string PausePopupScene = "PausePopupScene";
    public const string SelectHeroScene = "SelectHeroScene";
    public const string SelectLanguageScene = "SelectLanguageScene";
    public const string RequirePopupScene = "RequirePopupScene";
    public const string NotifyPopupScene = "NotifyPopupScene";
    public const string HeroScene = "HeroScene";
    public const string EncyclopediaScene = "EncyclopediaScene";
    public const string UpgradeScene = "UpgradeScene";
    public const string ShopScene = "ShopScene";
    public const string QuestScene = "QuestScene";
    public const string FeedbackBetaScene = "FeedbackBetaScene";
    public const string NewsFeedScene = "NewsFeedScene";
    public const string NotifyRequirePopupScene = "NotifyRequirePopupScene";
    /// <summary>
    /// The value ends in "Scene", not "Popup".
    /// </summary>
    public const string RequireBuyItemPopup = "RequireBuyItemScene";
    public const string FacebookScene = "FacebookScene";
    public const string RewardGiftPopupScene = "RewardGiftPopupScene";
    public const string RollupScene = "RollupScene";
    public const string BackupRestorePopupScene = "BackupRestorePopupScene";
    public const string WorldMapSettingScene = "WorldMapSettingScene";
    public const string CreditScene = "CreditScene";

    public const string TournamentScene = "TournamentScene";
    /// <summary>
    /// The value is plural, "Rewards".
    /// </summary>
    public const string TournamentRewardScene = "TournamentRewardsScene";
    public const string TournamentSetNameScene = "TournamentSetNameScene";
    public const string CommentLikeScene = "CommentLikeScene";
    public const string TournamentResultScene = "TournamentResultScene";
    public const string TournamentRules = "TournamentRules";
    public const string ShopSalebundleScene = "ShopSalebundleScene";
    public const string ShopSalebundleNotHeroScene = "ShopSalebundleNotHeroScene";
    public const string ShopSalebundleMultiHeroScene = "ShopSalebundleMultiHeroScene";
    public const string RequireChoicePopupScene = "RequireChoicePopupScene";
    public const string GiftCodeScene = "GiftCodeScene";
    public const string RuneScene = "RuneScene";
}
}
