/*
 * Sends ad lifecycle analytics events: each public method fills one pre-built event with the ad
 * network id and sends it. Interstitial and rewarded events also carry the seconds since the last
 * video, and interstitial events add an entry point. Banner events carry only the network id, and
 * the error event carries a message and a network id string. The constructor creates one
 * AnalyticBuilder per event name and keeps it for the object's lifetime. Values therefore stay on
 * a builder between calls, and each call overwrites the same keys before sending.
 */
using MibeRix.Ads;
using Minonia.Analytic;
using UnityEngine;

namespace MibeRix.Analytic
{
    public class AdsAnalytic
    {
        /// <summary>
        /// Event names are sent exactly as written here, including their letter case.
        /// </summary>
        public AdsAnalytic()
        {
            interstitialVideoStart = new AnalyticBuilder("Interstitial_video_start");
            interstitialVideoClick = new AnalyticBuilder("Interstitial_video_click");
            interstitialVideoClose = new AnalyticBuilder("Interstitial_video_close");
            rewardedVideoStart = new AnalyticBuilder("rewarded_video_start");
            rewardedVideoClick = new AnalyticBuilder("rewarded_video_click");
            rewardedVideoClose = new AnalyticBuilder("rewarded_video_close");
            bannerShow = new AnalyticBuilder("banner_show");
            bannerClick = new AnalyticBuilder("banner_click");
            errorAd = new AnalyticBuilder("error_ad");
        }

        private AnalyticBuilder interstitialVideoStart;
        private AnalyticBuilder interstitialVideoClick;
        private AnalyticBuilder interstitialVideoClose;

        private AnalyticBuilder rewardedVideoStart;
        private AnalyticBuilder rewardedVideoClick;
        private AnalyticBuilder rewardedVideoClose;

        private AnalyticBuilder bannerShow;
        private AnalyticBuilder bannerClick;

        private AnalyticBuilder errorAd;

        public void InterstitialStart(AdChange adChange, int lastTimeSec, string entryPoint)
        {
            // Reads adChange.adNetwork.value, so adChange and its adNetwork must not be null; the
            // calls chain because each SetX returns the same builder.
            interstitialVideoStart
                .SetString("network_id", adChange.adNetwork.value)
                .SetInt("time_from_last_video_sec", lastTimeSec)
                .SetString("ad_entry_point", entryPoint)
                .Send();
        }
        public void InterstitialClick(AdChange adChange, int lastTimeSec, string entryPoint)
        {
            interstitialVideoClick
                .SetString("network_id", adChange.adNetwork.value)
                .SetInt("time_from_last_video_sec", lastTimeSec)
                .SetString("ad_entry_point", entryPoint)
                .Send();
        }
        public void InterstitialClose(AdChange adChange, int lastTimeSec, string entryPoint)
        {
            interstitialVideoClose
                .SetString("network_id", adChange.adNetwork.value)
                .SetInt("time_from_last_video_sec", lastTimeSec)
                .SetString("ad_entry_point", entryPoint)
                .Send();
        }

        /// <summary>
        /// Same keys as the interstitial events except ad_entry_point.
        /// </summary>
        public void RewardedStart(AdChange adChange, int lastTimeSec)
        {
            rewardedVideoStart
                .SetString("network_id", adChange.adNetwork.value)
                .SetInt("time_from_last_video_sec", lastTimeSec)
                .Send();
        }
        public void RewardedClick(AdChange adChange, int lastTimeSec)
        {
            rewardedVideoClick
                .SetString("network_id", adChange.adNetwork.value)
                .SetInt("time_from_last_video_sec", lastTimeSec)
                .Send();
        }
        public void RewardedClose(AdChange adChange, int lastTimeSec)
        {
            rewardedVideoClose
                .SetString("network_id", adChange.adNetwork.value)
                .SetInt("time_from_last_video_sec", lastTimeSec)
                .Send();
        }

        /// <summary>
        /// Carries only the network id, so any time value left on another event's builder does not
        /// appear here.
        /// </summary>
        public void BannerShow(AdChange adChange)
        {
            bannerShow
                .SetString("network_id", adChange.adNetwork.value)
                .Send();
        }
        public void BannerClick(AdChange adChange)
        {
            bannerClick
                .SetString("network_id", adChange.adNetwork.value)
                .Send();
        }

        /// <summary>
        /// Unlike the other methods, the network id arrives as a plain string rather than being
        /// read from an AdChange.
        /// </summary>
        public void Error(string errorMessage, string networkId)
        {
            errorAd
                .SetString("errorMessage", errorMessage)
                .SetString("network_id", networkId)
                .Send();
        }
    }
}
