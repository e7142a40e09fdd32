using System;
using System.Collections.Generic;
using Data;
using Gameplay;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tournament
{
    /// <summary>
    /// Client of the tournament routes (GameAPI) through GameClient. Every call sends the signed-in player's auth
    /// headers; the player's state is kept in Data and the last config received in Config (saved by
    /// TournamentConfig.SaveData).
    /// </summary>
    public class TournamentService : Singleton<TournamentService>
    {
        private TournamentData data;
        private TournamentConfig config;

        public TournamentData Data
        {
            get
            {
                if (data == null)
                {
                    LoadData();
                }
                return data;
            }
        }

        public TournamentConfig Config
        {
            get
            {
                if (config == null)
                {
                    config = Load(new TournamentConfig(), UnityEngine.PlayerPrefs.GetString("tournament_config_data", string.Empty));
                }
                return config;
            }
        }

        public void LoadData()
        {
            var loaded = new TournamentData();
            data = Load(loaded, loaded.LoadData()) ?? new TournamentData();
        }

        private static T Load<T>(T target, string json) where T : class
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonConvert.PopulateObject(json, target);
                return target;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private JObject Header()
        {
            return BaseUser.Instance.UserInfoData.AuthHeader();
        }

        /// <summary>
        /// The last maintenance_duration seconds of a season, while the server closes it.
        /// </summary>
        public bool CheckDuringMaintenance()
        {
            if (Config == null || Config.season == null)
            {
                return false;
            }
            long remain = Data.SeasonEndTime - Singleton<TimeManager>.Instance.TimeSecondsUTC;
            return remain >= 0 && remain < Config.season.maintenance_duration;
        }

        public int GetSeasonCurrent()
        {
            return Data.Season;
        }

        public void GetConfig(Action<int, bool> callback)
        {
            GameClient.Instance.Get(GameAPI.TournamentGetConfig, Header(), (result, code) =>
            {
                TournamentConfig received = code == GameClientStatusCode.Success ? Load(new TournamentConfig(), result) : null;
                if (received != null)
                {
                    config = received;
                    config.SaveData();
                }
                callback?.Invoke(code, received != null);
            });
        }

        /// <summary>
        /// Refreshes Data from the server's player record; a name the server holds becomes the player's name.
        /// </summary>
        public void GetPlayerRankingData(Action<int> callback, bool isShowLoading = false)
        {
            GameClient.Instance.Get(GameAPI.TournamentGetPlayerRanking, Header(), (result, code) =>
            {
                PlayerRecord record = code == GameClientStatusCode.Success ? Load(new PlayerRecord(), result) : null;
                if (record != null)
                {
                    UserInfo user = BaseUser.Instance.UserInfoData;
                    if (!string.IsNullOrEmpty(record.name) && record.name != user.name)
                    {
                        user.name = record.name;
                        user.SaveData();
                    }
                    Data.PlayerData.PlayerData = new PlayerData() { rank = record.rank, elo = record.elo, country = record.country };
                    Data.RankCurrent = record.rank;
                    Data.Energy = record.energy;
                    Data.Season = record.season;
                    Data.SeasonEndTime = record.season_end_time;
                    Data.SaveData();
                }
                callback?.Invoke(code);
            }, isShowLoading);
        }

        /// <summary>
        /// Play needs the energy of one play (config energy.usage_per_play) by the server's count. With
        /// isSelectHero the player picks the heroes first, in SelectHeroScene, which reports the result.
        /// </summary>
        public void CheckPlayTournament(Action<PopupCallbackType> callback, bool isSelectHero)
        {
            GetPlayerRankingData(code =>
            {
                if (code != GameClientStatusCode.Success || Config == null || Data.Energy < Config.energy.usage_per_play)
                {
                    callback?.Invoke(PopupCallbackType.Error);
                    return;
                }
                Singleton<Gameplay.GameData>.Instance.MapId = Config.GetMapId();
                if (isSelectHero)
                {
                    SSSceneManager.Instance.AddScreen(Constant.SceneName.SelectHeroScene, new RewardGamePlayData()
                    {
                        idMap = Singleton<Gameplay.GameData>.Instance.MapId,
                        playType = PlayType.Endless,
                        callback = callback
                    });
                }
                else
                {
                    callback?.Invoke(PopupCallbackType.Play);
                }
            }, true);
        }

        public void GetRanking(int index, Action<string> callback)
        {
            GameClient.Instance.Get(GameAPI.TournamentGetRanking, Header(), new JObject { { "type", index } }, (result, code) =>
            {
                callback?.Invoke(code == GameClientStatusCode.Success ? result : string.Empty);
            });
        }

        /// <summary>
        /// Starts a play on the server, which spends its energy; Energy takes the server's count.
        /// </summary>
        public void StartGame(Action<bool> callback, bool isShowLoading)
        {
            GameClient.Instance.Post(GameAPI.TournamentStart, Header(), null, (result, code) =>
            {
                EnergyReply reply = Load(new EnergyReply(), result);
                if (reply != null)
                {
                    Data.Energy = reply.energy;
                    Data.SaveData();
                }
                callback?.Invoke(code == GameClientStatusCode.Success);
            }, isShowLoading);
        }

        /// <summary>
        /// Sends a finished play (GamePlayData as JSON); the server scores it from the kills and the early calls.
        /// </summary>
        public void UpdateRanking(string json, Action<bool> callback, bool isShowLoading)
        {
            GameClient.Instance.Post(GameAPI.TournamentUpdateRanking, Header(), json, (result, code) =>
            {
                callback?.Invoke(code == GameClientStatusCode.Success);
            }, isShowLoading);
        }

        public void GetUnclaimedRankingReward(Action<int[]> callback)
        {
            GameClient.Instance.Get(GameAPI.TournamentGetUnclaimedRankingReward, Header(), (result, code) =>
            {
                int[] ids = null;
                if (code == GameClientStatusCode.Success)
                {
                    try
                    {
                        ids = JsonConvert.DeserializeObject<int[]>(result);
                    }
                    catch (Exception)
                    {
                    }
                }
                callback?.Invoke(ids);
            });
        }

        /// <summary>
        /// json is {"0":[reward ids]}; the server pays each unclaimed id once, as {"id":[rewards]}.
        /// </summary>
        public void ClaimRankingReward(string json, Action<Dictionary<int, List<TournamentConfig.Season.Reward>>> callback)
        {
            GameClient.Instance.Post(GameAPI.TournamentClaimRankingReward, Header(), json, (result, code) =>
            {
                Dictionary<int, List<TournamentConfig.Season.Reward>> rewards = null;
                if (code == GameClientStatusCode.Success)
                {
                    try
                    {
                        rewards = JsonConvert.DeserializeObject<Dictionary<int, List<TournamentConfig.Season.Reward>>>(result);
                    }
                    catch (Exception)
                    {
                    }
                }
                callback?.Invoke(rewards);
            });
        }

        private class PlayerRecord
        {
            [JsonProperty("0")]
            public string name;

            [JsonProperty("1")]
            public string country;

            [JsonProperty("2")]
            public int rank;

            [JsonProperty("3")]
            public long elo;

            [JsonProperty("4")]
            public int energy;

            [JsonProperty("5")]
            public int season;

            [JsonProperty("6")]
            public long season_end_time;
        }

        private class EnergyReply
        {
            [JsonProperty("0")]
            public int energy;
        }
    }
}
