namespace Data
{
    /// <summary>
    /// The tower prefab lists BaseData holds.
    /// </summary>
    public enum PrefabDataType
    {
        Archer,
        Barrack,
        Mage,
        Golem,
        ElfBarrack
    }
}
