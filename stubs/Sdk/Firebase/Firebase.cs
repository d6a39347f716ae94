// Stand-in for the Firebase SDK (FirebaseApp, DependencyStatus, FirebaseAnalytics): no Google services here; the dependency check answers Available and every analytics call is recorded.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        /// <summary>
        /// Always Available here without any check, whereas the real SDK inspects the device's
        /// Google Play services.
        /// </summary>
        public static DependencyStatus CheckDependencies() => DependencyStatus.Available;

        /// <summary>
        /// Completes at once and changes nothing, whereas the real call tries to make missing
        /// dependencies available.
        /// </summary>
        public static Task FixDependenciesAsync() => Task.CompletedTask;
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string UserPropertySignUpMethod = "sign_up_method";

        // Each call as { method, args... }, in order.
        public static readonly List<object[]> Calls = new List<object[]>();
        public static bool CollectionEnabled { get; private set; } = true;
        public static string UserId { get; private set; }
        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            CollectionEnabled = enabled;
            Calls.Add(new object[] { nameof(SetAnalyticsCollectionEnabled), enabled });
        }

        public static void SetUserProperty(string name, string value)
        {
            UserProperties[name] = value;
            Calls.Add(new object[] { nameof(SetUserProperty), name, value });
        }

        public static void SetUserId(string userId)
        {
            UserId = userId;
            Calls.Add(new object[] { nameof(SetUserId), userId });
        }

        public static void LogEvent(string name)
        {
            if (CollectionEnabled) Calls.Add(new object[] { nameof(LogEvent), name });
        }
    }
}
