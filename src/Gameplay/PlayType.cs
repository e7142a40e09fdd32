namespace Gameplay
{
    /// <summary>
    /// Kind of battle. Campaign is first, so a GameData nobody set plays the campaign.
    /// </summary>
    public enum PlayType
    {
        Campaign,
        Endless,
        PvP
    }

    /// <summary>
    /// What a popup reports back to the scene that opened it.
    /// </summary>
    public enum PopupCallbackType
    {
        None,
        Continue,
        Feedback,
        Replay,
        Quit,
        Play,
        Animation,
        Error,
        GoToMainMenu,
        ReloadWorldMap
    }
}
