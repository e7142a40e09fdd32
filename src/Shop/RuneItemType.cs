namespace Shop
{
    /// <summary>
    /// Which revealed runes the chest tab shows: none, the one of a single open or the ones of a multi open.
    /// </summary>
    public enum RuneItemType
    {
        None,
        OpenOnce,
        OpenMulti
    }
}
