namespace GoogleMobileAds.Api {
    /// <summary>
    /// Specifies the gender options that can be associated with an ad request.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is first, so it is the default value zero.
        /// </summary>
        Unknown,
        Male,
        Female,
    }
}
