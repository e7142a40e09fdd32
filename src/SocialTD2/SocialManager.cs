/*
 * Singleton MonoBehaviour that creates one login, analytics, achievements and Facebook service and
 * hands them out through properties. Device language and country are detected once, falling back
 * to "en" and "US". Init lets Google login start only when LockScene allows it and
 * GlobalFunctionMonoBehaviour reports a connection, and otherwise reports false to the callback.
 * Authenticated reads the active social platform's local user; TDAchievements checks it before its
 * platform calls.
 */
using DG.Tweening;
using System;
using Quest;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using UI;
using System.Globalization;


namespace SocialTD2
{
    public class SocialManager : SingletonMonoBehaviour<SocialManager>
    {
        #region public variable

     

        private string _CountryCodeLocal;

        private string _LanugageCodeLocal;

        /// <summary>
        /// Set after the first detection so later calls to UpdateCountryAndLanguageLocal return at
        /// once.
        /// </summary>
        private bool CheckUpdateLanguage = false;

        public string URL_GOOGLE_DRIVER = "https://docs.google.com/forms/d/e/YOUR_FORM_ID/viewform?usp=sf_link";

        public string STORE_LINK
        {
            get { return "https://play.google.com/store/apps/details?id=com.example.empire.warriors.td"; }
        }

        public string MORE_GAME_LINK
        {
            get { return "market://details?id=com.example.ninja.stickman.legends"; }
        }

        public string FBFANPAGE_ID = "YOUR_FACEBOOK_PAGE_ID";
        public string FBGROUP_ID = "YOUR_FACEBOOK_GROUP_ID";
        public string URL_GOOGLE_APP = "market://details?id=com.example.empire.warriors.td";//GooglePlayId
        #endregion

        Texture2D savedImage;

        #region private variable

        const string save_filename = "save_td2";

        #endregion
        TDLogin logins = new TDLogin();
        TDAnalytics analytics = new TDAnalytics();
        TDAchievements achievements = new TDAchievements();
        FacebookService facebooks = new FacebookService();
        bool isTest;

        /// <summary>
        /// Init stores the login callback here but invokes the callback argument directly.
        /// </summary>
        System.Action<bool> CallbackLogin;
       
        /// <summary>
        /// Detection runs as soon as the instance is constructed.
        /// </summary>
        public SocialManager()
        {
          
            UpdateCountryAndLanguageLocal();
        }
        /// <summary>
        /// Returns "US" when detection left the field null or empty; LanguageCodeLocal below does
        /// the same with "en".
        /// </summary>
        public string CountryCodeLocal
        {
            get
            {
                if (string.IsNullOrEmpty(_CountryCodeLocal))
                {
                    return "US";
                }
                return _CountryCodeLocal;
            }
        }
        public string LanguageCodeLocal
        {
            get
            {
                if (string.IsNullOrEmpty(_LanugageCodeLocal))
                {
                    return "en";
                }
                return _LanugageCodeLocal;
            }
        }
        /// <summary>
        /// Reads the current UI culture's language and the current region. A code that is not two
        /// letters long, such as a three-letter language code, or that equals "iv" (the invariant
        /// culture's code), falls back to the default. Any exception is swallowed and leaves
        /// whatever values were set before it.
        /// </summary>
        public void UpdateCountryAndLanguageLocal()
        {
            if (CheckUpdateLanguage)
            {
                return;
            }
            string LanguageCode = "en";
            string CountryCode = "US";
            try
            {
                LanguageCode = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                CountryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                if (LanguageCode.Equals("iv") || LanguageCode.Length != 2)
                {
                    LanguageCode = "en";
                }
                if (CountryCode.Equals("iv") || CountryCode.Length != 2)
                {
                    CountryCode = "US";
                }

            }
            catch
            {

            }
            _CountryCodeLocal = CountryCode;
            _LanugageCodeLocal = LanguageCode;
            CheckUpdateLanguage = true;
        }

        /// <summary>
        /// The loading bar gets GameClient's timeout before anything else. In every branch a
        /// non-null callback is invoked once: with the login result, or with false when login is
        /// turned off or there is no connection.
        /// </summary>
        public void Init(Action<bool> callback)
        {
            CallbackLogin = callback;
            isTest = SingletonMonoBehaviour<LockScene>.Instance.IsTest;
            LoadingBar.Instance.UpdateTimeRemain(SingletonMonoBehaviour<GameClient>.Instance.TimeOut);
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenLoginGoogle)
            {
                if (GlobalFunctionMonoBehaviour.Instance.IsConnect)
                {
                    logins.Login((result) =>
                    {
                        Log.Info("[Login] Callback Login: " + result);
                        if (callback != null)
                            callback(result);
                    });
                }
                else if (callback != null)
                    callback(false);
            }
            else if (callback != null)
                callback(false);
        }


        
        /// <summary>
        /// Unity calls this when the component is disabled; the analytics session is logged only
        /// when analytics is open.
        /// </summary>
        public void OnDisable()
        {
            if (analytics.IsOpen)
                analytics.LogSession();
        }

        #region Core


        public TDAchievements Achievements { get { return achievements; } }

        public TDAnalytics Analytics { get { return analytics; } }

        public TDLogin Logins { get { return logins; } }

        public FacebookService Facebooks { get { return facebooks; } }


        /// <summary>
        /// Returns an empty string rather than null when the platform has no user name.
        /// </summary>
        public string GetUserName()
        {
            if (string.IsNullOrEmpty(Social.localUser.userName))
                return string.Empty;
            return Social.localUser.userName;
        }

        /// <summary>
        /// Read live from the active platform on every access, so it reflects the current
        /// authentication state.
        /// </summary>
        public bool Authenticated
        {
            get { return Social.Active.localUser.authenticated; }
        }


        public void OpenMoreGame()
        {
            Application.OpenURL(MORE_GAME_LINK);
        }

        


        #endregion

    }
}
