/*
 * Sends player profile updates and gift codes to the server through GameClient. A language change
 * is first checked against the UserInfo held by BaseUser. If it qualifies, the new language is
 * saved locally and then sent, with the stored name and country, through the same update call
 * other callers use. Each update posts two JSON objects: the auth fields plus the API version, and
 * the profile fields.
 */
using UnityEngine;
using Data;
using System;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Data
{
    public class PlayerService : Singleton<PlayerService>
    {
        /// <summary>
        /// Sent as api_version with every profile update.
        /// </summary>
        private string apiVersion{ get {return "1";} }

        public void UpdateUserInfoFromLanguage(string languageCurrent, bool isShowLoading = true)
        {
            UserInfo userloadData = BaseUser.Instance.UserInfoData;
            // Runs only when the stored profile has a name, country, language and token, and the
            // new code differs and is exactly two characters. Stored "en" with "fr" sends an
            // update; "fr" again, or "fra", does nothing.
            if (!string.IsNullOrEmpty(userloadData.name) && !string.IsNullOrEmpty(userloadData.country)
                && !string.IsNullOrEmpty(userloadData.language) && !userloadData.language.Equals(languageCurrent)
                && !string.IsNullOrEmpty(userloadData.token_id) && languageCurrent.Length == 2)
            {
                // The local save happens before the post, and no callback is passed, so the stored
                // language stays changed whatever the server answers.
                userloadData.language = languageCurrent;
                userloadData.SaveData();
                UpdateUserInfo(userloadData.name, userloadData.country, userloadData.language, null, isShowLoading);
            }
        }

        // name , country = userData
		public void UpdateUserInfo(string name, string country, string language, System.Action<int> callback, bool isShowLoading = true)
		{
            UserInfo userData = BaseUser.Instance.UserInfoData;
            JObject param = new JObject();
            param["auth_provider"] = userData.auth_provider;
            param["auth_token"] =  userData.token_id;
            param["api_version"]= apiVersion;
			var data = new JObject ();
			data ["name"] = name;
			// Both country and language must be non-null, since ToLower is called on them.
			data ["country"] = country.ToLower ();
            data["language"] = language.ToLower();
            // Only the status code reaches the caller, and a null callback is allowed.
            GameClient.Instance.Post("player/update-info", param, data, (string result, int code) => {
					if (callback != null)
                        callback(code);
			}, isShowLoading);
		}

		public void GetGiftCode(string giftCode , System.Action<string , int> callback, bool isLoading = true)
		{
			var data = new JObject ();
			// Surrounding whitespace is removed. The callback gets both the response text and the
			// code.
			data ["gift_code"] = giftCode.Trim();
			GameClient.Instance.PostGiftCode("", null, data, callback, isLoading);
		}
        #region param class

        private class ParamUserInfo
        {
            [JsonProperty("name")]
            public string name;
            [JsonProperty("country")]
            public string country;
            [JsonProperty("language")]
            public string language;
            public ParamUserInfo(string name, string country, string language)
            {
                this.name = name;
                this.country = country;
                this.language = language;
            }
        }
        #endregion
    }
}
