// Stand-in for the Facebook Unity SDK: Init completes at once and app events are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            Console.WriteLine("[FB] Init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[FB] ActivateApp" + (IsInitialized ? "" : " ignored: not initialized"));
        }

        /// <summary>
        /// Like the real SDK, an event sent before Init is dropped.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            if (!IsInitialized)
            {
                Console.WriteLine("[FB] LogAppEvent " + logEvent + " ignored: not initialized");
                return;
            }

            string value = valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "";
            IEnumerable<string> pairs = (parameters ?? new Dictionary<string, object>())
                .Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            Console.WriteLine("[FB] LogAppEvent " + logEvent + value + " {" + string.Join(", ", pairs) + "}");
        }
    }

    public static class AppEventName
    {
        public const string ActivatedApp = "fb_mobile_activate_app";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
        public const string Purchased = "fb_mobile_purchase";
        public const string ViewedContent = "fb_mobile_content_view";
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
        public const string SpentCredits = "fb_mobile_spent_credits";
    }

    public static class AppEventParameterName
    {
        public const string ContentType = "fb_content_type";
        public const string ContentID = "fb_content_id";
    }
}
