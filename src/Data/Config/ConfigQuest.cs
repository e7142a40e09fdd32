namespace Data
{
    /// <summary>
    /// Daily quest count, taken from the quest table at start.
    /// </summary>
    public class ConfigQuest
    {
        public int MaxNumberQuest;
    }
}
