/*
 * Exercises the ad controller's spacing, reward, no-ads, platform, idle and banner rules, then
 * standalone helpers: ad settings loading, the pooled change dispatcher, StringEnum, daily launch
 * counting, weighted random choice and MD5. The ad tests start the game and run 60 frames first so
 * ads are cached before ShowAd or ShowRewardAd is called. They then drive time with frame commands
 * and read the console output or the recorded analytics events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Example;
using MibeRix.Ads;
using MibeRix.Tools;
using ru.melvanor.change_dispathcher;
using ru.melvanor.utils;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ServiceRuleTests : GameTest
    {
        private static AdController Ad => MibeRix.Minonia.Ad;

        /// <summary>
        /// Sixty frames is the delay after which the caching calls appear in the output, so ads can
        /// be shown right away.
        /// </summary>
        private static void StartWithAdsCached()
        {
            Program.Start();
            Run("frames 60");
        }

        [Fact]
        public void FullScreenAdsAreSpacedByTheLastShowThreshold()
        {
            StartWithAdsCached();
            Assert.True(Ad.ShowAd("First"));
            Run("frames 60");

            // Sixty frames after a show, the last-show threshold still blocks both interstitial
            // and rewarded ads; 1500 more frames clear it.
            Assert.False(Ad.isCanShow);
            Assert.False(Ad.ShowAd("Second"));
            Assert.False(Ad.ShowRewardAd(result => { }));
            Run("frames 1500");
            Assert.True(Ad.ShowAd("Third"));
        }

        [Fact]
        public void EachRewardCallbackGetsOneResultTrueWhenWatchedFalseWhenClosedEarly()
        {
            StartWithAdsCached();
            // A zero last-show threshold removes spacing, so only the in-progress reward and the
            // skip flag decide each result.
            Ad.adSettings.TrasholdLastShow = 0;
            var results = new List<bool>();
            Action<bool> callback = results.Add;

            Assert.True(Ad.ShowRewardAd(callback));
            // A second request while the first rewarded ad is still open is refused, and its
            // callback is not called.
            Assert.False(Ad.ShowRewardAd(callback));
            Run("frames 60");
            Assert.Equal(new[] { true }, results);

            // With skipping on, the ad still starts, but closing early reports false to the
            // callback after one frame.
            AppodealAds.Unity.Api.Appodeal.SkipRewardedVideo = true;
            Assert.True(Ad.ShowRewardAd(callback));
            Run("frames 1");
            Assert.Equal(new[] { true, false }, results);

            Ad.isAutoReward = true;
            // With auto-reward on, the call returns false yet calls the callback with true at
            // once, without a frame passing.
            Assert.False(Ad.ShowRewardAd(callback));
            Assert.Equal(new[] { true, false, true }, results);
        }

        [Fact]
        public void NoAdsBlocksInterstitialsAndTheBanner()
        {
            StartWithAdsCached();
            Ad.isNoAds = true;

            Assert.False(Ad.ShowAd("Menu"));
            Ad.ShowBottomBanner();
            Run("frames 1");

            Assert.DoesNotContain("[Appodeal] show", Output.ToString());

            // A separate AdManager given true in both Init and OnPolicy also refuses
            // interstitials.
            var adFree = new GameObject("AdFree").AddComponent<AdManager>();
            adFree.Init(true);
            adFree.OnPolicy(true);
            Assert.False(adFree.ShowInterstitialVideo());
        }

        [Fact]
        public void OnAnIosDeviceTheAdNetworksReadTheIosIds()
        {
            // The platform must be set before Program.Start, because the networks read their IDs
            // while initialising.
            Application.platform = RuntimePlatform.IPhonePlayer;
            Program.Start();

            Assert.Contains("[AdMob] Initialize ca-app-pub-0000000000000000~1000000000", Output.ToString());
            Assert.Contains("[Appodeal] initialize 1000000000000000000000000000000000000000000000000 ", Output.ToString());
        }

        [Fact]
        public void TheIdleAdFiresOncePerIdlePeriod()
        {
            StartWithAdsCached();
            Ad.adSettings.TrasholdLastShow = 0;
            Ad.adSettings.TrasholdIdle = 2;
            // A touch resets idle time; 90 frames is not enough to reach the 2 threshold, so no ad
            // yet.
            Run("down 270 480", "up", "frames 90");
            Assert.DoesNotContain("Interstitial_video_start", Events);

            // Over 220 more frames exactly one idle interstitial fires, tagged with entry point
            // IDLE, and no second one follows in the same idle period.
            Run("frames 20", "frames 200");

            Assert.Equal("IDLE", LastEvent("Interstitial_video_start")["ad_entry_point"]);
            Assert.Single(Events, "Interstitial_video_start");
        }

        [Fact]
        public void TheBannerShowsOnlyAfterTheSetLaunches()
        {
            StartWithAdsCached();
            // A fresh start has a general launch count of 1, below 2, so the banner stays hidden;
            // raising the stored count to 3 lets it show.
            Ad.adSettings.LaunchesAfterShowBannerCount = 2;
            Ad.ShowBottomBanner();
            Run("frames 1");
            Assert.DoesNotContain("banner_show", Events);

            PlayerPrefs.SetInt("Analytic_GeneralCount", 3);
            Ad.ShowBottomBanner();
            Run("frames 1");
            Assert.Contains("banner_show", Events);
        }

        [Fact]
        public void LoadSettingsResetsKeysTheJsonLacks()
        {
            var settings = ScriptableObject.CreateInstance<AdSettings>();
            settings.TrasholdIdle = 9;
            settings.LaunchesAfterShowBannerCount = 4;

            // TrasholdReward is given as a string and is still parsed to 3; keys missing from the
            // JSON fall back to 0 instead of keeping 9 and 4.
            settings.LoadSettings("{\"TrasholdLastShow\": 12.5, \"TrasholdReward\": \"3\"}");

            Assert.Equal((12.5f, 3f, 0f, 0), (settings.TrasholdLastShow, settings.TrasholdReward, settings.TrasholdIdle, settings.LaunchesAfterShowBannerCount));
        }

        [Fact]
        public void ADispatchedChangeReachesItsTypesListenersAndGoesBackToThePoolCleared()
        {
            var dispatcher = new ChangeDispatcher<AdChange>();
            var seen = new List<string>();
            dispatcher.addChangeListener(AdChangeType.SHOW, c => seen.Add(c.type.value + " " + c.adType.value));
            dispatcher.addChangeListener(AdChangeType.CLOSE, c => seen.Add("close"));
            var change = ChangeDispatcher<AdChange>.GetChange();
            change.adType = AdType.BANNER;
            change.adId = "unit";

            // Only the SHOW listener runs; the CLOSE listener is skipped.
            dispatcher.dispatchChange(change, AdChangeType.SHOW);

            Assert.Equal(new[] { "SHOW BANNER" }, seen);
            // After dispatch the change goes back to the pool: the next GetChange returns the same
            // object with type and adType null but adId kept, and a further GetChange gets a
            // different object.
            var reused = ChangeDispatcher<AdChange>.GetChange();
            Assert.Same(change, reused);
            Assert.Equal((null, null, "unit"), ((object)reused.type, (object)reused.adType, reused.adId));
            Assert.NotSame(reused, ChangeDispatcher<AdChange>.GetChange());
        }

        [Fact]
        public void StringEnumGetAllListsTheTypesInstances()
        {
            Assert.Equal(new[] { "SHOW", "CLICK", "CLOSE", "ERROR", "REWARD", "LOADED" },
                StringEnum.GetAll(typeof(AdChangeType)).Select(e => e.value));
            Assert.Same(AdType.REWARDED, StringEnum.GetAll(typeof(AdType))[2]);
        }

        [Fact]
        public void TheDailyLaunchCountStartsAgainOnANewDayWhileTheGeneralCountGoesOn()
        {
            // A last-launch date two days back makes this start count as a new day: the daily
            // count resets to 1 while the general count goes from 7 to 8; the restart on the same
            // day gives 2 and 9.
            PlayerPrefs.SetString("Analytic_LastDateTime", DateTime.Now.AddDays(-2).ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.SetInt("Analytic_DailyCount", 7);
            PlayerPrefs.SetInt("Analytic_GeneralCount", 7);
            Program.Start();
            Assert.Equal((1, 8), (PlayerPrefs.GetInt("Analytic_DailyCount"), PlayerPrefs.GetInt("Analytic_GeneralCount")));

            Restart();

            Assert.Equal((2, 9), (PlayerPrefs.GetInt("Analytic_DailyCount"), PlayerPrefs.GetInt("Analytic_GeneralCount")));
        }

        /// <summary>
        /// Minimal IRandom whose only member is the weight that RandomChance reads.
        /// </summary>
        private class Weighted : IRandom
        {
            public float ReturnChance { get; set; }
        }

        [Fact]
        public void RandomChancePicksByWeight()
        {
            var never = new Weighted { ReturnChance = 0 };
            var rare = new Weighted { ReturnChance = 1 };
            var often = new Weighted { ReturnChance = 3 };
            var list = new List<Weighted> { never, rare, often };

            // Weights 0, 1 and 3 give the third item about 3/4 of 4000 picks, near 3000, hence the
            // 2800 to 3200 range; weight 0 is never picked.
            var picks = Enumerable.Range(0, 4000).Select(_ => list.RandomChance()).ToList();

            Assert.DoesNotContain(never, picks);
            Assert.InRange(picks.Count(p => p == often), 2800, 3200);
            // When every weight is 0, the first item is returned.
            Assert.Same(never, new List<Weighted> { never, new Weighted() }.RandomChance());
        }

        [Fact]
        public void CreateMD5GivesUpperCaseHex()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", MibeRix.Tools.Tools.CreateMD5("abc"));
            // Expects a character outside ASCII to hash the same as '?', so such characters are
            // encoded as '?' before hashing.
            Assert.Equal(MibeRix.Tools.Tools.CreateMD5("?"), MibeRix.Tools.Tools.CreateMD5("é"));
        }
    }
}
