namespace UI
{
    /// <summary>
    /// The answer of the video-or-gem choice popup.
    /// </summary>
    public enum RequireChoiceCallbackType
    {
        None,
        RewardVideo,
        Gem,
        Exit
    }
}
