namespace Data
{
    /// <summary>
    /// Campaign limits. MaxNumberMap is counted from the map tables at start.
    /// </summary>
    public class ConfigMap
    {
        public int MaxNumberMap;

        /// <summary>
        /// Stars a map gives in normal mode; stars above it are hard-mode stars.
        /// </summary>
        public int MaxNumberStar = 3;
    }
}
