/*
 * Counts app launches in total and per day, where a day runs from 4:00 to 4:00, and keeps both
 * counts in PlayerPrefs. It then registers those counts, the device id and the session time as
 * static values added to every AnalyticBuilder event. OnInit creates the sender and updates the
 * counters through Open before registering the static values, which read the counters lazily at
 * send time. The social profile is created later, in Unity's Start, so Profile is null until then.
 */
using Minonia.Analytic;
using MibeRix.Melravex.ManagerSystem;
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace MibeRix.Analytic
{
    public class AnalyticManager : AbstractManagerSDK
    {
        private readonly string prefix = "Analytic_";
        private readonly System.Globalization.CultureInfo culture = CultureInfo.InvariantCulture;

        private int generalCount
        {
            // PlayerPrefs returns 0 for a missing key, so the first launch stores 1.
            get => PlayerPrefs.GetInt(prefix + "GeneralCount");
            set => PlayerPrefs.SetInt(prefix + "GeneralCount", value);
        }

        public AnalyticSender Sender;
        public SocialProfile Profile;

        public override void OnInit()
        {
            Sender = new AnalyticSender();
            Open();

            AnalyticBuilder.SetStaticString("device_id", () => SystemInfo.deviceUniqueIdentifier);
            AnalyticBuilder.SetStaticInt("launch_count_daily", () => PlayerPrefs.GetInt(prefix + "DailyCount"));
            AnalyticBuilder.SetStaticInt("launch_count_general", () => generalCount);
            AnalyticBuilder.SetStaticInt("session_duration_sec", () => (int)Time.realtimeSinceStartup);
        }

        private void Open()
        {
            generalCount += 1;
            int dailyCount = 1;

            string lastDateString = PlayerPrefs.GetString(prefix + "LastDateTime");
            DateTime lastDateTime = DateTime.Now;
            // Example: a launch at 02:30 gives 04:00 of the previous calendar day as curDateDay4,
            // and a launch at 10:00 gives 04:00 of the same day.
            DateTime curDateTime = DateTime.Now;
            // Stored reference is the last 4:00 at or before the launch, not midnight: a day runs
            // from 4:00 to 4:00.
            DateTime curDateDay4 = curDateTime.AddHours(-4).Date.AddHours(4);
            if (!string.IsNullOrEmpty(lastDateString))
            {
                // Invariant culture is used for both writing and parsing, so the stored text
                // round-trips whatever the device locale.
                lastDateTime = DateTime.Parse(lastDateString, culture);
            }
            else
            {
                // First run: the reference is the last 4:00.
                PlayerPrefs.SetString(prefix + "LastDateTime", curDateDay4.ToString(culture));
                lastDateTime = curDateDay4;
            }
            // Whole days since the reference, truncated: 30 hours gives 1, 23 gives 0.
            int deltaDay = (int)(curDateTime - lastDateTime).TotalDays;
            // On the first run deltaDay is 0, so the stored DailyCount plus one is used, and a
            // missing count reads as 0. With the reference at 04:00, a launch at 03:00 the next
            // day is 23 hours away and stays in the same day. A launch at 05:00 the next day is 25
            // hours away and resets the count to 1.
            if (deltaDay == 0)
            {
                dailyCount = PlayerPrefs.GetInt(prefix + "DailyCount") + 1;
            }
            else
            {
                dailyCount = 1;
            }
            // The reference moves only when the day changed, so within one day deltaDay keeps
            // being measured from the same 04:00.
            if (deltaDay != 0)
            {
                PlayerPrefs.SetString(prefix + "LastDateTime", curDateDay4.ToString(culture));
            }
            PlayerPrefs.SetInt(prefix + "DailyCount", dailyCount);
        }

        private void Start()
        {
            Profile = new SocialProfile();
            Profile.init();
        }
    }
}
