// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms). There is no sign-in service here:
// the default platform never authenticates and answers every request with failure. A sign-in stand-in can plug in
// by setting Social.Active to its own ISocialPlatform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
    }

    // The platform in use when no sign-in service has been plugged in.
    internal sealed class NoSocialPlatform : ISocialPlatform
    {
        sealed class NoUser : ILocalUser
        {
            public string userName => "";
            public string id => "";
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        }

        public ILocalUser localUser { get; } = new NoUser();
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
        public void ShowAchievementsUI() => Debug.Log("Social: no achievements UI without a sign-in service");
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Game Center exists only on Apple devices.
    public static class GameCenterPlatform
    {
        public static void ResetAllAchievements(Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get => active ?? (active = new NoSocialPlatform());
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}
