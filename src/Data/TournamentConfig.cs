/*
 * Holds the tournament settings as JSON-mapped fields: season timing and rewards, player limits,
 * energy, rank groups, Elo values, score rules and grand rewards, each in its own nested class.
 * The object can be written to PlayerPrefs as JSON. GetMapId reads the player's map choice and
 * checks it against a limit taken from the shared BaseData config.
 */
#define E_LOG

using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Data
{
    public class TournamentConfig
    {
        /// <summary>
        /// Every field is mapped to a short numeric JSON key rather than its C# name, so renaming a
        /// field leaves the stored and received JSON unchanged, while changing a key number breaks
        /// reading of existing data.
        /// </summary>
        [JsonProperty("0")]
        public int version;

        [JsonProperty("1")]
        public Season season;

        [JsonProperty("2")]
        public Player player;

        [JsonProperty("3")]
        public Energy energy;

        /// <summary>
        /// Newtonsoft turns the JSON object keys, such as "1", into these int keys when reading,
        /// and back into strings when writing.
        /// </summary>
        [JsonProperty("4")]
        public Dictionary<int, Groups.Rank> groups;

        [JsonProperty("5")]
        public Dictionary<int, int> elos;

        [JsonProperty("6")]
        public long current_time;

        [JsonProperty("7")]
        public Score score;

        [JsonProperty("8")]
        public GrandReward grandReward;

        public TournamentConfig()
        {

        }

        public void ParseData(JObject data)
        {
        }

        public void SaveData()
        {
            // Writes the whole object, nested classes included, under a single PlayerPrefs key,
            // using the same numeric keys; each call replaces the earlier value.
            PlayerPrefs.SetString("tournament_config_data", JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// Only an upper bound is checked. With a limit of 5, map_to_play 3 returns 3, map_to_play
        /// 5 returns 0, and a null player returns 0.
        /// </summary>
        public int GetMapId()
        {
            var maxNumberMap = Singleton<BaseData>.Instance.configData.TournamentMaxNumberMap;
            if (player != null && player.map_to_play < maxNumberMap)
            {
                return player.map_to_play;
            }

            return 0;
        }

        #region reward class
        public class Season
        {
            [JsonProperty("0")]
            public int duration;

            [JsonProperty("1")]
            public int maintenance_duration;

            [JsonProperty("2")]
            public int number_per_grand_season;

            /// <summary>
            /// Each int key maps to a list of rewards, and each reward is an id, type and quantity
            /// triple.
            /// </summary>
            [JsonProperty("3")]
            public Dictionary<int, List<Reward>> rewards; 

            [JsonProperty("4")]
            public long tournament_start;

            public class Reward
            {
                [JsonProperty("0")]
                public int id;

                [JsonProperty("1")]
                public int type;

                [JsonProperty("2")]
                public int quantity;
            }
        }

        public class Player
        {
            [JsonProperty("0")]
            public int required_map;

            [JsonProperty("1")]
            public int number_lives;

            [JsonProperty("2")]
            public int max_item_usage;

            [JsonProperty("3")]
            public int map_to_play;
        }

        public class Energy
        {
            [JsonProperty("0")]
            public int max;

            [JsonProperty("1")]
            public int usage_per_play;

            [JsonProperty("2")]
            public int price;

            [JsonProperty("3")]
            public int reset_duration;
        }

        public class Groups
        {
            /// <summary>
            /// Unlike the other nested classes, these fields have no JsonProperty attribute, so
            /// they use their C# names as JSON keys.
            /// </summary>
            public Dictionary<int, Rank> ranks;

            public class Rank
            {
                [JsonProperty("0")]
                public int max_player;

                [JsonProperty("1")]
                public int number_player_rank_up;
            }
        }

        public class Elo
        {
            public Dictionary<int, int> elos;
        }

		public class Score
		{
			[JsonProperty("0")]
			public int score_per_second_call_wave_early;

			[JsonProperty("1")]
			public Dictionary<int, int> enemy_score;
		}

        public class GrandReward
        {
            /// <summary>
            /// The int array is stored as read; nothing in this class interprets its entries.
            /// </summary>
            [JsonProperty("0")]
            public int[] rate;

            [JsonProperty("1")]
            public Dictionary<int, List<Reward>> rewards;

            public class Reward
            {
                [JsonProperty("0")]
                public int id;

                [JsonProperty("1")]
                public int type;

                [JsonProperty("2")]
                public int quantity;
            }
        }

        #endregion
    }
}
