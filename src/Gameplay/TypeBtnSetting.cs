/*
 * Enumerates settings button kinds; without explicit values they number in order, Music 0 through
 * GiftCode 11.
 */
namespace Gameplay
{
    /// <summary>
    /// What a SettingButton does.
    /// </summary>
    public enum TypeBtnSetting
    {
        Music,
        Sound,
        Shake,
        Home,
        Backup,
        Achievement,
        Language,
        Community,
        Credit,
        MoreGame,
        CheckIn,
        GiftCode
    }
}
