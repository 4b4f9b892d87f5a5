/*
 * Sits between game code and the ad manager: it decides whether interstitial, rewarded and banner
 * ads may show, forwards the request, and reacts to the events the manager dispatches. Start loads
 * settings, creates the manager, subscribes to all six event kinds and begins caching, so Start
 * must run before any show call. A cooldown kept in timeLastShow gates full-screen ads, and
 * delayed coroutines re-request ads after each show. Reward callbacks wait in a list until a
 * reward or close event settles them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Action = System.Action;

using MibeRix.Melravex.ManagerSystem;
using MibeRix.Analytic;

namespace MibeRix.Ads {

    public class AdController : AbstractManagerSDK
    {

        private AdManager adsManager;
        /// <summary>
        /// Static, so it is shared by every controller, and Start replaces it with an empty list.
        /// Each delegate is held until RewardCallback runs it once.
        /// </summary>
        private static List<Action<bool>> OnRewardCallback;
        private float timeLastShow = 0;

        /// <summary>
        /// True once more than TrasholdLastShow seconds have passed since the last full-screen
        /// show. With 30 and a show at time 100, ads are allowed again only after time 130; without
        /// settings there is no cooldown.
        /// </summary>
        public bool isCanShow
        {
            get
            {
                if(adSettings != null)
                {
                    return Time.time - timeLastShow > adSettings.TrasholdLastShow;
                }
                else
                {
                    return true;
                }
            }
        }

        public bool isNoAds = false;
        public bool isAutoReward = false;
        private int generalCount { get { return PlayerPrefs.GetInt("Analytic_GeneralCount"); } set { PlayerPrefs.SetInt("Analytic_GeneralCount", value); } }
        public Action OnCloseIntertitital = delegate { };
        public Action<AdChange, bool> OnLoadedAds = delegate { };

        /// <summary>
        /// Time of the last input Update saw, and whether the idle ad for that quiet spell has
        /// already been tried.
        /// </summary>
        float timeLastActivity;
        bool isShowAdLastActivity;
        Analytic.AdsAnalytic analytic;

        int banner_count_session = 0;
        float banner_showing_time = 0;

        string entryPoint = "";

        bool isDebug = false;
        void InternalLog(string log)
        {
            if (isDebug)
            {
                Debug.Log("[AdContoller] " + log);
            }
        }

        public override void OnInit()
        {
            InternalLog("Init");
        }

        public void Start()
        {
            OnRewardCallback = new List<Action<bool>>();
            adSettings = Resources.Load<AdSettings>("AdSettings");
            analytic = new AdsAnalytic();
            adsManager = gameObject.AddComponent<AdManager>();
            adsManager.dispatcher.addChangeListener(AdChangeType.SHOW, OnShowAd);
            adsManager.dispatcher.addChangeListener(AdChangeType.REWARD, OnRewardAd);
            adsManager.dispatcher.addChangeListener(AdChangeType.CLICK, OnClickAd);
            adsManager.dispatcher.addChangeListener(AdChangeType.CLOSE, OnCloseAd);
            adsManager.dispatcher.addChangeListener(AdChangeType.ERROR, OnErrorAd);
            adsManager.dispatcher.addChangeListener(AdChangeType.LOADED, OnLoadedAd);
            adsManager.OnError += OnError;
            adsManager.Init();
            CacheInterstitial();
            CacheReward();

            // Back-dates the last show so isCanShow turns true about one second after Start. With
            // a 30 second threshold and Start at time 0, timeLastShow is -29, and ads may show
            // once time passes 1.
            timeLastShow = Time.time - adSettings.TrasholdLastShow + 1f;
        }

        public void LoadSettings(string json)
        {
            adSettings.LoadSettings(json);
        }

        public void AcceptPolicy(bool accept)
        {
            adsManager.OnPolicy(accept);
        }

        void OnError(string errorMessage, string networkId)
        {
            analytic.Error(errorMessage, networkId);
        }

        /// <summary>
        /// Runs every queued callback with the result and logs any exception, so one failing
        /// callback doesn't stop the rest. It then empties the list, so each callback fires only
        /// once.
        /// </summary>
        void RewardCallback(bool success)
        {
            for (int i = 0; i < OnRewardCallback.Count; i++)
            {
                try
                {
                    OnRewardCallback[i]?.Invoke(success);
                }
                catch (Exception e)
                {
                    InternalLog("Reward Action<bool> error: " + e);
                }
            }

            InternalLog(string.Format("Reward Result: {0}", success));
            OnRewardCallback.Clear();
        }

        void OnRewardAd(AdChange result)
        {
            RewardCallback(true);
            Minonia.Facebook.SpentCredits(1f);
        }

        void OnErrorAd(AdChange result)
        {
            OnLoadedAds(result, false);
        }

        /// <summary>
        /// For a rewarded ad this passes false to callbacks still waiting; if the reward event was
        /// dispatched first, the list is already empty and nothing more fires. timeShown counts
        /// from the show event, which moved timeLastShow.
        /// </summary>
        void OnCloseAd(AdChange result)
        {
            int timeShown = (int)(Time.time - timeLastShow);

            if (result.adType == AdType.REWARDED)
            {
                RewardCallback(false);
                analytic.RewardedClose(result, timeShown);

            }

            if (result.adType == AdType.INTERSTITIAL)
            {
                OnCloseIntertitital();
                analytic.InterstitialClose(result, timeShown, entryPoint);
            }

        }


        void OnClickAd(AdChange result)
        {
            int timeShown = (int)(Time.time - timeLastShow);

            if (result.adType == AdType.BANNER)
            {
                analytic.BannerClick(result);
            }

            if (result.adType == AdType.REWARDED)
            {
                analytic.RewardedClick(result, timeShown);
                Minonia.Facebook.ViewedContentAd(AdType.REWARDED.value);
            }

            if (result.adType == AdType.INTERSTITIAL)
            {
                analytic.InterstitialClick(result, timeShown, entryPoint);
                Minonia.Facebook.ViewedContentAd(AdType.INTERSTITIAL.value);

            }

        }


        void OnShowAd(AdChange result)
        {
            // Banners are counted but never touch timeLastShow, so only interstitial and rewarded
            // shows start the cooldown.
            if (result.adType == AdType.BANNER)
            {
                banner_count_session += 1;
                analytic.BannerShow(result);
            }

            if (result.adType == AdType.INTERSTITIAL || result.adType == AdType.REWARDED)
            {
                int timeShown = (int)(Time.time - timeLastShow);

                if (result.adType == AdType.REWARDED)
                {
                    analytic.RewardedStart(result, timeShown);
                    Minonia.Facebook.ViewedContentAd(AdType.REWARDED.value);

                }

                if (result.adType == AdType.INTERSTITIAL)
                {
                    analytic.InterstitialStart(result, timeShown, entryPoint);
                    Minonia.Facebook.ViewedContentAd(AdType.INTERSTITIAL.value);

                }

                timeLastShow = Time.time;
                InternalLog("UpdateLastTime");
            }

        }


        void OnLoadedAd(AdChange result)
        {
            OnLoadedAds(result, true);
        }

        public void ShowBottomBanner()
        {
            // With a setting of 3, generalCount values 0 through 3 skip the banner and 4 or more
            // show it. A setting of zero or less shows it whenever isNoAds is off.
            if (generalCount > adSettings.LaunchesAfterShowBannerCount || adSettings.LaunchesAfterShowBannerCount <= 0)
            {
                InternalLog("Show Banner");
                if (!isNoAds)
                {
                    adsManager.ShowBottomBanner();
                    banner_showing_time = Time.time;
                }
            }
        }


        public void HideBottomBanner()
        {
            adsManager.HideBottomBanner();
        }

        /// <summary>
        /// Remembers entryPoint for the interstitial analytics and shows only when ads are on and
        /// the cooldown has passed. It then schedules the next interstitial request and returns
        /// whether the manager reported a show.
        /// </summary>
        public bool ShowAd(string entryPoint)
        {
            bool result = false;

            if (!isNoAds)
            {
                this.entryPoint = entryPoint;
                if (isCanShow)
                {
                    result = adsManager.ShowInterstitialVideo();
                    CacheInterstitial();
                }
            }

            return result;
        }


        /// <summary>
        /// With auto reward on, the callback gets true at once and no ad shows, so the method
        /// returns false. Otherwise the callback is queued once per delegate, but only if the
        /// cooldown allows a show; if it doesn't, the callback is never called.
        /// </summary>
        public bool ShowRewardAd(Action<bool> OnResult)
        {
            bool result = false;

            if (!isAutoReward)
            {
                if (isCanShow)
                {
                    if (!OnRewardCallback.Contains(OnResult))
                    {
                        OnRewardCallback.Add(OnResult);
                    }

                    result = adsManager.ShowRewardedVideo();
                    CacheReward();
                }
            }
            else
            {
                if (isAutoReward)
                {
                    OnResult(true);
                }
            }

            return result;
        }


        public AdSettings adSettings;

        Coroutine coroutineInterstitial;
        Coroutine coroutineReward;

        /// <summary>
        /// The coroutine field stops a second request from being scheduled while one is pending. It
        /// is cleared when the delayed request goes out, so later calls can start a new one.
        /// </summary>
        public void CacheInterstitial()
        {
            if (coroutineInterstitial == null)
            {
                coroutineInterstitial = StartCoroutine(CacheInterstitialDelayed());
            }
        }


        public void CacheReward()
        {
            if (coroutineReward == null)
            {
                coroutineReward = StartCoroutine(CacheRewardDelayed());
            }
        }

        IEnumerator CacheInterstitialDelayed()
        {
            float t = Time.time;
            InternalLog(string.Format("Start wait CacheInterstitial {0} sec CurrentTime: {1}", adSettings.TrasholdInterstitial, t));
            yield return new WaitForSeconds(adSettings.TrasholdInterstitial);
            InternalLog(string.Format("End wait CacheInterstitial {0} sec CurrentTime: {1} Diff: {2}", adSettings.TrasholdInterstitial, Time.time, Time.time - t));

            adsManager.RequestInterstitialVideo();
            coroutineInterstitial = null;
        }

        IEnumerator CacheRewardDelayed()
        {
            float t = Time.time;
            InternalLog(string.Format("Start wait CacheReward {0} sec CurrentTime: {1}", adSettings.TrasholdReward, t));
            yield return new WaitForSeconds(adSettings.TrasholdReward);
            InternalLog(string.Format("End wait CacheReward {0} sec CurrentTime: {1} Diff: {2}", adSettings.TrasholdReward, Time.time, Time.time - t));
            adsManager.RequestRewardedVideo();
            // Cleared only after the request, so CacheReward calls made during the wait are
            // absorbed.
            coroutineReward = null;
        }

        void Update()
        {
            if (adSettings.TrasholdIdle > 0)
            {
                if (Input.anyKey)
                {
                    timeLastActivity = Time.time;
                    isShowAdLastActivity = false;
                }

                // Fires once per quiet spell: the flag is set even when ShowAd declines because of
                // the cooldown or isNoAds, and only new input clears it. With a 60 second
                // threshold and the last input at 10, the attempt comes on the first frame after
                // 70.
                if (Time.time > (timeLastActivity + adSettings.TrasholdIdle) && !isShowAdLastActivity)
                {
                    isShowAdLastActivity = true;
                    ShowAd("IDLE");
                    InternalLog("Show Ads from no activity");
                }
            }
        }
    }
}
