// Stand-in for the Firebase Unity SDK: the dependency check passes and the analytics switch is kept and printed.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavailableMissing,
        UnavailablePermission,
        UnavailableUpdaterequired,
        UnavailableUpdating,
        UnavailableOther
    }

    public class FirebaseApp
    {
        /// <summary>
        /// Runs on the thread pool like the real check, so continuations may run off the caller's thread.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.Run(() =>
            {
                Console.WriteLine("[Firebase] CheckAndFixDependenciesAsync " + DependencyStatus.Available);
                return DependencyStatus.Available;
            });
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static bool AnalyticsCollectionEnabled { get; private set; }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            AnalyticsCollectionEnabled = enabled;
            Console.WriteLine("[Firebase] SetAnalyticsCollectionEnabled " + enabled);
        }
    }
}
