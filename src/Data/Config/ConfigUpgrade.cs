namespace Data
{
    /// <summary>
    /// Star upgrades: one per UpgradeType from Archer to Hero, each with MaxLevelUpgrade levels.
    /// </summary>
    public class ConfigUpgrade
    {
        public int MaxLevelUpgrade = 5;

        public int MaxNumberUpgrade = 5;

        /// <summary>
        /// Rows per tower kind (levels 0 to 3 and the branch of the top level): a tower's number is
        /// id * MaxLevelTower + level + branch.
        /// </summary>
        public int MaxLevelTower = 5;
    }
}
