// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): a local sign-in service. Signing in
// succeeds for a fixed local player, achievement reports are kept in memory and accepted, and saved games are files
// (see SavedGame.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public string id => "local_player";
        public string userName => "Local Player";
        public string Email => string.Empty;
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }

        // There is no token service here: no token is issued.
        public string GetIdToken()
        {
            return string.Empty;
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100.0;
        }

        private static PlayGamesPlatform instance;
        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        private readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public ILocalUser localUser => user;

        public ISavedGameClient SavedGame { get; } = new LocalSavedGameClient();

        /// <summary>
        /// Ignores the configuration, which the plugin applies to its client, and replaces the
        /// platform, losing its recorded progress.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Empty here, where the plugin gives a code from Google's servers for the signed-in
        /// player.
        /// </summary>
        public string GetServerAuthCode()
        {
            return string.Empty;
        }

        public void SignOut()
        {
            user.authenticated = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!achievements.TryGetValue(achievementID, out Achievement a))
            {
                achievements[achievementID] = a = new Achievement { id = achievementID };
            }
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            callback?.Invoke(true);
        }

        // The total step count of an achievement is not known here, so increments are accepted without changing progress.
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(achievements.Values.ToArray<IAchievement>());
        }

        /// <summary>
        /// Only logs here, where the plugin opens Google Play's achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGames: no achievements UI here");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }

    public class PlayGamesClientConfiguration
    {
        /// <summary>
        /// Every option is dropped here: the built configuration carries none, unlike the plugin's.
        /// </summary>
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public Builder RequestEmail()
            {
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public Builder RequestIdToken()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
