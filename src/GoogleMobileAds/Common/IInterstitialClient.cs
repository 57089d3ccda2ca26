using System;

namespace GoogleMobileAds.Common
{
    // Defines an interstital ad.
    public interface IInterstitialClient
    {
        //
        // Summary:
        //     Called when an interstitial ad is received and loaded into the interstitial
        //     object.
        event EventHandler<EventArgs> OnAdLoaded;

        //
        // Summary:
        //     Called when an ad request fails.
        event EventHandler<Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        //
        // Summary:
        //     Called when an interstitial ad is opening.
        event EventHandler<EventArgs> OnAdOpening;

        //
        // Summary:
        //     Called when an interstitial ad has closed.
        event EventHandler<EventArgs> OnAdClosed;

        //
        // Summary:
        //     Called when an ad has a reason to open the app again.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Initializes the interstitial ad.
        void CreateInterstitialAd(string adUnitId);

        // Makes an ad request. Additional targeting options can be suppplied with
        // a AdRequest object when makeing the call.
        void LoadAd(Api.AdRequest request);

        //
        // Summary:
        //     Determines whether ad is loaded.
        //
        // Returns:
        //     true if this instance is loaded; otherwise, false.
        bool IsLoaded();

        // Present the interstitial ad to the user.
        void ShowInterstitial();

        // Destroys the interstitial ad.
        void DestroyInterstitial();
    }
}
