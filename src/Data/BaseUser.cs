/*
 * Keeps one player's saved game state as a lazily created singleton made of thirteen parts, each
 * of which initialises, loads, saves, clears and refreshes itself; this class mostly forwards each
 * call to every part in turn. LoadData rebuilds every part except the data version from local
 * storage. SaveData writes all thirteen back. RefreshData pushes the loaded state out to sound,
 * the hero cache, achievements and listeners. For cloud sync, GetDataCloud serialises and
 * compresses the nine JSON-keyed parts, and SetDataFromCloud swaps in a new singleton built from
 * JSON, saves the restored parts, reloads everything and refreshes.
 */
#define E_LOG


using CompressString;
using Newtonsoft.Json;
using System;

using UnityEngine;
namespace Data
{
    public class BaseUser : IData
    {
        /// <summary>
        /// Shared instance behind Instance; InsertData and SetDataFromCloud replace it, so a
        /// reference taken earlier can point at an object that is no longer current.
        /// </summary>
        private static BaseUser instance;

        /// <summary>
        /// The short JSON keys on these nine fields are the names used in the cloud payload, so
        /// renaming one means an existing payload no longer fills that part.
        /// </summary>
        [JsonProperty("i")]
        private Info _i;

        [JsonProperty("qe")]
        private Quest _qe;

        [JsonProperty("mo")]
        private Money _mo;

        [JsonProperty("ui")]
        private UserInfo _user_info;

        [JsonProperty("sh")]
        private ShopData _shop_data;

        [JsonProperty("so")]
        private SocialData _social;

        [JsonProperty("da")]
        private Daily _daily;

        [JsonProperty("0")]
        private AssetsoryData _assetsory;
 
        [JsonProperty("1")]
        private Guide _gu;

        /// <summary>
        /// These four parts are left out of the cloud JSON and reach storage only through each
        /// part's own SaveData and LoadData.
        /// </summary>
        [JsonIgnore]
        private Setting _se;
        [JsonIgnore]
        private AnalyticsData _analytics;
        [JsonIgnore]
        private DataVersion _data_version;
        [JsonIgnore]
        private TutorialData _tutorial;

        /// <summary>
        /// Creates an empty BaseUser on first access; its parts stay null until a getter below or
        /// InitData touches them.
        /// </summary>
        public static BaseUser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BaseUser();
                }
                return instance;
            }
        }

        /// <summary>
        /// Every part getter below follows this pattern: it creates a default part on first access,
        /// so it never returns null, even right after the object comes from JSON with that key
        /// absent.
        /// </summary>
        [JsonIgnore]
        public Setting SettingData
        {
            get
            {
                if (_se == null)
                {
                    _se = new Setting();
                }
                return _se;
            }
        }

        [JsonIgnore]
        public Info InfoData
        {
            get
            {
                if (_i == null)
                {
                    _i = new Info();
                }
                return _i;
            }
        }

        [JsonIgnore]
        public Guide GuideData
        {
            get
            {
                if (_gu == null)
                {
                    _gu = new Guide();
                }
                return _gu;
            }
        }

        [JsonIgnore]
        public Quest QuestData
        {
            get
            {
                if (_qe == null)
                {
                    _qe = new Quest();
                }
                return _qe;
            }
        }

        [JsonIgnore]
        public Money MoneyData
        {
            get
            {
                if (_mo == null)
                {
                    _mo = new Money();
                }
                return _mo;
            }
        }

        [JsonIgnore]
        public UserInfo UserInfoData
        {
            get
            {
                if (_user_info == null)
                {
                    _user_info = new UserInfo();
                }
                return _user_info;
            }
        }

        [JsonIgnore]
        public ShopData ShopData
        {
            get
            {
                if (_shop_data == null)
                {
                    _shop_data = new ShopData();
                }
                return _shop_data;
            }
        }

        [JsonIgnore]
        public SocialData SocialData
        {
            get
            {
                if (_social == null)
                {
                    _social = new SocialData();
                }
                return _social;
            }
        }

        [JsonIgnore]
        public Daily Daily
        {
            get
            {
                if (_daily == null)
                {
                    _daily = new Daily();
                }
                return _daily;
            }
        }

        [JsonIgnore]
        public AnalyticsData AnalyticData
        {
            get
            {
                if (_analytics == null)
                {
                    _analytics = new AnalyticsData();
                }
                return _analytics;
            }
        }

        [JsonIgnore]
        public DataVersion DataVersion
        {
            get
            {
                if (_data_version == null)
                {
                    _data_version = new DataVersion();
                }
                return _data_version;
            }
        }

        [JsonIgnore]
        public TutorialData TutorialData
        {
            get
            {
                if (_tutorial == null)
                {
                    _tutorial = new TutorialData();
                }
                return _tutorial;
            }
        }

        [JsonIgnore]
        public AssetsoryData AssetsoryData
        {
            get
            {
                if (_assetsory == null)
                {
                    _assetsory = new AssetsoryData();
                }
                return _assetsory;
            }
        }

        /// <summary>
        /// Callback given to the anti-cheat detector in LoadData: each detection bumps the user's
        /// isC counter, and user info is saved only on the first one (isC == 1). Later detections
        /// raise the count in memory until user info is next saved by other code.
        /// </summary>
        private void IsCheat()
        {
            Log.Info("[Cheat] USER CHEAT____________");
            UserInfoData.isC++;
            if (UserInfoData.isC ==1)
            {
                UserInfoData.SaveData();
            }
        }

        /// <summary>
        /// Returns true only when a token_id exists, the stored login account is non-empty, and the
        /// two differ; a missing token or an empty stored account gives false.
        /// </summary>
        internal bool CheckNewUser()
        {
            var acc = PlayerPrefs.GetString("login_accout_data", string.Empty);
            var userId = Instance.UserInfoData.token_id;
            if(!string.IsNullOrEmpty(userId))
            {
                if (string.IsNullOrEmpty(acc))
                {
                    Instance.UserInfoData.token_id = userId;
                    return false;
                }
                else
                {
                    if (!userId.Equals(acc))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Total of Facebook rewards still open, summed from two daily counters (invite, share) and
        /// two social ones (join, like), each checked against its own max; for example 1 invite, 0
        /// share, 1 join and 0 like gives 2.
        /// </summary>
        public int GetCountNotifyFacebook(int maxShare, int maxInvite, int maxLike, int maxJoin)
        {
            var daily = Daily;
            var social = SocialData;
            if (daily == null || social == null)
                return 0;
            var numInvite = daily.Facebook.CheckCanReceiveInvite(maxInvite);
            var numShare = daily.Facebook.CheckCanReceiveShare(maxShare);
            var numJoin = social.facebook.CheckCanReceiveJoin(maxJoin);
            var numLike = social.facebook.CheckCanReceiveLike(maxLike);
            return numInvite + numShare + numLike + numJoin;
        }

        /// <summary>
        /// Gives every part its defaults; the getters build any part that does not exist yet.
        /// </summary>
        public override void InitData()
        {
            SettingData.InitData();
            InfoData.InitData();
            GuideData.InitData();
            QuestData.InitData();
            MoneyData.InitData();
            UserInfoData.InitData();
            ShopData.InitData();
            AssetsoryData.InitData();
            AnalyticData.InitData();
            SocialData.InitData();
            Daily.InitData();
            DataVersion.InitData();
            TutorialData.InitData();
        }

        /// <summary>
        /// Called with a BaseUser, this makes it the shared instance; any other object, or null,
        /// leaves the current instance as it is.
        /// </summary>
        public override void InsertData(IChildrenData data)
        {
            var temp = data as BaseUser;
            if (temp == null)
            {
                return;
            }
            BaseUser.instance = temp;
        }

        /// <summary>
        /// Run after load or restore: five parts recompute their state, then sound and the hero
        /// cache (with -1) update from the new data.
        /// </summary>
        public override void RefreshData()
        {
            MoneyData.RefreshData();
            AnalyticData.RefreshData();
            InfoData.RefreshData();
            Daily.RefreshData();
            GuideData.RefreshData();
            SingletonMonoBehaviour<SoundManager>.Instance.UpdateData();
            Singleton<BaseData>.Instance.UpdateCacheHero(-1);
            // Achievements are set up only when the social login is already authenticated.
            if (SingletonMonoBehaviour<SocialTD2.SocialManager>.Instance.Logins.Authenticated)
                SingletonMonoBehaviour<SocialTD2.SocialManager>.Instance.Achievements.Init();
            // Posted last so listeners read the data after every update above has been made.
            GlobalFunction.PostNotificationUpdateData(null);
        }
        
        /// <summary>
        /// Writes every part to its own storage; in test mode it first logs the full JSON and its
        /// compressed form, which is the same text GetDataCloud would push.
        /// </summary>
        public override void SaveData()
        {
            if (SingletonMonoBehaviour<LockScene>.Instance.IsTest)
            {
                string json = JsonConvert.SerializeObject(this);
                Log.Info("[DATA] data save:" + json);
                Log.Info("[DATA] data push: " + StringCompressor.CompressString(json));
            }
            InfoData.SaveData();
            QuestData.SaveData();
            MoneyData.SaveData();
            UserInfoData.SaveData();
            ShopData.SaveData();
            SocialData.SaveData();
            Daily.SaveData();
            AssetsoryData.SaveData();
            GuideData.SaveData();
            DataVersion.SaveData();
            SettingData.SaveData();
            AnalyticData.SaveData();
            TutorialData.SaveData();
        }

        /// <summary>
        /// Saves exactly the nine parts that come from the cloud JSON, so the restored values are
        /// in storage before LoadData reads them back.
        /// </summary>
        private void SaveDataAfterRestore()
        {
            InfoData.SaveData();
            QuestData.SaveData();
            MoneyData.SaveData();
            UserInfoData.SaveData();
            ShopData.SaveData();
            SocialData.SaveData();
            Daily.SaveData();
            AssetsoryData.SaveData();
            GuideData.SaveData();
        }
        /// <summary>
        /// Starts cheat detection with IsCheat, then reloads twelve parts through
        /// LoadAndInsertData; DataVersion is not loaded here but by LoadVersionData. It always
        /// returns null.
        /// </summary>
        public override string LoadData()
        {
            CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StartDetection(IsCheat);
            LoadAndInsertData<AnalyticsData>(AnalyticData);
            LoadAndInsertData<SocialData>(SocialData);
            LoadAndInsertData<Daily>(Daily);
            LoadAndInsertData<Info>(InfoData);
            LoadAndInsertData<Guide>(GuideData);
            LoadAndInsertData<Quest>(QuestData);
            LoadAndInsertData<Money>(MoneyData);
            LoadAndInsertData<Setting>(SettingData);
            LoadAndInsertData<UserInfo>(UserInfoData);
            LoadAndInsertData<ShopData>(ShopData);
            LoadAndInsertData<TutorialData>(TutorialData);
            LoadAndInsertData<AssetsoryData>(AssetsoryData);
            return null;
        }

        public void LoadUserInfoData()
        {
            LoadAndInsertData<UserInfo>(UserInfoData);
        }

        public void LoadSettingData()
        {
            LoadAndInsertData<Setting>(SettingData);
        }
        
        /// <summary>
        /// Resets a part, parses the JSON string that the part's own LoadData returns as T, and
        /// hands the result to the part's InsertData.
        /// </summary>
        private void LoadAndInsertData<T>(IData data)
        {
            if (data == null)
            {
                return;
            }
            // Defaults are set first, so when the load yields nothing the part is still in a
            // usable state.
            data.InitData();
            IData temp = null;
            try
            {
                // If parsing throws, or the result is not an IData, temp stays null.
                temp = JsonConvert.DeserializeObject<T>(data.LoadData()) as IData;
            }catch
            {
            }
            // Null is passed on as well, so each part's InsertData decides how to handle a failed
            // or empty load.
            data.InsertData(temp);
        }

        public void LoadVersionData()
        {
            LoadAndInsertData<DataVersion>(DataVersion);
        }

        /// <summary>
        /// Deletes the "user_account" preference and then clears all thirteen parts.
        /// </summary>
        public override void ClearData()
        {
            PlayerPrefs.DeleteKey("user_account");
            AnalyticData.ClearData();
            SocialData.ClearData();
            Daily.ClearData();
            InfoData.ClearData();
            GuideData.ClearData();
            QuestData.ClearData();
            MoneyData.ClearData();
            SettingData.ClearData();
            UserInfoData.ClearData();
            DataVersion.ClearData();
            ShopData.ClearData();
            TutorialData.ClearData();
            AssetsoryData.ClearData();
        }

        /// <summary>
        /// Serialises only the fields with JSON keys, compresses the text and returns it; both
        /// forms are also logged.
        /// </summary>
        public string GetDataCloud()
        {
            string json = JsonConvert.SerializeObject(this);
            string dataZip = StringCompressor.CompressString(json);
            Log.Info("[CLOUD] data save:" + json);
            Log.Info("[CLOUD] data push: " + dataZip);
            return dataZip;
        }

        /// <summary>
        /// Replaces the singleton with one parsed from data as BaseUser JSON, then saves the nine
        /// restored parts and reloads all parts from storage, so parts missing from the JSON come
        /// back from local data. With empty data nothing is replaced, and the current instance is
        /// only refreshed.
        /// </summary>
        public void SetDataFromCloud(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                instance = JsonConvert.DeserializeObject<BaseUser>(data);
                // Called on the new object, so the saved values are the restored ones, not the
                // previous player's.
                instance.SaveDataAfterRestore();
                instance.LoadData();
            }
            else
            {
                Log.Warning("[CLOUD] Data could is empty");
            }
            // Runs on both branches, so listeners are updated even when no cloud data came in.
            instance.RefreshData();
        }
    }
}
