namespace Quest
{
    /// <summary>
    /// The icon group of a quest; the value is the index in the QuestIcon sprites.
    /// </summary>
    public enum QuestImageType
    {
        None = -1,
        Kill,
        Play,
        Use
    }
}
