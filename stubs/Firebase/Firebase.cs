// Stand-in for the Firebase Unity SDK (Firebase, Firebase.Analytics): dependencies are always available and analytics
// calls are accepted and dropped (no analytics service here).
using System.Threading.Tasks;

namespace Firebase
{
    /// <summary>
    /// Reports dependencies as always Available and completes their fix at once, without checking
    /// the device as Firebase does; the analytics calls here record nothing.
    /// </summary>
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static Task FixDependenciesAsync()
        {
            return Task.CompletedTask;
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; }
        public object Value { get; }

        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public Parameter(string name, long value)
        {
            Name = name;
            Value = value;
        }

        public Parameter(string name, double value)
        {
            Name = name;
            Value = value;
        }
    }

    public static class FirebaseAnalytics
    {
        public const string UserPropertySignUpMethod = "sign_up_method";

        public static void LogEvent(string name)
        {
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
        }

        public static void SetUserProperty(string name, string value)
        {
        }

        public static void SetUserId(string userId)
        {
        }
    }
}
