/*
 * Declares the three review buttons as image view items, all loaded from the ui/common bundle.
 */
using UnityEngine;
using UnityEngine.UI;

using CalbeTia;

public class ReviewView : ViewBase
{
    public ReviewView()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("ReviewNoThanksButton", ViewAssetType.Image, "ui/common"),
            new ViewItem("ReviewLaterButton", ViewAssetType.Image, "ui/common"),
            new ViewItem("ReviewRateThisAppButton", ViewAssetType.Image, "ui/common")
        };
    }
}
