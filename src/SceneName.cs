using UnityEngine;

/// <summary>
/// Values must match scene names in the build; some differ from their field names, such as Gameplay
/// → "GamePlay", RequireBuyItemPopup → "RequireBuyItemScene" and TournamentRewardScene →
/// "TournamentRewardsScene".
/// </summary>
public class SceneName
{
    public string MainMenu = "MainMenu";
    public string WorldMap = "WorldMap";
    public string Gameplay = "GamePlay";
    public string RewardPopupScene = "RewardPopupScene";
    public string PausePopupScene = "PausePopupScene";
    public string SelectHeroScene = "SelectHeroScene";
    public string SelectLanguageScene = "SelectLanguageScene";
    public string RequirePopupScene = "RequirePopupScene";
    public string NotifyPopupScene = "NotifyPopupScene";
    public string HeroScene = "HeroScene";
    public string EncyclopediaScene = "EncyclopediaScene";
    public string UpgradeScene = "UpgradeScene";
    public string ShopScene = "ShopScene";
    public string QuestScene = "QuestScene";
    public string FeedbackBetaScene = "FeedbackBetaScene";
    public string NewsFeedScene = "NewsFeedScene";
    public string NotifyRequirePopupScene = "NotifyRequirePopupScene";
    public string RequireBuyItemPopup = "RequireBuyItemScene";
    public string FacebookScene = "FacebookScene";
    public string RewardGiftPopupScene = "RewardGiftPopupScene";
    public string RollupScene = "RollupScene";
    public string BackupRestorePopupScene = "BackupRestorePopupScene";
    public string WorldMapSettingScene = "WorldMapSettingScene";
    public string CreditScene = "CreditScene";

    public string TournamentScene = "TournamentScene";
    public string TournamentRewardScene = "TournamentRewardsScene";
    public string TournamentSetNameScene = "TournamentSetNameScene";
    public string CommentLikeScene = "CommentLikeScene";
    public string TournamentResultScene = "TournamentResultScene";
    public string TournamentRules = "TournamentRules";
    public string ShopSalebundleScene = "ShopSalebundleScene";
    public string ShopSalebundleNotHeroScene = "ShopSalebundleNotHeroScene";
    public string ShopSalebundleMultiHeroScene = "ShopSalebundleMultiHeroScene";
    public string RequireChoicePopupScene = "RequireChoicePopupScene";
    public string GiftCodeScene = "GiftCodeScene";
    public string RuneScene = "RuneScene";
}
