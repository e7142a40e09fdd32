using Data;
using Newtonsoft.Json;

namespace Tournament
{
    /// <summary>
    /// The player's tournament state as the server last sent it, with the local flags; saved in PlayerPrefs
    /// "tournament_data". PlayerData holds the player's own rows of the last rankings seen, in memory only.
    /// </summary>
    public class TournamentData : IData
    {
        [JsonProperty("r")]
        private bool canReceive;

        [JsonProperty("f")]
        public bool IsFirstOpen { get; set; }

        [JsonProperty("s")]
        public int Season { get; set; }

        [JsonProperty("t")]
        public long SeasonEndTime { get; set; }

        [JsonProperty("e")]
        public int Energy { get; set; }

        [JsonProperty("k")]
        public int RankCurrent { get; set; }

        [JsonProperty("b")]
        public float BestScore { get; set; }

        [JsonIgnore]
        public TournamentPlayerData PlayerData = new TournamentPlayerData();

        public TournamentData()
        {
            key = "tournament_data";
        }

        public bool CanReceive
        {
            get { return canReceive; }
        }

        public void SetCanReceived(bool value)
        {
            canReceive = value;
        }

        public class TournamentPlayerData
        {
            public TournamentItem SeasonData = new TournamentItem();
            public TournamentItem GroupData = new TournamentItem();
            public TournamentGrandItem GrandSeasonData = new TournamentGrandItem();
            public PlayerData PlayerData = new PlayerData();

            /// <summary>
            /// Estimated place of a player below a list of count rows whose last row has lastScore: just after
            /// the list, plus count more places for each full lastScore the player is behind.
            /// </summary>
            public long GetFakeOrder(long myScore, long lastScore, int count)
            {
                if (lastScore <= 0 || myScore >= lastScore)
                {
                    return count + 1;
                }
                return count + 1 + (long)((lastScore - myScore) * (double)count / lastScore);
            }

            // A row that is not found is kept as a blank row, so the owner rows read zeros instead of null.
            public void SetPlayerSeasonData(TournamentItem item)
            {
                SeasonData = item ?? new TournamentItem();
            }

            public void SetPlayerGroupData(TournamentItem item)
            {
                GroupData = item ?? new TournamentItem();
            }

            public void SetPlayerGrandSeasonData(TournamentGrandItem item)
            {
                GrandSeasonData = item ?? new TournamentGrandItem();
            }
        }
    }

    /// <summary>
    /// The player's record on the server: tier, grand-season elo and country.
    /// </summary>
    public class PlayerData
    {
        public int rank;
        public long elo;
        public string country;
    }

    /// <summary>
    /// Tournament tiers; the number is the key of the rank text, icon and season reward row.
    /// </summary>
    public enum RankType
    {
        None = -1,
        Bronze = 0,
        Silver = 1,
        Gold = 2,
        Platinum = 3,
        Diamond = 4
    }

    /// <summary>
    /// Data of the "TournamentSetNameScene" popup; callback(true) once a name is set.
    /// </summary>
    public class TournamentSetNameData
    {
        public System.Action<bool> callback;
    }
}
