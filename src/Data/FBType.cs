namespace Data
{
    /// <summary>
    /// Facebook actions that give rewards, by their row in the Facebook table; LOGIN and NONE have none.
    /// </summary>
    public enum FBType
    {
        LIKE = 0,
        INVITE = 1,
        SHARE = 2,
        JOIN = 3,
        LOGIN = 4,
        NONE = 5
    }
}
