namespace Language
{
    /// <summary>
    /// What the language picker chooses: the game language or the player's country.
    /// </summary>
    public enum SelectLanguageType
    {
        SetLanguage,
        SetCountry
    }
}
