// Stand-in for the Google Mobile Ads Unity SDK: loads succeed at once, shows open and close on the spot, each call printed.
using System;

// Clicks and failures never happen here, so their events are declared but never raised.
#pragma warning disable CS0067

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void SetiOSAppPauseOnBackground(bool pause) => Console.WriteLine("[AdMob] SetiOSAppPauseOnBackground " + pause);

        public static void Initialize(string appId) => Console.WriteLine("[AdMob] Initialize " + appId);
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private string unitId;
        private bool loaded;

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Console.WriteLine("[AdMob] RewardBasedVideoAd.LoadAd " + adUnitId);
            unitId = adUnitId;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        /// <summary>
        /// Plays the ad to the end; it is used up before the events, so a handler may load the next one.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("[AdMob] RewardBasedVideoAd.Show " + unitId + (loaded ? "" : " ignored: not loaded"));
            if (loaded)
            {
                loaded = false;
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        public string getUnitId() => unitId;
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private readonly string adUnitId;
        private bool loaded;
        private bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[AdMob] InterstitialAd.LoadAd " + adUnitId + (destroyed ? " ignored: destroyed" : ""));
            if (!destroyed)
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Console.WriteLine("[AdMob] InterstitialAd.Show " + adUnitId + (loaded ? "" : " ignored: not loaded"));
            if (loaded)
            {
                loaded = false;
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            Console.WriteLine("[AdMob] InterstitialAd.Destroy " + adUnitId);
            destroyed = true;
            loaded = false;
        }

        public string getAdUnitId() => adUnitId;
    }

    /// <summary>
    /// Opening, closing and leaving follow a click on the banner, which never happens here.
    /// </summary>
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private readonly string adUnitId;

        public bool IsLoaded { get; private set; }
        public bool IsHided { get; private set; }

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            Console.WriteLine("[AdMob] BannerView " + adUnitId + " " + size?.name + " " + position);
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[AdMob] BannerView.LoadAd " + adUnitId);
            IsLoaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Console.WriteLine("[AdMob] BannerView.Show " + adUnitId);
            IsHided = false;
        }

        public void Hide()
        {
            Console.WriteLine("[AdMob] BannerView.Hide " + adUnitId);
            IsHided = true;
        }

        public string getAdUnitId() => adUnitId;
    }
}
