namespace Data
{
    /// <summary>
    /// Resets of parts of the player's data, used when the saved upgrades no longer add up and from the
    /// settings' debug actions.
    /// </summary>
    public static class ClearData
    {
        /// <summary>
        /// Sets every bought upgrade back to level 0 (in memory; the caller saves Info).
        /// </summary>
        public static void ClearUpgradeData()
        {
            var upgrades = BaseUser.Instance.InfoData.Upgrades;
            if (upgrades == null) return;
            for (int i = 0; i < upgrades.Count; i++)
            {
                upgrades[i].Level = 0;
            }
        }

        /// <summary>
        /// Clears the upgrades, saves them and recounts the stars left to spend.
        /// </summary>
        public static void ClearCheckUpgradeData()
        {
            ClearUpgradeData();
            BaseUser.Instance.InfoData.SaveData();
            BaseUser.Instance.MoneyData.RefreshData();
        }
    }
}
