/*
 * Adapts the Google Mobile Ads SDK to IAdNetwork. Init reads the app id and, per ad type, a map
 * from placement title to ad unit id for the current platform, then initializes the SDK and
 * subscribes to the shared rewarded video instance. Request and show calls resolve a title through
 * GetAdId; interstitials and banners are kept per unit id, rewarded video goes through the single
 * SDK instance. SDK callbacks become AdChange events on dispatcher. Init must run before any other
 * call, since the id tables and rewardBasedVideo are filled there.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using ru.melvanor.change_dispathcher;
using System.Collections.Generic;

namespace MibeRix.Ads
{

    public class AdMobNetwork : IAdNetwork
    {
        /// <summary>
        /// Per ad type, maps each placement title to the ad unit id for the current platform;
        /// CollectAdId fills it.
        /// </summary>
        private Dictionary<AdType, Dictionary<string, string>> adTitlesByType = new Dictionary<AdType, Dictionary<string, string>>();

        /// <summary>
        /// Per ad type, the unit id of the first placement CollectAdId met; GetAdId falls back to
        /// it when no title is given or the title is unknown.
        /// </summary>
        private Dictionary<AdType, String> defaultAdByType = new Dictionary<AdType, string>();

        /// <summary>
        /// Holds at most one InterstitialAd per unit id. An entry lives from RequestInterstitial
        /// until that ad fails to load or closes, so each shown interstitial needs a new request.
        /// </summary>
        private Dictionary<string, InterstitialAd> interstitialAdById = new Dictionary<string, InterstitialAd>();

        /// <summary>
        /// Listeners subscribe here to receive the AdChange events built by sendChange.
        /// </summary>
        public ChangeDispatcher<AdChange> dispatcher = new ChangeDispatcher<AdChange>();

        private const string DEFAULT = "default";
        private const string ANDROID = "ANDROID";
        private const string IOS = "IOS";
        private const string UNKNOWN = "unexpected_platform";

        private string platformKey;
        private string appId;

        private RewardBasedVideoAd rewardBasedVideo;

        private bool isRewardedReloadAfterClose = false;
        private bool isinterReloadAfterClose = false;

        /// <summary>
        /// Gates InternalLog; it stays off unless a caller sets it.
        /// </summary>
        public bool isLogSend = false;

        /// <summary>
        /// Built once by GetRequest and shared by every load call.
        /// </summary>
        private AdRequest _adRequest;
        
        public AdNetworkType getType()
        {
            return AdNetworkType.ADMOB;
        }

        /// <summary>
        /// Called with an event name and the network's type value when an interstitial or rewarded
        /// video fails to load; the default lambda does nothing, so it can be invoked without a
        /// null check while left unset.
        /// </summary>
        public Action<String, String> OnError { get; set; } = (a, b) => { };
        
        /// <summary>
        /// Banner views keyed by unit id; RequestAndShowBanner adds entries and nothing removes
        /// them, so later show, hide and request calls reuse a view.
        /// </summary>
        private Dictionary<string, BannerView> bannerById = new Dictionary<string, BannerView>();
        
        public void Init(SimpleJSON.JSONNode paramsJson)
        {
            // Reads the IOS entries of the config on an iOS device, the ANDROID entries elsewhere.
            platformKey = Application.platform == RuntimePlatform.IPhonePlayer ? IOS : ANDROID;

            // A parse error is only logged, and only when isLogSend is on; SDK initialization
            // below still runs with whatever appId and ids were collected before the failure.
            try
            {
                this.appId = (string) paramsJson["appId"][platformKey];
                var placementsJson = paramsJson["placements"];

                CollectAdId(placementsJson, AdType.BANNER);
                CollectAdId(placementsJson, AdType.INTERSTITIAL);
                CollectAdId(placementsJson, AdType.REWARDED);
            }
            catch (Exception e)
            {
                InternalLog("AdMobNetwork JSON parse error " + e.Message);
            }

            MobileAds.SetiOSAppPauseOnBackground(true);
            MobileAds.Initialize(appId);
            
            // The SDK's single rewarded video instance; handlers are attached once here and serve
            // every rewarded load.
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        }

        public void OnPolicy(bool accept)
        {
            
        }

        private void InternalLog(string value)
        {
            if (isLogSend)
            {
                Debug.Log("[Admob] " + value);
            }
        }

        /// <summary>
        /// Reads placementsJson[adType.value], whose entries map a title to per-platform ids. For
        /// example, an entry "main": { "ANDROID": "a", "IOS": "b" } on Android adds "main" → "a",
        /// and the first entry met also becomes the type's default. A second call for the same
        /// type, or a repeated title, makes Dictionary.Add throw.
        /// </summary>
        private void CollectAdId(SimpleJSON.JSONNode placementsJson, AdType adType)
        {
            var adTitles = new Dictionary<string, string>();
            adTitlesByType.Add(adType, adTitles);

            foreach (var placement in placementsJson[adType.value])
            {
                var value = placement.Value;
                adTitles.Add(placement.Key, (string) value[platformKey]);

                if (!defaultAdByType.ContainsKey(adType))
                {
                    defaultAdByType.Add(adType, (string) value[platformKey]);
                }
            }
        }

        /// <summary>
        /// Returns the unit id for title when the type's map has it, otherwise the type's default;
        /// a null or unlisted title yields the first placement's id.
        /// </summary>
        private string GetAdId(AdType type, string title = null)
        {
            if (title != null)
            {
                Dictionary<string, string> titles = adTitlesByType[type];
                if (titles.ContainsKey(title))
                {
                    return titles[title];
                }
            }

            return defaultAdByType[type];
        }

        /// <summary>
        /// Fills a change obtained from ChangeDispatcher.GetChange with the unit id, this network's
        /// type and the ad type, then dispatches it with changeType to dispatcher's listeners.
        /// </summary>
        private void sendChange(AdType adType, string adId, AdChangeType changeType)
        {
            AdChange change = ChangeDispatcher<AdChange>.GetChange();
            change.adId = adId;
            change.adNetwork = getType();
            change.adType = adType;

            dispatcher.dispatchChange(change, changeType);
        }

        #region Interstitial callback handlers

        /// <summary>
        /// Creates and loads an interstitial for the resolved unit id. If one is already stored for
        /// that id, loading or loaded, the call does nothing.
        /// </summary>
        public void RequestInterstitial(string title = null)
        {
            string adUnitId = GetAdId(AdType.INTERSTITIAL, title);
            if (adUnitId == null)
            {
                return;
            }
            
            if (interstitialAdById.ContainsKey(adUnitId))
            {
                return;
            }
            
            InterstitialAd interstitial = new InterstitialAd(adUnitId);
            interstitialAdById.Add(adUnitId, interstitial);
            InternalLog("RequestInterstitial " + adUnitId);

            AdRequest request = GetRequest();

            // Called when an ad request has successfully loaded.
            interstitial.OnAdLoaded += OnInterstitialLoaded;
            interstitial.OnAdFailedToLoad += OnInterstitialFailedToLoad;
            interstitial.OnAdOpening += OnInterstitialOpened;
            interstitial.OnAdClosed += OnInterstitialClosed;
            interstitial.OnAdLeavingApplication += OnInterstitialLeavingApplication;

            // LoadAd comes after every handler is attached, so no load outcome is missed.
            interstitial.LoadAd(request);
        }

        /// <summary>
        /// Builds a plain AdRequest with no extra settings on first use and returns the same
        /// instance afterwards.
        /// </summary>
        private AdRequest GetRequest()
        {
            if (_adRequest == null)
            {
                AdRequest.Builder requestBuilder = new AdRequest.Builder();
                _adRequest = requestBuilder.Build();
            }

            return _adRequest;
        }

        /// <summary>
        /// Returns true only when an interstitial for the resolved unit was requested earlier and
        /// has finished loading; otherwise it logs why and returns false without requesting one.
        /// </summary>
        public bool ShowInterstitial(string title = null)
        {
            string adUnitId = GetAdId(AdType.INTERSTITIAL, title);
            if (adUnitId == null)
            {
                InternalLog("ShowInterstitial :adUnitId == null");
                return false;
            }
            
            if (interstitialAdById.ContainsKey(adUnitId))
            {
                InterstitialAd interstitial = interstitialAdById[adUnitId];
                
                if (interstitial.IsLoaded())
                {
                    InternalLog("ShowInterstitial : Show");
                    interstitial.Show();
                    return true;
                }
                else
                {
                    InternalLog("ShowInterstitial : ad not loaded  " + adUnitId);
                }
            }
            else
            {
                InternalLog("ShowInterstitial : ad not requested  " + adUnitId);
            }

            return false;
        }

        /// <summary>
        /// Dropping the entry lets the next RequestInterstitial for this unit create a fresh ad;
        /// the old one is destroyed.
        /// </summary>
        private void RemoveCurrentInterstitial(InterstitialAd interstitial)
        {
            InternalLog("removeCurrentInterstitial : " + interstitial.getAdUnitId());
            interstitialAdById.Remove(interstitial.getAdUnitId());
            interstitial.Destroy();
        }

        /// <summary>
        /// Reverse lookup by reference over interstitialAdById; returns String.Empty when the ad is
        /// not stored.
        /// </summary>
        private string getInterstitialId(InterstitialAd interstitial)
        {
            foreach (var it in interstitialAdById)
            {
                if (it.Value == interstitial)
                {
                    return it.Key;
                }
            }

            return String.Empty;
        }

        #region InterstitialCallbacks
        
        
        private void OnInterstitialLoaded(object sender, EventArgs args)
        {
            InternalLog("AdmobNetwork.OnInterstitialLoaded");
            // LOADED carries an empty adId, unlike the other interstitial events.
            sendChange(AdType.INTERSTITIAL, "", AdChangeType.LOADED);
        }

        private void OnInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
           
            InternalLog("AdmobNetwork.OnInterstitialFailedToLoad" + args.Message);
            InterstitialAd interstitial = (InterstitialAd) sender;

            // The failed ad is removed before ERROR is sent, so a new RequestInterstitial for this
            // unit creates a fresh ad.
            RemoveCurrentInterstitial(interstitial);
            sendChange(AdType.INTERSTITIAL, interstitial.getAdUnitId(), AdChangeType.ERROR);
            OnError("InterstitialFailedToLoad", getType().value);
        }

        private void OnInterstitialOpened(object sender, EventArgs args)
        {
            
            InternalLog("AdmobNetwork.OnInterstitialOpened");

            InterstitialAd interstitial = (InterstitialAd) sender;
            
            sendChange(AdType.INTERSTITIAL, interstitial.getAdUnitId(), AdChangeType.SHOW);

        }

        private void OnInterstitialClosed(object sender, EventArgs args)
        {
            InternalLog("AdmobNetwork.OnInterstitialClosed");

            InterstitialAd interstitial = (InterstitialAd) sender;

            // Each interstitial is shown once: closing removes and destroys it, and CLOSE follows.
            RemoveCurrentInterstitial(interstitial);
            sendChange(AdType.INTERSTITIAL, interstitial.getAdUnitId(), AdChangeType.CLOSE);
        }

        private void OnInterstitialLeavingApplication(object sender, EventArgs args)
        {
            
            InternalLog("AdmobNetwork.OnInterstitialLeavingApplication");

            InterstitialAd interstitial = (InterstitialAd) sender;

            // Leaving the app after a tap is reported as CLICK.
            sendChange(AdType.INTERSTITIAL, interstitial.getAdUnitId(), AdChangeType.CLICK);

        }

        #endregion

        #endregion

        #region RewardBasedVideoAd callback handlers

        /// <summary>
        /// Loads into the shared rewarded instance with the resolved unit id. Unlike interstitials,
        /// there is no check for an ad already loading.
        /// </summary>
        public void RequestRewardedVideo(string title = null)
        {
            String adUnitId = GetAdId(AdType.REWARDED, title);
            if (adUnitId == null)
            {
                return;
            }

            InternalLog("AdmobNetwork.RequestRewardedVideo " + adUnitId);
            AdRequest request = GetRequest();
            rewardBasedVideo.LoadAd(request, adUnitId);
        }

        /// <summary>
        /// Takes no title: it shows whatever the shared instance has loaded and returns false when
        /// nothing is loaded.
        /// </summary>
        public bool ShowRewardedVideo()
        {
            if (rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();
                return true;
            }

            return false;
        }

        #region RewardedCallbacks

        private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            InternalLog("AdmobNetwork.HandleRewardBasedVideoLoaded");
            // LOADED carries an empty adId; later rewarded events report the instance's current
            // unit id.
            sendChange(AdType.REWARDED, "", AdChangeType.LOADED);
        }

        private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            InternalLog("AdmobNetwork.HandleRewardBasedVideoFailedToLoad " + args.Message + " " + args.ToString());
            sendChange(AdType.REWARDED, rewardBasedVideo.getUnitId(), AdChangeType.ERROR);
            OnError("RewardBasedVideoFailedToLoad", getType().value);
        }

        private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
        {
            // Opening only logs; SHOW is sent from the started event instead.
            InternalLog("AdmobNetwork.HandleRewardBasedVideoOpened ");
        }

        private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
        {
            InternalLog("AdmobNetworkHandleRewardBasedVideoStarted");
            sendChange(AdType.REWARDED, rewardBasedVideo.getUnitId(), AdChangeType.SHOW);
        }

        private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            InternalLog("AdmobNetworkHandleRewardBasedVideoClosed");
            sendChange(AdType.REWARDED, rewardBasedVideo.getUnitId(), AdChangeType.CLOSE);
        }

        private void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            string type = args.Type;
            double amount = args.Amount;
            InternalLog("AdmobNetworkHandleRewardBasedVideoRewarded " + amount.ToString() + " " + type);
            // Amount and reward type are only logged; listeners receive a plain REWARD change.
            sendChange(AdType.REWARDED, rewardBasedVideo.getUnitId(), AdChangeType.REWARD);
        }

        private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
        {
            InternalLog("AdmobNetworkHandleRewardBasedVideoLeftApplication");
            sendChange(AdType.REWARDED, rewardBasedVideo.getUnitId(), AdChangeType.CLICK);
        }

        #endregion

        #endregion

        #region BannerCallbacks

        /// <summary>
        /// Keyed by ad unit id; an entry is never removed, so SHOW from ShowBanner is sent at most
        /// once per unit.
        /// </summary>
        private Dictionary<string, bool> isBannerShowedById = new Dictionary<string, bool>();

        /// <summary>
        /// Presence of the key is the flag; the stored value is not read.
        /// </summary>
        private bool GetIsBannerShowedById(string id)
        {
            return isBannerShowedById.ContainsKey(id);
        }

        /// <summary>
        /// With a view already stored for the resolved unit, this only shows it. Otherwise it
        /// creates a standard-size banner at the bottom of the screen, stores it, attaches handlers
        /// and starts loading, and OnBannerLoaded shows it.
        /// </summary>
        public void RequestAndShowBanner(string title = null)
        {
            String adUnitId = GetAdId(AdType.BANNER, title);
            if (adUnitId == null)
            {
                return;
            }

            InternalLog("AdmobNetwork.RequestBanner " + adUnitId);

            BannerView bannerView;

            if (bannerById.ContainsKey(adUnitId))
            {
                ShowBanner(title);
                return;
            }
            
            bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

            bannerById.Add(adUnitId, bannerView);

            bannerView.OnAdLoaded += OnBannerLoaded;
            bannerView.OnAdFailedToLoad += OnBannerFailedToLoad;
            bannerView.OnAdOpening += OnBannerOpened;
            bannerView.OnAdClosed += OnBannerClosed;
            bannerView.OnAdLeavingApplication += OnBannerLeavingApplication;

            AdRequest request = GetRequest();
            bannerView.LoadAd(request);
        }

        /// <summary>
        /// Show is called even before the view has loaded, while SHOW is sent only once the view is
        /// loaded and this unit has no entry in isBannerShowedById.
        /// </summary>
        public void ShowBanner(string title = null)
        {
            String adUnitId = GetAdId(AdType.BANNER, title);
            if (adUnitId == null)
            {
                return;
            }
            
            if (bannerById.ContainsKey(adUnitId))
            {
                BannerView banner = bannerById[adUnitId];
                
                banner.Show();

                if (banner.IsLoaded && !GetIsBannerShowedById(adUnitId))
                {
                    isBannerShowedById.Add(adUnitId, true);
                    sendChange(AdType.BANNER, adUnitId, AdChangeType.SHOW);
                }
            }
        }

        /// <summary>
        /// Hides without removing the view, so a later ShowBanner or RequestAndShowBanner reuses it
        /// rather than loading a new one.
        /// </summary>
        public void HideBanner(string title = null)
        {
            String adUnitId = GetAdId(AdType.BANNER, title);
            if (adUnitId == null)
            {
                return;
            }
            
            if (bannerById.ContainsKey(adUnitId))
            {
                BannerView banner = bannerById[adUnitId];
                
                banner.Hide();
            }

           
        }

        #region BannerCallbacks

        /// <summary>
        /// Unless the view reports IsHided, it is shown and SHOW is sent on every load, without the
        /// once-per-unit check that ShowBanner applies; the flag is still recorded. LOADED, with an
        /// empty adId, follows in every case.
        /// </summary>
        public void OnBannerLoaded(object sender, EventArgs args)
        {
            InternalLog("AdMobNetwork.OnBannerLoaded");

            BannerView banner = (BannerView) sender;
           
            
            if (!banner.IsHided)
            {
                banner.Show();
                
                String adId = banner.getAdUnitId();
                
                if (!GetIsBannerShowedById(adId))
                {
                    isBannerShowedById.Add(adId, true);
                }
                sendChange(AdType.BANNER, adId, AdChangeType.SHOW);
            }
            
            sendChange(AdType.BANNER, "", AdChangeType.LOADED);
        }

        /// <summary>
        /// Only ERROR is sent, with no OnError call, and the view stays in bannerById.
        /// </summary>
        public void OnBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            InternalLog("AdMobNetwork.OnBannerFailedToLoad: " + args.Message);
            String adId = ((BannerView) sender).getAdUnitId();
            sendChange(AdType.BANNER, adId, AdChangeType.ERROR);
        }

        public void OnBannerOpened(object sender, EventArgs args)
        {
            InternalLog("AdMobNetwork.OnBannerOpened");
            String adId = ((BannerView) sender).getAdUnitId();
            // Opening a banner is reported as CLICK.
            sendChange(AdType.BANNER, adId, AdChangeType.CLICK);
        }

        public void OnBannerClosed(object sender, EventArgs args)
        {
            InternalLog("AdMobNetwork.OnBannerClosed");
            String adId = ((BannerView) sender).getAdUnitId();
            sendChange(AdType.BANNER, adId, AdChangeType.CLOSE);
        }

        public void OnBannerLeavingApplication(object sender, EventArgs args)
        {
            InternalLog("HandleAdLeavingApplication event received");
            // Only logs; no change is dispatched for this event.
            String adId = ((BannerView) sender).getAdUnitId();
        }

        #endregion

        #endregion

    }
}
