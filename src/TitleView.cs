/*
 * Title screen view declaring its background, logo, start, terms-of-service and privacy items for
 * ViewBase, the last two taking assets from ui/eula.
 */
using UnityEngine;
using UnityEngine.UI;

using CalbeTia;

public class TitleView : ViewBase
{
    public TitleView()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("Background", ViewAssetType.Image, string.Empty, false),
            new ViewItem("LogoImage", ViewAssetType.Image, string.Empty, false),
            new ViewItem("StartButton", ViewAssetType.Button, string.Empty, false),
            new ViewItem("TermsOfServiceButton", ViewAssetType.Button, "ui/eula", true),
            new ViewItem("PrivacyButton", ViewAssetType.Button, "ui/eula", true),
        };
    }
}
