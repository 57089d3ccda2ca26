/*
 * Declares the home screen's assets: a background and a character image, with no bundle given.
 */
using CalbeTia;

public class HomeView : ViewBase
{
    public HomeView() : base()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("Background", ViewAssetType.Image, string.Empty, false),
            new ViewItem("Character", ViewAssetType.Image, string.Empty, false),
        };
    }

}
