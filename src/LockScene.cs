/// <summary>
/// The scene's feature switches and limits, set in the scene (or by the host). By default every feature is
/// open, test mode is off, and nothing limits the campaign maps.
/// </summary>
public class LockScene : SingletonMonoBehaviour<LockScene>
{
    /// <summary>
    /// Test mode: the test game server, test ads and the save logged at each save.
    /// </summary>
    public bool IsTest;

    public string GameVersionUri = string.Empty;

    public string GameVersionUriTest = string.Empty;

    /// <summary>
    /// Campaign maps that can be played, from the first.
    /// </summary>
    public int LimitNumberMap = int.MaxValue;

    /// <summary>
    /// Least star total shown as the campaign's maximum.
    /// </summary>
    public int LimitStarsMap;

    public int NumberTipsLoading = 1;

    public bool SetMultiLanguage = true;

    public bool OpenLoadingBar = true;

    /// <summary>
    /// Downloads newer data tables from the game server at start. Off: the game reads the tables it ships
    /// with, and there is no server here.
    /// </summary>
    public bool OpenUpdateVersionData;

    public bool OpenQuest = true;

    public bool OpenShop = true;

    public bool OpenUpgrade = true;

    public bool OpenHeroRoom = true;

    public bool OpenEncyclopedia = true;

    public bool OpenFacebook = true;

    public bool OpenDailyGift = true;

    public bool OpenBackupData = true;

    public bool OpenAchievements = true;

    public bool OpenAnalytics = true;

    public bool OpenLoadingHero = true;

    public bool OpenLoginGoogle = true;

    public bool OpenMainMenu = true;

    public bool OpenCommunity = true;

    public bool OpenCredit = true;

    public bool OpenMoreGame = true;

    public bool OpenGiftCode = true;

    public bool ShowFPS;

    public bool ShowLog;
}
