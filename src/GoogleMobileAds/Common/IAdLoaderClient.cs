using System;

namespace GoogleMobileAds.Common
{
    // AdLoader callback interface.
    public interface IAdLoaderClient
    {
        //
        // Summary:
        //     Called when an ad fails to load.
        event EventHandler<Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Summary:
        //     Called when a custom native ad template is loaded.
        event EventHandler<Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Summary:
        //     Makes an ad request. Additional targeting options can be suppplied with
        //     a AdRequest object when making the call.
        void LoadAd(Api.AdRequest request);
    }
}
