// Stand-in for the Google Mobile Ads Unity SDK: requests, sizes, positions and event arguments.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize("320x50");

        internal readonly string name;

        private AdSize(string name)
        {
            this.name = name;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>
    /// Only named by IAdLoaderClient; no native ads are loaded here, so it carries nothing.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
