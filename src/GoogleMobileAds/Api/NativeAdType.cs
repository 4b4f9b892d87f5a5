namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The various types of native ads
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// The only member, so it is also the enum's default value.
        /// </summary>
        CustomTemplate
    }
}
