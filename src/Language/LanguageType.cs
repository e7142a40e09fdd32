namespace Language
{
    /// <summary>
    /// The game's languages, named by their language codes (the localisation's codes); the number is the
    /// saved setting.
    /// </summary>
    public enum LanguageType
    {
        en = 0,
        vi = 1
    }
}
