/*
 * Lists the footer's nine buttons for asset setup and keeps the menu panel with its background, so
 * both can be shown or hidden as one.
 */
using CalbeTia;
using UnityEngine;

public class FooterMenuView : ViewBase
{
    public GameObject Menu { get; private set; }
    public GameObject Background { get; private set; }

    public FooterMenuView() : base()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("TopButton", ViewAssetType.Button, string.Empty, false),
            new ViewItem("GetItemButton", ViewAssetType.Button, string.Empty, false),
            new ViewItem("StoryButton", ViewAssetType.Button, string.Empty, false),
            new ViewItem("MenuButton", ViewAssetType.Button, string.Empty, false),
            new ViewItem("CharacterIntroductionButton", ViewAssetType.Button, string.Empty, false),
            new ViewItem("ScenarioProgressButton", ViewAssetType.Button, string.Empty, false),
            new ViewItem("AlbumButton", ViewAssetType.Button, string.Empty, false),
            new ViewItem("FaceBookButton", ViewAssetType.Button, string.Empty, false),
            new ViewItem("InquiryButton", ViewAssetType.Button, string.Empty, false),
        };
    }

    /// <summary>
    /// Menu and Background are only set here, so ShowMenu and HideMenu need this to have run first.
    /// </summary>
    public override void OnInitView(SystemLanguage lang)
    {
        Menu = Find("Menu");
        Background = Find("Background");
    }

    /// <summary>
    /// The two objects are toggled together, keeping the backdrop in step with the panel.
    /// </summary>
    public void ShowMenu()
    {
        Menu.SetActive(true);
        Background.SetActive(true);
    }

    public void HideMenu()
    {
        Menu.SetActive(false);
        Background.SetActive(false);
    }
}
