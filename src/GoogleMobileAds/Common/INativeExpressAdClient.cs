using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface for creating native express ad view client instances.
    /// </summary>
    public interface INativeExpressAdClient
    {
        //
        // Summary:
        //     Called when an ad request has successfully loaded.
        event EventHandler<EventArgs> OnAdLoaded;

        //
        // Summary:
        //     Called when an ad request failed to load.
        event EventHandler<Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        //
        // Summary:
        //     Called when an ad opens an overlay that covers the screen.
        event EventHandler<EventArgs> OnAdOpening;

        //
        // Summary:
        //     Called when the user is about to return to the application after clicking on
        //     an ad.
        event EventHandler<EventArgs> OnAdClosed;

        //
        // Summary:
        //     Called when an ad leaves the application (e.g., to go to the browser).
        event EventHandler<EventArgs> OnAdLeavingApplication;

        //
        // Summary:
        //     Creates an instance of a native express ad at particlar predefined coordinates
        //     on the screen.
        //
        // Parameters:
        //  adUnitId:
        //    Google AdMob Ad unit Id.
        //
        //  adSize:
        //    Google AdMob Ad size.
        //
        //  position:
        //    Google AdMob Ad unit position.
        void CreateNativeExpressAdView(string adUnitId, Api.AdSize adSize, Api.AdPosition position);

        // Creates an instance of native express ad at particlar x,y coordinates on the
        // screen.
        void CreateNativeExpressAdView(string adUnitId, Api.AdSize adSize, int x, int y);

        //
        // Summary:
        //     Makes an ad request. Additional targeting options can be suppplied with a AdRequest
        //     object when makeing the call.
        //
        // Parameters:
        //  request:
        //    Represents a native express ad request.
        void LoadAd(Api.AdRequest request);

        //
        // Summary:
        //     Shows the native express ad.
        void ShowNativeExpressAdView();

        //
        // Summary:
        //     Hides the native express ad.
        void HideNativeExpressAdView();

        //
        // Summary:
        //     Destroys the native express ad.
        void DestroyNativeExpressAdView();
    }
}
