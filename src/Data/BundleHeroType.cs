namespace Data
{
    /// <summary>
    /// The hero sale bundles, by their row in the sale bundle table.
    /// </summary>
    public enum BundleHeroType
    {
        CHAMPION = 0,
        SUPER_HERO = 1
    }
}
