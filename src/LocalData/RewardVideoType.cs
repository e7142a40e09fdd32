namespace LocalData
{
    /// <summary>
    /// Rewards of a watched video, numbered as the rows of the reward video table.
    /// </summary>
    public enum RewardVideoType
    {
        Gem = 0,
        Crystal = 1,
        PowerItem = 2,
        RuneKey = 3,
        None = 4
    }
}
