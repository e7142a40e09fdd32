namespace Data
{
    /// <summary>
    /// Tournament map count, taken from the tournament map tables at start.
    /// </summary>
    public class ConfigData
    {
        public int TournamentMaxNumberMap;
    }
}
