namespace Data
{
    /// <summary>
    /// The star upgrades, numbered as the rows of the upgrade table and the saved upgrade list.
    /// </summary>
    public enum UpgradeType
    {
        Archer = 0,
        Barrack = 1,
        Mage = 2,
        Golem = 3,
        Hero = 4,
        /// <summary>
        /// The item type new quest records start with.
        /// </summary>
        Time = 5
    }
}
