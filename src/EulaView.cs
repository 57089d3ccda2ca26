/*
 * Declares the EULA screen's assets: agree and disagree buttons and a privacy title image, all
 * from the ui/eula bundle.
 */
using CalbeTia;

public class EulaView : ViewBase
{
    public EulaView() : base()
    {
        string EULA = "ui/eula";
        viewItems = new ViewItem[]
        {
            new ViewItem("AgreeButton", ViewAssetType.Button, EULA, true),
            new ViewItem("DisagreeButton", ViewAssetType.Button, EULA, true),
            new ViewItem("PrivacyTitle", ViewAssetType.Image, EULA, true),
        };
    }

}
