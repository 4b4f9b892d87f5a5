/*
 * Tests the service integrations end to end: GDPR consent gating ad start-up, ad caching and
 * analytics reporting, the shared fields on every AppMetrica event, push notification delivery,
 * and Facebook and Firebase activation. Each test starts the game, drives it with input or
 * lifecycle commands, and checks the console output or the recorded events. Network callbacks are
 * fired directly through the private Appodeal field read with reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Example;
using MibeRix.Ads;
using MibeRix.Analytic;
using MibeRix.Melravex.ManagerSystem;
using MibeRix.Push;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ServiceTests : GameTest
    {
        /// <summary>
        /// Counts occurrences by splitting: e.g. "aXbXc" split on "X" gives 3 pieces, so 2.
        /// </summary>
        private static int Count(string text, string part) => text.Split(part).Length - 1;

        /// <summary>
        /// Reads AdManager's private appodeal field by reflection so tests can call the network's
        /// callbacks as if the SDK had fired them.
        /// </summary>
        internal static AppodealNetwork Appodeal =>
            (AppodealNetwork)typeof(AdManager).GetField("appodeal", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(MibeRix.Minonia.Ad.GetComponent<AdManager>());

        [Fact]
        public void ConsentIsAskedInTheEeaSavedOnYesAndAppliedSilentlyOnTheNextStart()
        {
            SetRegion("de-DE");
            Program.Start();
            Assert.NotNull(GameObject.Find("GDPR(Clone)"));

            // Of the three clicks, two open the privacy and terms links and the third opens
            // nothing, so exactly two OpenURL lines; Appodeal is not initialised before consent.
            Run("click GDPR 330 480", "click GDPR 440 480", "click GDPR 100 480");
            Assert.Contains("OpenURL https://example.com/privacy", Output.ToString());
            Assert.Contains("OpenURL https://example.com/terms", Output.ToString());
            Assert.Equal(2, Count(Output.ToString(), "OpenURL"));
            Assert.DoesNotContain("[Appodeal] initialize", Output.ToString());

            Run("click Yes", "frames 60");
            Assert.Null(GameObject.Find("GDPR(Clone)"));
            Assert.True(SaveSystem.Get<bool>("GDPR_Accepted"));
            Assert.Contains("[Appodeal] cache 3", Output.ToString());

            // After a restart the saved consent is applied without the window, so Appodeal has now
            // been initialised twice: once after Yes and once on this start.
            Restart();
            Assert.Null(GameObject.Find("GDPR(Clone)"));
            Assert.Equal(2, Count(Output.ToString(), "[Appodeal] initialize"));
        }

        [Fact]
        public void AdsAreCachedAfterTheirDelaysShownAndReported()
        {
            Program.Start();
            Assert.Contains("[Appodeal] initialize", Output.ToString());
            Assert.DoesNotContain("[Appodeal] cache", Output.ToString());
            Run("frames 60");
            Assert.Contains("[Appodeal] cache 3", Output.ToString());
            Assert.Contains("[Appodeal] cache 128", Output.ToString());

            Assert.True(MibeRix.Minonia.Ad.ShowAd("Menu"));
            // The click and load-failure callbacks are fired by hand; after one frame error_ad is
            // recorded before the start, close and click events, and the INTERSTITIAL content
            // event is logged twice.
            Appodeal.onInterstitialClicked();
            Appodeal.onInterstitialFailedToLoad();
            Run("frames 1");

            Assert.Equal(new[] { "error_ad", "Interstitial_video_start", "Interstitial_video_close", "Interstitial_video_click" },
                Events.Where(e => e.StartsWith("Interstitial") || e == "error_ad"));
            Assert.Equal("Menu", LastEvent("Interstitial_video_close")["ad_entry_point"]);
            Assert.Equal("InterstitialFailedToLoad", LastEvent("error_ad")["errorMessage"]);
            Assert.Equal(2, Count(Output.ToString(), "fb_content_id=INTERSTITIAL"));
        }

        [Fact]
        public void EveryEventCarriesTheSharedValuesToAppMetrica()
        {
            Program.Start();
            // A touch starts the level, and start_level must carry exactly these five shared keys;
            // launch_count_general is 1 on a first start.
            Run("down 270 480");

            var values = LastEvent("start_level");
            Assert.Equal(new[] { "device_id", "launch_count_daily", "launch_count_general", "level", "session_duration_sec" },
                values.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, values["device_id"]);
            Assert.Equal(1, values["launch_count_general"]);
        }

        [Fact]
        public void AnOpenedNotificationReachesOnOpenedAndEachKey()
        {
            Program.Start();
            var push = ToolboxSDK.GetManager<PushManager>();
            Assert.False(string.IsNullOrEmpty(push.playerID));
            Assert.Contains("[OneSignal] EndInit 00000000-0000-0000-0000-000000000000", Output.ToString());
            int opened = 0;
            var data = new List<string>();
            push.OnOpened += () => opened++;
            push.OnReciveData += (key, value) => data.Add(key + "=" + value);

            // The command opens a notification with two key=value pairs: OnOpened fires once and
            // OnReciveData once for each pair, in the given order.
            Run("push screen=shop bonus=5");

            Assert.Equal(1, opened);
            Assert.Equal(new[] { "screen=shop", "bonus=5" }, data);
        }

        [Fact]
        public void FacebookIsActivatedOnStartAndResumeAndFirebaseCollectsOnceChecked()
        {
            Program.Start();
            // Pausing logs no activation; only the start and the resume log one each, giving 1 and
            // then 2.
            Run("pause");
            Assert.Equal(1, Count(Output.ToString(), "LogAppEvent fb_mobile_activate_app"));
            Run("resume");
            Assert.Equal(2, Count(Output.ToString(), "LogAppEvent fb_mobile_activate_app"));

            var facebook = MibeRix.Minonia.Facebook;
            facebook.CompletedTutorial();
            facebook.Purchased();
            new FacebookAnalytic().ViewedContentAd("shop");
            new FacebookAnalytic().UnlockedAchievement("skin1");
            new FacebookAnalytic().SpentCredits(2);
            foreach (var name in new[] { "fb_mobile_tutorial_completion", "fb_mobile_purchase", "fb_content_id=shop", "fb_content_id=skin1", "fb_mobile_spent_credits 2" })
            {
                Assert.Contains(name, Output.ToString());
            }
            // Firebase collection is enabled later rather than during the call, so the test polls
            // for up to 5 seconds.
            Assert.True(SpinWait.SpinUntil(() => Firebase.Analytics.FirebaseAnalytics.AnalyticsCollectionEnabled, 5000));
        }
    }
}
