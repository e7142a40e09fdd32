namespace Data
{
    /// <summary>
    /// The colour lists BaseData holds.
    /// </summary>
    public enum ColorType
    {
        Salebundle
    }
}
