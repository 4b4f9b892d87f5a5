// Stand-in for the Appodeal Unity SDK: ads load at once and are shown and closed on the spot, each call printed.
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER_BOTTOM = 8;
        public const int REWARDED_VIDEO = 128;

        public enum LogLevel
        {
            None,
            Debug,
            Verbose
        }

        /// <summary>
        /// Set only by a test or the example's input: the viewer closes the rewarded ad early.
        /// </summary>
        public static bool SkipRewardedVideo;

        private static readonly int[] types = { INTERSTITIAL, REWARDED_VIDEO, BANNER_BOTTOM };
        private static readonly List<string> disabledNetworks = new List<string>();
        private static IRewardedVideoAdListener rewardedListener;
        private static IInterstitialAdListener interstitialListener;
        private static IBannerAdListener bannerListener;
        private static bool initialized;
        private static bool bannerShown;
        // Bit masks of ad types, as in the constants above.
        private static int initializedTypes;
        private static int autoCacheTypes;
        private static int loadedTypes;
        private static int precacheTypes;

        public static void setLogLevel(LogLevel level) => Console.WriteLine("[Appodeal] setLogLevel " + level);

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            Console.WriteLine("[Appodeal] setAutoCache " + adTypes + " " + autoCache);
            autoCacheTypes = autoCache ? autoCacheTypes | adTypes : autoCacheTypes & ~adTypes;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => rewardedListener = listener;

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitialListener = listener;

        public static void setBannerCallbacks(IBannerAdListener listener) => bannerListener = listener;

        /// <summary>
        /// Applies to the next initialize, which prints the list and then clears it.
        /// </summary>
        public static void disableNetwork(string network)
        {
            Console.WriteLine("[Appodeal] disableNetwork " + network);
            disabledNetworks.Add(network);
        }

        /// <summary>
        /// Starts a fresh session with no ad loaded, then loads the auto-cached types.
        /// </summary>
        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            Console.WriteLine("[Appodeal] initialize " + appKey + " " + adTypes + " consent=" + hasConsent
                + " disabled=[" + string.Join(", ", disabledNetworks) + "]");
            disabledNetworks.Clear();
            initialized = true;
            initializedTypes = adTypes;
            loadedTypes = precacheTypes = 0;
            bannerShown = false;
            if ((autoCacheTypes & adTypes) != 0)
            {
                cache(autoCacheTypes & adTypes);
            }
        }

        public static bool isLoaded(int adType) => initialized && (loadedTypes & adType) != 0;

        public static bool isPrecache(int adType) => initialized && (precacheTypes & adType) != 0;

        /// <summary>
        /// Loads every initialized type in the mask at once, never as a precache ad.
        /// </summary>
        public static void cache(int adType)
        {
            Console.WriteLine("[Appodeal] cache " + adType + (initialized ? "" : " ignored: not initialized"));
            foreach (int type in types)
            {
                if (!initialized || (adType & type & initializedTypes) == 0)
                {
                    continue;
                }

                loadedTypes |= type;
                precacheTypes &= ~type;
                if (type == INTERSTITIAL)
                {
                    interstitialListener?.onInterstitialLoaded(false);
                }
                else if (type == REWARDED_VIDEO)
                {
                    rewardedListener?.onRewardedVideoLoaded(false);
                }
                else
                {
                    bannerListener?.onBannerLoaded(false);
                }
            }
        }

        /// <summary>
        /// Shows the first loaded type in the mask; an interstitial or rewarded ad is used up
        /// before its callbacks, a banner stays loaded.
        /// </summary>
        public static bool show(int adType)
        {
            int type = Array.Find(types, t => (adType & t) != 0 && isLoaded(t));
            Console.WriteLine("[Appodeal] show " + adType + (type == 0 ? " failed: not loaded" : ""));
            if (type == 0)
            {
                return false;
            }

            if (type == BANNER_BOTTOM)
            {
                bannerShown = true;
                bannerListener?.onBannerShown();
                return true;
            }

            loadedTypes &= ~type;
            if (type == INTERSTITIAL)
            {
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
            }
            else
            {
                rewardedListener?.onRewardedVideoShown();
                if (!SkipRewardedVideo)
                {
                    rewardedListener?.onRewardedVideoFinished(1, "reward");
                }
                rewardedListener?.onRewardedVideoClosed(!SkipRewardedVideo);
            }

            if ((autoCacheTypes & type) != 0 && !isLoaded(type))
            {
                cache(type);
            }
            return true;
        }

        public static void hide(int adType)
        {
            bool hides = (adType & BANNER_BOTTOM) != 0 && bannerShown;
            Console.WriteLine("[Appodeal] hide " + adType + (hides ? "" : " (no banner shown)"));
            bannerShown &= !hides;
        }
    }
}
