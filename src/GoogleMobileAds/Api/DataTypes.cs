namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad formats.
    /// </summary>
    public enum NativeAdType
    {
        CustomTemplate
    }

    /// <summary>
    /// 性別
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so an unset Gender field defaults to Unknown.
        /// </summary>
        Unknown,
        Male,
        Female,
    }
}
