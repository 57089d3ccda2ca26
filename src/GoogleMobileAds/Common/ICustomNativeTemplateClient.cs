using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Assets are looked up by name. GetAvailableAssetNames lists the names, and each name goes to
    /// GetText or GetImageByteArray depending on whether that asset is a string or an image.
    /// PerformClick takes the same asset names when one is clicked.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Summary:
        //     Returns the ID of the Google AdMob Custom Native template for the ad.
        //
        // Returns:
        //     Returns the ID.
        string GetTemplateId();
        //
        // Summary:
        //     If the asset with the given key is an image, returns the image data as a byte[].
        //
        // Returns:
        //     Returns the image data.
        byte[] GetImageByteArray(string key);
        //
        // Summary:
        //     Returns the names of all available assets for this ad as an IList<string>.
        //
        // Returns:
        //     Returns the available asset names.
        List<string> GetAvailableAssetNames();
        //
        // Summary:
        //     If the asset with the given key is a string, returns the string value.
        //
        // Returns:
        //     Returns the string value.
        string GetText(string key);
        //
        // Summary:
        //     Call this method when a user has clicked an asset that can receive click
        //     events.
        //
        // Parameters:
        //  key:
        //    The name of the asset that was clicked.
        void PerformClick(string assetName);
        //
        // Summary:
        //     Call this method when you need to manually record an impression, for example,
        //     if the video for a nativeAppInstallAd was played.
        void RecordImpression();
    }
}
