/*
 * Terms-of-service view declaring its OK button and title image with their asset paths for
 * ViewBase.
 */
using UnityEngine;
using UnityEngine.UI;

using CalbeTia;

public class TermsOfServiceView : ViewBase
{
    public TermsOfServiceView()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("OkButton", ViewAssetType.Button, "ui/common", false),
            new ViewItem("TermsOfServiceTitle", ViewAssetType.Image, "ui/eula", true),
        };
    }
}
