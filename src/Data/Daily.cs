using Newtonsoft.Json;

namespace Data
{
    /// <summary>
    /// The player's per-day records (Facebook invites and shares, daily gift roll-up, cloud backups and
    /// rewarded videos), saved under "daily_data". They start over when the day, in UTC, changes.
    /// </summary>
    public class Daily : IData
    {
        [JsonProperty("f")]
        DailyFacebook facebook;

        [JsonProperty("r")]
        RollupData rollup;

        [JsonProperty("b")]
        DailyBackupAndRestore backupRestore;

        [JsonProperty("a")]
        DailyAds ads;

        /// <summary>
        /// The UTC day (days since 1970) the records belong to.
        /// </summary>
        [JsonProperty("d")]
        long day;

        public Daily()
        {
            key = "daily_data";
        }

        [JsonIgnore]
        public DailyFacebook Facebook
        {
            get
            {
                if (facebook == null) facebook = new DailyFacebook();
                return facebook;
            }
        }

        [JsonIgnore]
        public RollupData Rollup
        {
            get
            {
                if (rollup == null) rollup = new RollupData();
                return rollup;
            }
        }

        [JsonIgnore]
        public DailyBackupAndRestore BackupRestore
        {
            get
            {
                if (backupRestore == null) backupRestore = new DailyBackupAndRestore();
                return backupRestore;
            }
        }

        [JsonIgnore]
        public DailyAds Ads
        {
            get
            {
                if (ads == null) ads = new DailyAds();
                return ads;
            }
        }

        public override void InitData()
        {
            Facebook.InitData();
            Rollup.InitData();
            BackupRestore.InitData();
            Ads.InitData();
            day = 0;
        }

        public override void InsertData(IChildrenData data)
        {
            var temp = data as Daily;
            if (temp == null) return;
            Facebook.InsertData(temp.facebook);
            Rollup.InsertData(temp.rollup);
            BackupRestore.InsertData(temp.backupRestore);
            Ads.InsertData(temp.ads);
            day = temp.day;
        }

        /// <summary>
        /// Once the time is known, a day other than the saved one starts each record over, saves, and
        /// tells EventManager.OnNewDay.
        /// </summary>
        public override void RefreshData()
        {
            TimeManager time = TimeManager.Instance;
            if (!time.HadInitTime) return;
            long today = time.TimeSecondsUTC / 86400;
            if (today == day) return;
            day = today;
            Facebook.RefreshNewDay();
            Rollup.RefreshNewDay();
            BackupRestore.RefreshNewDay();
            Ads.RefreshNewDay();
            SaveData();
            EventManager.NewDay();
        }
    }
}
