using System.Collections.Generic;
using Newtonsoft.Json;
using TowerType = MainMenuController.TowerType;

namespace Data
{
    /// <summary>
    /// Counters kept for the analytics reports, saved under "analytics_data" (never in the cloud backup):
    /// time spent per menu screen, the gem balance, first-time flags, campaign progress and play time,
    /// and the towers and power items used in the current battle.
    /// </summary>
    public class AnalyticsData : IData
    {
        public enum SessionType
        {
            HeroScene,
            UpgradeScene,
            ShopScene,
            QuestScene,
            EncyclopediaScene
        }

        [JsonProperty("s")]
        Dictionary<SessionType, AnalyticsSessionData> sessions = new Dictionary<SessionType, AnalyticsSessionData>();

        [JsonProperty("g")]
        float gem;

        [JsonProperty("i")]
        bool firstOpenIAP;

        [JsonProperty("h")]
        bool useGemUplevelHero;

        [JsonProperty("to")]
        bool tournamentOpened;

        [JsonProperty("m")]
        int numberMapCurrent = -1;

        [JsonProperty("ti")]
        float timeOnlineGame;

        [JsonProperty("p")]
        public int PassMapHeroNotDeads { get; set; }

        [JsonIgnore]
        Dictionary<PowerType, AnalyticsSessionData> powers = new Dictionary<PowerType, AnalyticsSessionData>();

        [JsonIgnore]
        Dictionary<TowerType, AnalyticsSessionData> towers = new Dictionary<TowerType, AnalyticsSessionData>();

        public AnalyticsData()
        {
            key = "analytics_data";
        }

        public override void InitData()
        {
            sessions.Clear();
            gem = 0;
            firstOpenIAP = useGemUplevelHero = tournamentOpened = false;
            numberMapCurrent = -1;
            timeOnlineGame = 0;
            PassMapHeroNotDeads = 0;
        }

        public override void InsertData(IChildrenData data)
        {
            var temp = data as AnalyticsData;
            if (temp == null) return;
            if (temp.sessions != null) sessions = temp.sessions;
            gem = temp.gem;
            firstOpenIAP = temp.firstOpenIAP;
            useGemUplevelHero = temp.useGemUplevelHero;
            tournamentOpened = temp.tournamentOpened;
            numberMapCurrent = temp.numberMapCurrent;
            timeOnlineGame = temp.timeOnlineGame;
            PassMapHeroNotDeads = temp.PassMapHeroNotDeads;
        }

        static AnalyticsSessionData Add<T>(Dictionary<T, AnalyticsSessionData> map, T type, int count, long seconds)
        {
            AnalyticsSessionData session;
            if (!map.TryGetValue(type, out session))
            {
                session = new AnalyticsSessionData();
                map[type] = session;
            }
            session.number += count;
            session.time += seconds;
            return session;
        }

        static AnalyticsSessionData Get<T>(Dictionary<T, AnalyticsSessionData> map, T type)
        {
            AnalyticsSessionData session;
            map.TryGetValue(type, out session);
            return session;
        }

        /// <summary>
        /// Adds visits and seconds spent on a menu screen.
        /// </summary>
        public void SetSession(int count, long seconds, SessionType type)
        {
            Add(sessions, type, count, seconds);
        }

        public void SetSession(int count, long seconds, PowerType type)
        {
            Add(powers, type, count, seconds);
        }

        /// <summary>
        /// A branch of 0 or more is also listed, for towers built at their top levels.
        /// </summary>
        public void SetSession(int count, long seconds, TowerType type, int branch)
        {
            var session = Add(towers, type, count, seconds);
            if (branch >= 0) session.others.Add(branch);
        }

        public AnalyticsSessionData GetSession(SessionType type)
        {
            return Get(sessions, type);
        }

        public AnalyticsSessionData GetSession(PowerType type)
        {
            return Get(powers, type);
        }

        public AnalyticsSessionData GetSession(TowerType type)
        {
            return Get(towers, type);
        }

        public void ClearSessionPowerItem()
        {
            powers.Clear();
        }

        public void ClearSessionTower()
        {
            towers.Clear();
        }

        public void SetGem(float value)
        {
            gem = value;
        }

        public float GetFlowGem()
        {
            return gem;
        }

        public bool CheckFirstOpenIAP()
        {
            return firstOpenIAP;
        }

        public void SetFirstOpenIAP()
        {
            firstOpenIAP = true;
        }

        /// <summary>
        /// True until the first hero level-up paid with gems.
        /// </summary>
        public bool CheckseGemUplevelHeroFirstOpen()
        {
            return !useGemUplevelHero;
        }

        public void SetUseGemUplevelHeroFirstOpen()
        {
            useGemUplevelHero = true;
        }

        /// <summary>
        /// True until the tournament is first opened.
        /// </summary>
        public bool CheckTournamentFirstOpen()
        {
            return !tournamentOpened;
        }

        public void SetTournamentFirstOpen()
        {
            tournamentOpened = true;
        }

        /// <summary>
        /// The furthest map won so far, -1 before the first victory.
        /// </summary>
        public int GetNumberMapCurrent()
        {
            return numberMapCurrent;
        }

        public void SetNumberMapCurrent(int mapId)
        {
            numberMapCurrent = mapId;
        }

        /// <summary>
        /// Hours played in total.
        /// </summary>
        public float GetTimeOnlineGame()
        {
            return timeOnlineGame;
        }

        public void AddTimeOnlineGame(float hours)
        {
            timeOnlineGame += hours;
        }
    }

    /// <summary>
    /// How many times something was used or visited, the seconds spent, and other values to report (tower
    /// branches).
    /// </summary>
    public class AnalyticsSessionData
    {
        [JsonProperty("n")]
        public int number;

        [JsonProperty("t")]
        public long time;

        [JsonIgnore]
        public List<int> others = new List<int>();
    }
}
