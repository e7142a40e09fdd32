namespace LocalData
{
    /// <summary>
    /// The limited sale bundles, numbered as their rows in the sale bundle table.
    /// </summary>
    public enum SalebundleType
    {
        None = -1,
        GemLimited = 2,
        WukongLimited = 3,
        ZelosLimited = 4,
        WukongZelosLimited = 5
    }
}
