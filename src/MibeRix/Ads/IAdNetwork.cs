/*
 * Defines what an ad network adapter provides. It reports its type, initializes from JSON
 * parameters, and requests and shows interstitials, rewarded videos and banners. It also exposes
 * an error callback taking two strings and accepts a policy acceptance flag.
 */
using SimpleJSON;
using System;

namespace MibeRix.Ads {

    public interface IAdNetwork {

        AdNetworkType getType();

        void Init(JSONNode paramsJson);

        //inters
        void RequestInterstitial(string title = null);
        bool ShowInterstitial(string title = null);

        //videos
        void RequestRewardedVideo(string title = null);
        bool ShowRewardedVideo();

        //banner
        void RequestAndShowBanner(string title = null);
        void ShowBanner(string title = null);
        void HideBanner(string title = null);

        //for activation
        Action<string, string> OnError { get; set; }

        //call from activator manager 
        void OnPolicy(bool accept);

    }

}
