using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story log screen that loads its title, back button and scrollbar assets.
/// </summary>
public class ScenarioLogView : CalbeTia.ViewBase
{
    public ScenarioLogView()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("TitleImage", CalbeTia.ViewAssetType.Image),
            new ViewItem("BackButton", CalbeTia.ViewAssetType.Button, "ui/common"),
            new ViewItem("Scrollbar", CalbeTia.ViewAssetType.Image),
            new ViewItem("ScrollbarHandle", CalbeTia.ViewAssetType.Image)
        };
    }

    public void Start()
    {
        var scrollRect = Find("HistoryList").GetComponent<ScrollRect>();
		// A normalized position of 1 scrolls to the top, where the newest log entries are listed.
		scrollRect.verticalNormalizedPosition = 1f;
    }
}
