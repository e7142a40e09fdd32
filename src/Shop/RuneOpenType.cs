namespace Shop
{
    /// <summary>
    /// What opens a rune chest: the free timer, gems or a rune key.
    /// </summary>
    public enum RuneOpenType
    {
        None,
        Free,
        Gem,
        Key
    }
}
