namespace GoogleMobileAds.Common
{
    // Defines the initialization for the Google Mobile Ads SDK.
    public interface IMobileAdsClient
    {
        // Initializes the Google Mobile Ads SDK with the specified Google AdMob app ID.
        void Initialize(string appId);
    }
}
