/*
 * Adapts the Appodeal SDK to IAdNetwork and receives its interstitial, rewarded and banner
 * callbacks itself. Init only reads the platform's app key; the SDK is set up in OnPolicy once
 * consent is given, and every request and show call except HideBanner does nothing until then.
 * Auto caching is turned off, so ads load only through the cache calls in the request methods.
 * Callbacks become AdChange events on dispatcher, always with an empty adId, and load failures
 * also call OnError. Titles are accepted for the interface but never used.
 */
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using ru.melvanor.change_dispathcher;
using UnityEngine;

namespace MibeRix.Ads
{
    public class AppodealNetwork : IAdNetwork, IRewardedVideoAdListener, IInterstitialAdListener,
        IBannerAdListener
    {
 
        private const string DEFAULT = "default";
        private const string ANDROID = "ANDROID";
        private const string IOS = "IOS";
        private const string UNKNOWN = "unexpected_platform";
        /// <summary>
        /// Bitmask of the three ad types this class handles, used for auto caching and
        /// initialization.
        /// </summary>
        private const int AD_TYPES = Appodeal.INTERSTITIAL | Appodeal.BANNER_BOTTOM | Appodeal.REWARDED_VIDEO;

        private string platformKey;
        private string appKey;

        /// <summary>
        /// Set together with isInit in OnPolicy and never cleared here.
        /// </summary>
        private bool isGDPRAccepted = false;
        /// <summary>
        /// Marks a show requested while a banner was still caching; onBannerLoaded consumes it, and
        /// hiding, a failed load or a shown banner clear it.
        /// </summary>
        private bool setShowBaner = false;
        /// <summary>
        /// True from onBannerShown until HideBanner; while set, banner request and show calls do
        /// nothing.
        /// </summary>
        private bool isShowBanner = false;
        /// <summary>
        /// Initialized true and never changed here, so InternalLog always writes.
        /// </summary>
        private bool isLogSend = true;
        private bool isInit = false;

        public AdNetworkType getType()
        {
            return AdNetworkType.APPODEAL;
        }
        
        /// <summary>
        /// Called with an event name and the network's type value on load failures of any ad type;
        /// the default lambda does nothing.
        /// </summary>
        public Action<String, String> OnError { get; set; } = (a, b) => { };

        public ChangeDispatcher<AdChange> dispatcher = new ChangeDispatcher<AdChange>();
        
        public void Init(SimpleJSON.JSONNode paramsJson)
        {
            // Reads the IOS key on an iOS device, the ANDROID key elsewhere.
            platformKey = Application.platform == RuntimePlatform.IPhonePlayer ? IOS : ANDROID;

            // A parse error is only logged; appKey keeps its old value, null on a first call, and
            // OnPolicy still passes it to the SDK.
            try
            {
                appKey = (string) paramsJson["appKey"][platformKey];
                InternalLog("Appodeal: " + platformKey);
            }
            catch (Exception e)
            {
                InternalLog("Appodeal JSON parse error " + e.Message);
            }
        }

        /// <summary>
        /// Runs SDK setup once, on the first call with acceptedPolicy true; a false value, or any
        /// later call, changes nothing.
        /// </summary>
        public void OnPolicy(bool acceptedPolicy)
        {
            if (acceptedPolicy && !isInit)
            {
                isInit = true;
                isGDPRAccepted = true;
                Appodeal.setLogLevel(Appodeal.LogLevel.None);
                Appodeal.setAutoCache(AD_TYPES, false);
                // Listeners are registered before initialize so callbacks fired during startup
                // reach this object.
                Appodeal.setRewardedVideoCallbacks(this);
                Appodeal.setInterstitialCallbacks(this);
                Appodeal.setBannerCallbacks(this);
                
                Appodeal.disableNetwork("yandex");
                Appodeal.disableNetwork("facebook");
                
                // The same ad types are passed to setAutoCache and to initialize.
                Appodeal.initialize(this.appKey, AD_TYPES, true);
                
                InternalLog(getType().value+".Init");
            }
        }

        private void InternalLog(string value)
        {
            if (isLogSend)
            {
                Debug.Log(value);
            }
        }


        #region Banner methods
        /// <summary>
        /// When neither a loaded nor a precache banner is available, it marks a pending show and
        /// starts caching, and onBannerLoaded performs the show; otherwise it shows at once.
        /// </summary>
        public void RequestAndShowBanner(string title = null)
        {
            if (isGDPRAccepted&&!isShowBanner)
            {
                if (!Appodeal.isLoaded(Appodeal.BANNER_BOTTOM) && !Appodeal.isPrecache(Appodeal.BANNER_BOTTOM))
                {
                    setShowBaner = true;
                    InternalLog(getType().value+".Baner.Request.Cache");
                    Appodeal.cache(Appodeal.BANNER_BOTTOM);
                }
                else
                {
                    InternalLog(getType().value+".Baner.Request.Show");
                    Appodeal.show(Appodeal.BANNER_BOTTOM);
                }
            }
        }


        /// <summary>
        /// Shows only an already loaded banner; unlike RequestAndShowBanner, it never starts
        /// caching.
        /// </summary>
        public void ShowBanner(string title = null)
        {
            if (isGDPRAccepted&&!isShowBanner)
            {
                if (Appodeal.isLoaded(Appodeal.BANNER_BOTTOM))
                {
                    InternalLog(getType().value+".Baner.Show");
                    Appodeal.show(Appodeal.BANNER_BOTTOM);
                }
            }

        }

        /// <summary>
        /// Hides without a consent check and clears both flags, so a later request or show can
        /// display the banner again.
        /// </summary>
        public void HideBanner(string title = null)
        {
            Appodeal.hide(Appodeal.BANNER_BOTTOM);
            isShowBanner = false;
            setShowBaner = false;
        }
        #endregion


        #region RewardedVideo methods

        /// <summary>
        /// Starts caching only when consent is given and no ad is loaded or precache-loaded; a call
        /// while an ad is available does nothing.
        /// </summary>
        public void RequestRewardedVideo(string title = null)
        {
            if (isGDPRAccepted&&!Appodeal.isLoaded(Appodeal.REWARDED_VIDEO)
                    && !Appodeal.isPrecache(Appodeal.REWARDED_VIDEO))
            {
                Appodeal.cache(Appodeal.REWARDED_VIDEO);
            }
        }

        /// <summary>
        /// Returns the SDK's show result, or false without consent or a loaded video.
        /// </summary>
        public bool ShowRewardedVideo()
        {
            bool showResult = false;

            if (isGDPRAccepted&&Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                showResult = Appodeal.show(Appodeal.REWARDED_VIDEO);
            }

            return showResult;
        }

        #endregion

        #region Interstitial methods

        /// <summary>
        /// Same rule as RequestRewardedVideo, applied to interstitials.
        /// </summary>
        public void RequestInterstitial(string title = null)
        {
            if (isGDPRAccepted&&!Appodeal.isLoaded(Appodeal.INTERSTITIAL)
                    && !Appodeal.isPrecache(Appodeal.INTERSTITIAL))
            {
                Appodeal.cache(Appodeal.INTERSTITIAL);
            }
        }

        /// <summary>
        /// Returns the SDK's show result, or false without consent or a loaded interstitial.
        /// </summary>
        public bool ShowInterstitial(string title = null)
        {
            bool showResult = false;

            if (isGDPRAccepted&&Appodeal.isLoaded(Appodeal.INTERSTITIAL))
            {
                showResult = Appodeal.show(Appodeal.INTERSTITIAL);
            }

            return showResult;
        }

        #endregion


        #region Rewarded callbacks
        public void onRewardedVideoLoaded(bool precache)
        {
            InternalLog(getType().value+"."+AdType.REWARDED.value+".Loaded");
            sendChange(AdType.REWARDED, "", AdChangeType.LOADED);
        }

        public void onRewardedVideoFailedToLoad()
        {
            InternalLog(getType().value+"."+AdType.REWARDED.value+".FailedToLoad");
            sendChange(AdType.REWARDED, "", AdChangeType.ERROR);
            OnError("RewardBasedVideoFailedToLoad",getType().value);
        }

        public void onRewardedVideoShown()
        {
            InternalLog($"{getType().value}.{AdType.REWARDED.value}.{AdChangeType.SHOW}");
            sendChange(AdType.REWARDED, "", AdChangeType.SHOW);
        }

        /// <summary>
        /// Amount and name are ignored; listeners get a plain REWARD change.
        /// </summary>
        public void onRewardedVideoFinished(double amount, string name)
        {
            InternalLog($"{getType().value}.{AdType.REWARDED.value}.{AdChangeType.REWARD}");
            sendChange(AdType.REWARDED, "", AdChangeType.REWARD);
        }

        /// <summary>
        /// CLOSE is sent whether or not the video was finished.
        /// </summary>
        public void onRewardedVideoClosed(bool finished)
        {
            InternalLog($"{getType().value}.{AdType.REWARDED.value}.{AdChangeType.CLOSE}");
            sendChange(AdType.REWARDED, "", AdChangeType.CLOSE);
        }

        /// <summary>
        /// Expiry only logs; no change is dispatched.
        /// </summary>
        public void onRewardedVideoExpired()
        {
            InternalLog(getType().value+"."+AdType.REWARDED.value+".Expired");
        }
        #endregion

        #region Interstitial callbacks
        public void onInterstitialLoaded(bool isPrecache)
        {
            InternalLog(getType().value+"."+AdType.INTERSTITIAL.value+".Loaded");
            sendChange(AdType.INTERSTITIAL, "", AdChangeType.LOADED);
        }

        public void onInterstitialFailedToLoad()
        {
            InternalLog($"{getType().value}.{AdType.INTERSTITIAL.value}.{AdChangeType.ERROR}");
            sendChange(AdType.INTERSTITIAL, "", AdChangeType.ERROR);
            OnError("InterstitialFailedToLoad",getType().value);
        }

        public void onInterstitialShown()
        {
            InternalLog($"{getType().value}.{AdType.INTERSTITIAL.value}.{AdChangeType.SHOW}");
            sendChange(AdType.INTERSTITIAL, "", AdChangeType.SHOW);
        }

        public void onInterstitialClosed()
        {
            InternalLog($"{getType().value}.{AdType.INTERSTITIAL.value}.{AdChangeType.CLOSE}");
            sendChange(AdType.INTERSTITIAL, "", AdChangeType.CLOSE);
        }

        public void onInterstitialClicked()
        {
            InternalLog($"{getType().value}.{AdType.INTERSTITIAL.value}.{AdChangeType.CLICK}");
            sendChange(AdType.INTERSTITIAL, "", AdChangeType.CLICK);
        }

        public void onInterstitialExpired()
        {
            InternalLog(getType().value+"."+AdType.INTERSTITIAL.value+".Expired");
        }
        #endregion

        #region Banner callbacks

        /// <summary>
        /// A pending show from RequestAndShowBanner is cleared, then ShowBanner runs, which still
        /// requires consent, a loaded banner and no banner already shown. LOADED follows in every
        /// case.
        /// </summary>
        public void onBannerLoaded(bool isPrecache)
        {
            InternalLog($"{getType().value}.{AdType.BANNER.value}.Loaded.IsPrecached.{isPrecache}");
            if (setShowBaner)
            {
                setShowBaner = false;
                ShowBanner();
            }

            sendChange(AdType.BANNER, "", AdChangeType.LOADED);
        }

        /// <summary>
        /// Clearing the pending show means a later load won't display the banner unless it is
        /// requested again.
        /// </summary>
        public void onBannerFailedToLoad()
        {
            InternalLog(getType().value + "."+AdType.BANNER.value+"."+ AdChangeType.ERROR.value);
            sendChange(AdType.BANNER, "", AdChangeType.ERROR);
            setShowBaner = false;
            OnError("BanerFailedToLoad",getType().value);
        }

        public void onBannerShown()
        {
            InternalLog(getType().value+"."+AdType.BANNER.value+"."+AdChangeType.SHOW.value);
            sendChange(AdType.BANNER,"", AdChangeType.SHOW);
            // Marking the banner as shown blocks further request and show calls until HideBanner.
            setShowBaner = false;
            isShowBanner = true;
        }

        public void onBannerClicked()
        {
            InternalLog(getType().value+"."+AdType.BANNER.value+"."+AdChangeType.CLICK.value);
            sendChange(AdType.BANNER,  "", AdChangeType.CLICK);
        }

        public void onBannerExpired()
        {
            InternalLog(getType().value+".Expired");
        }
        #endregion
        
        /// <summary>
        /// Fills a change from ChangeDispatcher.GetChange with the id, this network's type and the
        /// ad type, then dispatches it with changeType.
        /// </summary>
        private void sendChange(AdType adType, string adId,  AdChangeType changeType)
        {
            AdChange change = ChangeDispatcher<AdChange>.GetChange();
            change.adId = adId;
            change.adNetwork = getType();
            change.adType = adType;
            
            dispatcher.dispatchChange(change,changeType);
        }
    }
}
