namespace Data
{
    /// <summary>
    /// What a saved unit record is (its Type in the save).
    /// </summary>
    public enum MapUnitType
    {
        Enemy = 0,
        Tower = 1,
        Hero = 2,
        Map = 3
    }
}
