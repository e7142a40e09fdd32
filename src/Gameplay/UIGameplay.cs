namespace Gameplay
{
    /// <summary>
    /// A battle control that opens over the map (tower ring, hero portrait, item bag, wave
    /// button); UIManager keeps one open at a time.
    /// </summary>
    public interface UIGameplay
    {
        void Open();
        void Close();
        UIManager.UI_STATE GetUIType();
    }
}
