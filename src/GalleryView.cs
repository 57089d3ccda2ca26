/*
 * Declares the gallery screen's assets: six thumbnail buttons sharing the asset named Thumbnail
 * from the view's own bundle, a back button and background from ui/common, and a title image with
 * no bundle given.
 */
using CalbeTia;

public class GalleryView : ViewBase
{
    public GalleryView() : base()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("Thumbnail01", ViewAssetType.Button, assetBundleName, "Thumbnail", false),
            new ViewItem("Thumbnail02", ViewAssetType.Button, assetBundleName, "Thumbnail", false),
            new ViewItem("Thumbnail03", ViewAssetType.Button, assetBundleName, "Thumbnail", false),
            new ViewItem("Thumbnail04", ViewAssetType.Button, assetBundleName, "Thumbnail", false),
            new ViewItem("Thumbnail05", ViewAssetType.Button, assetBundleName, "Thumbnail", false),
            new ViewItem("Thumbnail06", ViewAssetType.Button, assetBundleName, "Thumbnail", false),
            new ViewItem("BackButton", ViewAssetType.Button, "ui/common", false),
            new ViewItem("Background", ViewAssetType.Image, "ui/common", false),
            new ViewItem("TitleImage", ViewAssetType.Image, string.Empty, false),
        };
    }

}
