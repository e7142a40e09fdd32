namespace Data
{
    /// <summary>
    /// Power item count, taken from the power item table at start.
    /// </summary>
    public class ConfigItem
    {
        public int MaxNumberItem;
    }
}
