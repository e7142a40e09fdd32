namespace Data
{
    /// <summary>
    /// Kinds of data file the server updates; the number is the server's data_type and the key of the saved
    /// versions.
    /// </summary>
    public enum DataType
    {
        ENEMY,
        HERO,
        CAMPAIGN_MAP,
        NEW,
        POWER,
        QUEST,
        SHOP,
        SOCIAL,
        TOURNAMENT_MAP,
        TOURNAMENT_CONFIG,
        TOWER,
        UPGRADE,
        ARCHER_TOWER_SKILL,
        BARRACK_TOWER_SKILL,
        ELF_BARRACK_TOWER_SKILL,
        GOLEM_TOWER_SKILL,
        MAGE_TOWER_SKILL
    }
}
