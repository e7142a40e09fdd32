/*
 * Holds the signed-in player's identity and locale and saves it as one JSON string under the
 * PlayerPrefs key "user_info". SaveData serializes the whole object. LoadData returns the stored
 * string without parsing it, so the caller must deserialize it. InitData sets defaults, and
 * InsertData copies another instance's values in. AutoSetData fills country and language from the
 * social and settings singletons when the current values fail the two-letter checks.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocialTD2;

namespace Data
{
    public class UserInfo : IData
    {
        /// <summary>
        /// The short JSON keys are the names used in the saved string. Renaming one breaks reading
        /// of data saved before the change.
        /// </summary>
        [JsonProperty("i")]
        public string token_id;
        [JsonProperty("n")]
        public string name;
        [JsonProperty("g")]
        public string google_name;
        [JsonProperty("c")]
        public string country;
        [JsonProperty("l")]
        public string language;
        [JsonProperty("a")]
        public int auth_provider;
        [JsonProperty("isC")]
        public int isC;

        public UserInfo() { }

        /// <summary>
        /// The headers that sign this player's requests to the game server.
        /// </summary>
        public JObject AuthHeader()
        {
            return new JObject
            {
                { "auth_provider", auth_provider },
                { "auth_token", token_id },
                { "api_version", "1" }
            };
        }

        public override void ClearData()
        {
            PlayerPrefs.DeleteKey("user_info");
        }

        public override string LoadData()
        {
            return PlayerPrefs.GetString("user_info");
        }

        public override void SaveData()
        {
            PlayerPrefs.SetString("user_info", JsonConvert.SerializeObject(this));
        }

        public override void InitData()
        {
            // Token and names become empty strings, and locale defaults to "US"/"en".
            // auth_provider and isC keep their current values.
            this.token_id = this.name = this.google_name = string.Empty;
            this.country = "US";
            this.language = "en";

        }

        /// <summary>
        /// Data of any other type makes the cast give null, and nothing changes. isC is not among
        /// the copied fields.
        /// </summary>
        public override void InsertData(IChildrenData data)
        {
            UserInfo newData = data as UserInfo;

            if (newData != null)
            {
                token_id = newData.token_id;
                name = newData.name;
                country = newData.country;
                auth_provider = newData.auth_provider;
                language = newData.language;
                google_name = newData.google_name;
            }
        }

        public bool CheckNeedSetCountry()
        {
            // Any value that is not exactly two characters counts as unset. For example, "USA"
            // (length 3) returns true and "VN" returns false.
            if (string.IsNullOrEmpty(this.country) || this.country.Length != 2)
            {
                return true;
            }

            return false;
        }

        public bool CheckNeedSetLanguage()
        {
            // Two-letter "iv" is also treated as unset, along with empty values and values of any
            // other length.
            if (string.IsNullOrEmpty(this.language) || this.language.Length != 2 || this.language.Equals("iv"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only fields that fail their checks are overwritten, so valid values entered by the user
        /// are kept.
        /// </summary>
        public void AutoSetData()
        {
            SocialManager manager = SocialManager.Instance;
            if (CheckNeedSetCountry())
            {
                country = manager.CountryCodeLocal;
            }
            if (CheckNeedSetLanguage())
            {
                // The language enum's member name becomes the stored code.
                language = BaseUser.Instance.SettingData.GetLanguageType.ToString();
            }
        }
    }
}
