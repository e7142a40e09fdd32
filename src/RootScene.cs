using UnityEngine;

/// <summary>
/// The scene manager of the game's base scene: it opens the loading scene and then MainMenu, whose start-up goes home to
/// the world map. It names the controllers of the scenes whose class is named otherwise.
/// </summary>
public class RootScene : SSSceneManager
{
    /// <summary>
    /// The on-screen log, shown in test mode only.
    /// </summary>
    public Canvas LogGo;

    /// <summary>
    /// The sorting order of the home scene's canvas; the scenes opened over it draw above it.
    /// </summary>
    public int HomeSortOrder { get; private set; }

    public override void Awake()
    {
        SceneTypes[Constant.SceneName.MainMenu] = typeof(MainMenuScene);
        SceneTypes[Constant.SceneName.WorldMap] = typeof(UI.WorldMapController);
        SceneTypes[Constant.SceneName.Gameplay] = typeof(Gameplay.GamePlayScene);
        SceneTypes["TutorialPointScene"] = typeof(Tutorial.TutorialScene);
        SceneTypes[Constant.SceneName.ShopSalebundleNotHeroScene] = typeof(Shop.ShopSalebundleScene);
        SceneTypes[Constant.SceneName.ShopSalebundleMultiHeroScene] = typeof(Shop.ShopSalebundleScene);
        m_FirstSceneName = Constant.SceneName.MainMenu;
        m_HomeSceneName = Constant.SceneName.WorldMap;
        base.Awake();
        if (LogGo == null)
        {
            GameObject log = new GameObject("Log");
            log.transform.SetParent(transform, false);
            LogGo = log.AddComponent<Canvas>();
            LogGo.enabled = false;
        }
    }

    public override void Start()
    {
        ShowLoading();
        base.Start();
    }

    /// <summary>
    /// Reloads the whole UI from MainMenu with local data only (after the language changed or the data was cleared).
    /// </summary>
    public void Init()
    {
        Screen(Constant.SceneName.MainMenu, true);
    }

    public void UpdateSortOrderCanvasHomeScene(int sortingOrder)
    {
        HomeSortOrder = sortingOrder;
    }
}
