/*
 * Runs the footer bar and its pop-up menu. Initialize finds each button by object name, attaches
 * its handler, hides the menu, and disables the footer button that buttonNamesFooter maps to
 * ScreenHistory.currentViewName. The scene-changing handlers hide the menu, store their target in
 * ScreenHistory.currentViewName and only then load the scene of that name, so the next footer
 * Initialize greys the matching button. The static AllBtnDisabled and AllBtnEnabled work through
 * GameObject.Find, so they need no controller instance. The story button first fills
 * ScenarioMainModel from saved character progress.
 */
using System.Collections.Generic;
using CalbeTia;

public class FooterMenuController : ControllerBase<NullModel, FooterMenuView>
{
    /// <summary>
    /// Maps a view name to the footer button object for that screen. All four scenario scenes share
    /// StoryButton, so each of them greys the same button.
    /// </summary>
    public static Dictionary<string, string> buttonNamesFooter = new Dictionary<string, string> {
        { "Home", "TopButton" },
        { "GetItem", "GetItemButton" },
        { "ScenarioMain", "StoryButton" },
        { "ScenarioResultSelect", "StoryButton" },
        { "ScenarioResultEnding", "StoryButton" },
        { "ScenarioResultNormal", "StoryButton" }
    };
    /// <summary>
    /// Maps a view name to the menu item button for that screen; OnFooterMenu uses it to disable
    /// the item for the screen already showing.
    /// </summary>
    private Dictionary<string, string> buttonNamesMenu = new Dictionary<string, string> {
        { "CharacterIntroduction", "CharacterIntroductionButton" },
        { "ScenarioProgress", "ScenarioProgressButton" },
        { "Gallery", "AlbumButton" },
        { "Inquire", "IquiryButton" }
    };

    public UnityEngine.UI.Button BtnFooterTop { get; set; }
    public UnityEngine.UI.Button BtnFooterMovieReward { get; set; }
    public UnityEngine.UI.Button BtnFooterStory { get; set; }
    public UnityEngine.UI.Button BtnFooterMinigame { get; set; }
    public UnityEngine.UI.Button BtnFooterMenu { get; set; }

    public override void Initialize()
    {
		relationAssetBundles = null;
        // Releasing a press on the background closes the menu through OnBgClick.
        var bg = Find("Background").AddComponent<UnityEngine.EventSystems.EventTrigger>();
        var entryBgClick = new UnityEngine.EventSystems.EventTrigger.Entry();
        entryBgClick.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
        entryBgClick.callback.AddListener(OnBgClick);
        bg.triggers.Add(entryBgClick);

        BtnFooterTop = Find("TopButton").GetComponent<UnityEngine.UI.Button>();
        BtnFooterTop.onClick.AddListener(OnFooterTop);

        BtnFooterMovieReward = Find("GetItemButton").GetComponent<UnityEngine.UI.Button>();
        BtnFooterMovieReward.onClick.AddListener(OnFooterMovieReward);

        BtnFooterStory = Find("StoryButton").GetComponent<UnityEngine.UI.Button>();
		BtnFooterStory.onClick.AddListener(OnFooterStory);

        BtnFooterMenu = Find("MenuButton").GetComponent<UnityEngine.UI.Button>();
        BtnFooterMenu.onClick.AddListener(OnFooterMenu);

        // Each lambda captures its own scene name, and OnMenuItem records that name as the current
        // view before loading.
        Find("CharacterIntroductionButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => OnMenuItem("CharacterIntroduction"));
        Find("ScenarioProgressButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => OnMenuItem("ScenarioProgress"));
        Find("AlbumButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => OnMenuItem("Gallery"));
        Find("FaceBookButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnFaceBook);
        Find("InquiryButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnInquiry);

        // The menu starts hidden; OnFooterMenu toggles it.
        view.HideMenu();

        // For example, "ScenarioResultEnding" disables StoryButton, while a view not in the map,
        // such as "Gallery", leaves every footer button enabled.
        var menutype = ScreenHistory.currentViewName;
        if (menutype != null && buttonNamesFooter.ContainsKey(menutype)) {
            Find(buttonNamesFooter[menutype]).GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
    }

    private void OnMenuItem (string target) {
        view.HideMenu();
		UnityEngine.Debug.logger.Log("click " + target);
        // This is set before LoadScene so the footer in the new scene reads the new name during
        // its Initialize.
        ScreenHistory.currentViewName = target;
        SceneManager.LoadScene(target);
    }

    private void OnFaceBook() {
        UnityEngine.Debug.logger.Log("click face book");
        UnityEngine.Application.OpenURL("https://www.facebook.com/000000000000000");
    }

    private void OnInquiry () {
        var subject = UnityEngine.Application.productName + " Inquiry";
        var version = AppConfig.version;
        var os = UnityEngine.SystemInfo.operatingSystem;
        var device = UnityEngine.SystemInfo.deviceModel;
        var body = "\n\n---------DeviceInfo---------\n";
        body += "Device   : " + device + "\n";
        body += "OS       : " + os + "\n";
        body += "App Ver. : " + version + "\n";
        // EscapeDataString percent-encodes the newlines and spaces (newline to %0A, space to %20),
        // so subject and body stay valid inside the mailto URI.
        body = System.Uri.EscapeDataString(body);
        subject = System.Uri.EscapeDataString(subject);
        //本番用メールアドレス
        UnityEngine.Application.OpenURL("mailto:inquiry@support.example?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// The parameter is unused; it is required to match the EventTrigger callback signature.
    /// </summary>
    private void OnBgClick (UnityEngine.EventSystems.BaseEventData upData)
    {
      	UnityEngine.Debug.logger.Log("click bg");
		view.HideMenu();
    }

    private void OnFooterTop()
    {
		view.HideMenu();

		ScreenHistory.currentViewName = "Home";
		SceneManager.LoadScene("Home");
    }
    private void OnFooterMovieReward()
    {
		UnityEngine.Debug.logger.Log("click footer movie reward");
		view.HideMenu();

		ScreenHistory.currentViewName = "GetItem";
		SceneManager.LoadScene("GetItem");
    }
    private void OnFooterStory()
    {
		view.HideMenu();

        ScreenHistory.currentViewName = "ScenarioMain";
        // This runs after currentViewName becomes "ScenarioMain", so StoryButton stays disabled
        // and the other footer buttons are enabled again.
        AllBtnEnabled();
        int charId = UserData.game.latestCharId;

        // Uses saved progress when latestCharId has an entry. For character 0, a model sectionId
        // above 1 (for example 3) calls SetPrologue, while sectionId 1 restores the saved section
        // and line.
        if (UserData.game.character.ContainsKey(charId))
        {
            var data = UserData.game.character[charId];
            ScenarioMainModel.charId = charId;
            ScenarioMainModel.storyId = data.storyId;
            ScenarioMainModel.chapterId = data.chapterId;
            // プロローグ初回を除き、進行状況を反映させる
            if (charId == 0 && ScenarioMainModel.sectionId > 1)
            {
                ScenarioMainModel.SetPrologue();
            }
            else
            {
                ScenarioMainModel.sectionId = data.sectionId;
                ScenarioMainModel.scenarioLine = data.line;
            }
        }
        else
        {
            // With no saved entry for latestCharId, the scene starts from SetPrologue.
            ScenarioMainModel.SetPrologue();
        }

        SceneManager.LoadScene("ScenarioMain");
    }
    private void OnFooterMenu()
    {
        // A second press on the menu button closes the menu and skips the item and login bonus
        // steps below.
        if (view.Menu.activeSelf)
        {
            view.HideMenu();
            return;
        }

        view.ShowMenu();

        var menuType = ScreenHistory.currentViewName;
        // As in Initialize, a null currentViewName is checked first because ContainsKey throws on
        // a null key.
        if (menuType != null && buttonNamesMenu.ContainsKey(menuType))
        {
            Find(buttonNamesMenu[menuType]).GetComponent<UnityEngine.UI.Button>().interactable = false;
        }

        // The login bonus coroutine runs on the SceneMain component of MainScript, and it starts
        // each time the menu opens.
        var sceneMain = Find("MainScript").GetComponent<SceneMain>();

        sceneMain.StartCoroutine(LoginBonus.GetLoginBonus(sceneMain));
    }

    /// <summary>
    /// StoryButton appears under four keys, so it is set once for each of them.
    /// </summary>
    public static void AllBtnDisabled()
    {
        UnityEngine.GameObject.Find("MenuButton").GetComponent<UnityEngine.UI.Button>().interactable = false;
        foreach (var item in buttonNamesFooter)
        {
            UnityEngine.GameObject.Find(item.Value).GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
    }

    public static void AllBtnEnabled()
    {
        UnityEngine.GameObject.Find("MenuButton").GetComponent<UnityEngine.UI.Button>().interactable = true;

        foreach (var item in buttonNamesFooter)
        {
            // For example, with "ScenarioMain" current, all four story entries map to StoryButton
            // and stay disabled, while TopButton and GetItemButton are enabled.
            if (ScreenHistory.currentViewName != null && buttonNamesFooter.ContainsKey(ScreenHistory.currentViewName) && buttonNamesFooter[ScreenHistory.currentViewName] == item.Value)
            {
                UnityEngine.GameObject.Find(item.Value).GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            else
            {
                UnityEngine.GameObject.Find(item.Value).GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
        }
    }
}
