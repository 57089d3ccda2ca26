/*
 * Declares the item screen's assets: background and back button from ui/common; the title, the
 * panel and the on and off images of the free, purchase and in-game buy buttons with no bundle
 * given; and the purchase scrollbar parts from the view's own bundle.
 */
using CalbeTia;

public class GetItemView : ViewBase
{
    public GetItemView() : base()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("Background", ViewAssetType.Image, "ui/common", false),
            new ViewItem("BackButton", ViewAssetType.Button, "ui/common", false),
            new ViewItem("TitleImage", ViewAssetType.Image, string.Empty, false),
            new ViewItem("PanelImage", ViewAssetType.Image, string.Empty, false),
            new ViewItem("FreeButtonOn", ViewAssetType.Image, string.Empty, false),
            new ViewItem("FreeButtonOff", ViewAssetType.Image, string.Empty, false),
            new ViewItem("PurchaseButtonOn", ViewAssetType.Image, string.Empty, false),
            new ViewItem("PurchaseButtonOff", ViewAssetType.Image, string.Empty, false),
            new ViewItem("InGameBuyButtonOn", ViewAssetType.Image, string.Empty, false),
            new ViewItem("InGameBuyButtonOff", ViewAssetType.Image, string.Empty, false),
            new ViewItem("PurchaseScrollbar", ViewAssetType.Image, assetBundleName, "PurchaseScroll01", false),
            new ViewItem("Handle", ViewAssetType.Image, assetBundleName, "PurchaseScroll02", false),
        };
    }
}
