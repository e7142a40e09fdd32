namespace Quest
{
    /// <summary>
    /// What a quest asks for; the quest tables name it.
    /// </summary>
    public enum QUEST_TYPE
    {
        KILL,
        KILL_BY,
        BUILD,
        UPGRADE,
        PLAY,
        COMPLETE,
        USE,
        CAST,
        BUY,
        COUNT,
        SELL,
        SURVIVAL
    }

    /// <summary>
    /// What a quest counts; the quest tables name it.
    /// </summary>
    public enum TARGET_TYPE
    {
        TOWER,
        HERO,
        ITEM,
        PLAY,
        STARS,
        WAVE,
        MAP,
        ENEMY
    }
}
