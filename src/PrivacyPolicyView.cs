/*
 * Declares the OK button and privacy title as view items, loaded from their asset bundles.
 */
using UnityEngine;
using UnityEngine.UI;

using CalbeTia;

public class PrivacyPolicyView : ViewBase
{
    public PrivacyPolicyView()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("OkButton", ViewAssetType.Button, "ui/common"),
            new ViewItem("PrivacyTitle", ViewAssetType.Image, "ui/eula", true)
        };
    }
}
