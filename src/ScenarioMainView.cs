/*
 * Runs the scenario screen's UI: the settings menu, a branch choice menu with a confirm step, name
 * entry, a loading panel and layered dim screens. Initialize looks up the canvases, loads saved
 * settings into the sliders and wires their listeners, each of which writes UserData.global and
 * saves at once. ShowBranchMenu rebuilds one button per label whose click goes to
 * ConfirmBranchMenu, and its yes handler hides the menu and passes the choice to NovelManager.
 * Layer screens are kept per LayerScreen value, so showing one replaces the earlier object and
 * hiding destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using CalbeTia;
using CalbeTia.NovelEngine;

public class ScenarioMainView : ViewBase
{
    public ScenarioMainView()
    {
        viewItems = new ViewItem[]
        {
            new ViewItem("MenuButton", ViewAssetType.Button),
            new ViewItem("MessageBackground", ViewAssetType.Image),
            new ViewItem("LogButtonImage", ViewAssetType.Image),
            new ViewItem("NameBackground", ViewAssetType.Image),
            new ViewItem("MenuBackground", ViewAssetType.Image),
            new ViewItem("SliderBackground", ViewAssetType.Image),
            new ViewItem("NameInputBackground", ViewAssetType.Image),
        };
    }

    /// <summary>
    /// レイヤー画面の種類
    /// </summary>
    public enum LayerScreen
    {
        /// <summary>
        /// 背景レイヤー
        /// </summary>
        Background = 1,
        /// <summary>
        /// 中間レイヤー
        /// </summary>
        Intermediate = 2,
        /// <summary>
        /// 前面レイヤー
        /// </summary>
        Foreground = 3
    }

    /// <summary>
    /// 読み込みのUIObject
    /// </summary>
    private Text textBox;
    private Text debugData;
    private GameObject debugPanel;

    /// <summary>
    /// メインキャンバス
    /// </summary>
    public GameObject mainCanvas
    {
        get;
        private set;
    }

    /// <summary>
    /// メニューキャンバス
    /// </summary>
    public GameObject menuCanvas
    {
        get;
        private set;
    }

    /// <summary>
    /// UIキャンバス
    /// </summary>
    public GameObject UICanvas
    {
        get;
        private set;
    }

    /// <summary>
    /// ブランチキャンバス
    /// </summary>
    public GameObject branchCanvas
    {
        get;
        private set;
    }

    /// <summary>
    /// ローディングキャンバス
    /// </summary>
    public GameObject loadingCanvas
    {
        get;
        private set;
    }

    /// <summary>
    /// 名前キャンバス
    /// </summary>
    public GameObject nameCanvas
    {
        get;
        private set;
    }

    /// <summary>
    /// ブランチメニュー
    /// </summary>
    public GameObject branchMenu
    {
        get;
        private set;
    }

    /// <summary>
    /// ブランチ確認
    /// </summary>
    public GameObject branchConfirm
    {
        get;
        private set;
    }

    /// <summary>
    /// ブランチメニューの選択時予備
    /// </summary>
    public SelectBranchEventHandler onSelectBranchMenu;

    /// <summary>
    /// レイヤースクリーンのディクショナリ
    /// </summary>
    private Dictionary<LayerScreen, GameObject> layerScreens = new Dictionary<LayerScreen, GameObject>();

    /// <summary>
    /// Filled by Initialize with the three frame objects that ShowUIFrame toggles together.
    /// </summary>
    private Dictionary<string, GameObject> uiObjects = new Dictionary<string, GameObject>();

    /// <summary>
    /// レイヤースクリーンの背景カラー
    /// </summary>
    private Color screenColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);

    /// <summary>
    /// Id of the looping tween on the loading text; HideLoading treats 0 as no tween.
    /// </summary>
    private int tweenId;

	/// <summary>
	/// Set by the field listeners, but the OK handler rereads the fields before using them.
	/// </summary>
	private string firstName, lastName, nickName;
    static System.Action gp;

	public bool isSwipe = true;

    public override void Initialize()
    {
        Find("MenuButton").GetComponent<Button>().onClick.AddListener(OpenMenu);
        Find("MenuCloseButton").GetComponent<Button>().onClick.AddListener(CloseMenu);

        mainCanvas = Find("NovelEngine.Canvas");
        UICanvas = Find("UICanvas");

        branchCanvas = Find("BranchCanvas");
        branchMenu = Find("BranchItems");
        branchConfirm = Find("BranchConfirm");
        // Both branch panels start hidden; ShowBranchMenu opens the canvas and ConfirmBranchMenu
        // swaps the list for the confirm panel.
        branchCanvas.SetActive(false);
        branchConfirm.SetActive(false);

        nameCanvas = Find("NameCanvas");
        nameCanvas.SetActive(false);

        menuCanvas = Find("MenuCanvas");
        // The slider runs opposite to textSpeed: with maxValue 10 and a saved speed of 3 it sits
        // at 7, and OnTextSpeedChange undoes this with the same subtraction.
        Find("SliderTextSpeed").GetComponent<Slider>().value = Find("SliderTextSpeed").GetComponent<Slider>().maxValue - UserData.global.textSpeed;
        Find("SliderBGMVolume").GetComponent<Slider>().value = UserData.global.bgmVolume;
        Find("SliderSEVolume").GetComponent<Slider>().value = UserData.global.seVolume;
        Find("SliderTextBrightness").GetComponent<Slider>().value = UserData.global.textAlpha;
        // Listeners are added after the saved values are set, so loading them does not trigger a
        // save.
        Find("SliderTextSpeed").GetComponent<Slider>().onValueChanged.AddListener(OnTextSpeedChange);
        Find("SliderBGMVolume").GetComponent<Slider>().onValueChanged.AddListener(OnBGMChange);
        Find("SliderSEVolume").GetComponent<Slider>().onValueChanged.AddListener(OnSEChange);
        Find("SliderTextBrightness").GetComponent<Slider>().onValueChanged.AddListener(OnTextBrightnessChange);
        Find("InterruptedScenarioButton").GetComponent<Button>().onClick.AddListener(OnClickInterruptedScenarioButton);

        // With no saved userName the rename button is disabled, though its listener is still
        // attached below.
        if (UserData.global.userName == string.Empty)
        {
            Find("RenameButton").GetComponent<Button>().interactable = false;
        }
        Find("RenameButton").GetComponent<Button>().onClick.AddListener(OnClickRenameButton);

        menuCanvas.SetActive(false);

        loadingCanvas = Find("LoadingCanvas");
        loadingCanvas.SetActive(false);

        // Only the alpha of the text colour is replaced; red, green and blue are kept.
        Color color = Find("NovelEngine.TextBox").GetComponent<Text>().color;
        color.a = UserData.global.textAlpha;
        Find("NovelEngine.TextBox").GetComponent<Text>().color = color;

        // Dictionary.Add throws on a key already present, so a second Initialize on the same
        // instance would fail here.
        string[] names = {"MessageBackground", "NameBackground", "LogButton"};
        foreach (var name in names)
        {
            uiObjects.Add(name, Find(name));
        }
    }

    /// <summary>
    /// メニューを開く
    /// </summary>
    public void OpenMenu()
    {
        menuCanvas.SetActive(true);
    }

    /// <summary>
    /// メニューを閉じる
    /// </summary>
    public void CloseMenu()
    {
        menuCanvas.SetActive(false);
    }

    /// <summary>
    /// テキストスピードの変更
    /// </summary>
    /// <param name="value"></param>
    public void OnTextSpeedChange(float value)
    {
        float maxValue = Find("SliderTextSpeed").GetComponent<Slider>().maxValue;
        // Same inversion as in Initialize: slider 7 with maxValue 10 stores a speed of 3.
        UserData.global.textSpeed = maxValue - value;
        UserDataManager.SaveGlobal(UserData.global);
    }

    /// <summary>
    /// BGM音量の変更
    /// </summary>
    public void OnBGMChange(float value)
    {
        // The new volume goes to the playing audio first, then into the saved settings.
        AudioManager.BGM.volume = value;
        UserData.global.bgmVolume = value;
        UserDataManager.SaveGlobal(UserData.global);
    }

    /// <summary>
    /// SE音量の変更
    /// </summary>
    public void OnSEChange(float value)
    {
        AudioManager.SE.volume = value;
        UserData.global.seVolume = value;
        UserDataManager.SaveGlobal(UserData.global);
    }

    /// <summary>
    /// Saves the alpha and applies it to the text box colour in the same way as Initialize.
    /// </summary>
    public void OnTextBrightnessChange(float value)
    {
        UserData.global.textAlpha = value;
        UserDataManager.SaveGlobal(UserData.global);
        Color color = Find("NovelEngine.TextBox").GetComponent<Text>().color;
        color.a = value;
        Find("NovelEngine.TextBox").GetComponent<Text>().color = color;
    }

    /// <summary>
    /// OnClickInterruptedScenarioButton
    /// </summary>
    public void OnClickInterruptedScenarioButton()
    {
        Debug.Log("call OnClickInterruptedScenario");
        // If the previous screen is not Home or ChapterSelect, the player is sent to Home.
        // The load has no fade of its own: the dialog's closing fade is still running and would drop it.
        CommonDialogView.ShowYesNoDialog("Are you sure to interrupt the scenario?", () =>
        {
            string scene = ScreenHistory.Pop("ScenarioMain");
            if (scene != "Home" && scene != "ChapterSelect")
            {
                scene = "Home";
            }
            CalbeTia.SceneManager.LoadScene(scene, false, LoadSceneMode.Single);
        });
    }

    /// <summary>
    /// OnClickRenameButton
    /// </summary>
    public void OnClickRenameButton()
    {
        // 名前変更画面へ
        ShowNameScreen();
    }

    /// <summary>
    /// ブランチメニューを表示
    /// </summary>
    /// <param name="branchId"></param>
    /// <param name="jumpLabel"></param>
    public void ShowBranchMenu(string branchId, string[] jumpLabels, string[] menuStrings)
    {
        // Old buttons are destroyed before new ones are made; Unity defers Destroy to the end of
        // the frame, so looping over the children while destroying them still visits each one.
        branchCanvas.SetActive(true);
        foreach (Transform child in branchMenu.transform)
        {
            Destroy(child.gameObject);
        }

        GameObject branchButtonPrefab = AssetBundleManager.LoadAsset<GameObject>(assetBundleName, "BranchButtonPrefab");
        // menuStrings must have at least as many entries as jumpLabels, since both are read by the
        // same index.
        for (int index = 0; index < jumpLabels.Length; ++index)
        {
            GameObject branchButton = Instantiate(branchButtonPrefab);
            branchButton.transform.SetParent(branchMenu.transform);
            // Reset after SetParent so the button keeps its prefab scale and lies flat at z 0
            // under the menu.
            branchButton.transform.localScale = Vector3.one;
            Text branchButtonText = branchButton.GetComponentInChildren<Text>();
            branchButtonText.text = menuStrings[index];

            Vector3 branchPos = branchButton.transform.localPosition;
            branchPos.z = 0;
            branchButton.transform.localPosition = branchPos;

            // ブランチメニューにイベントを追加
            Button button = branchButton.GetComponent<Button>();
            // selectId is 1-based, so the first label passes 1.
            AddBranchMenuEvent(button, branchId, index + 1, jumpLabels[index], menuStrings[index]);
        }

        // Dims behind the menu with 30% black on the background layer; HideBranchMenu removes it.
        ShowLayerScreen(LayerScreen.Background, new Color(0.0f, 0.0f, 0.0f, 0.3f));
    }

    public void AddBranchMenuEvent(Button button, string branchId, int selectId, string label, string menu)
    {
        // The lambda captures this call's arguments, so each button confirms its own choice.
        button.onClick.AddListener(()=>
        {
            ConfirmBranchMenu(branchId, selectId, label, menu);
        });
    }

    /// <summary>
    /// ブランチメニューを非表示
    /// </summary>
    public void HideBranchMenu()
    {
        branchCanvas.SetActive(false);
        HideLayerScreen(LayerScreen.Background);
    }

    public void ConfirmBranchMenu(string branchId, int selectId, string label, string selectMenu)
    {
        // Swaps the choice list for the confirm panel, which shows the chosen text.
        branchMenu.SetActive(false);
        branchConfirm.SetActive(true);

        Find("BranchSelectText").GetComponent<Text>().text = selectMenu;

        // yesボタンが押されたとき
        branchConfirm.transform.Find("BranchSelectYes").GetComponent<Button>().onClick.RemoveAllListeners();
        // Listeners are cleared first so only the latest choice's handler runs on yes; otherwise
        // every earlier pick would also be sent to NovelManager.
        branchConfirm.transform.Find("BranchSelectYes").GetComponent<Button>().onClick.AddListener(()=>
        {
            branchMenu.SetActive(true);
            branchConfirm.SetActive(false);
            // The list is reactivated before the canvas closes, so it is visible the next time the
            // canvas opens.
            HideBranchMenu();
            NovelManager.SelectBranchMenu(branchId, selectId, label);
        });

        // noボタンが押されたとき
        branchConfirm.transform.Find("BranchSelectNo").GetComponent<Button>().onClick.RemoveAllListeners();
        branchConfirm.transform.Find("BranchSelectNo").GetComponent<Button>().onClick.AddListener(()=>
        {
            // Returns to the choice list without sending anything.
            branchConfirm.SetActive(false);
            branchMenu.SetActive(true);
        });
    }

    /// <summary>
    /// UIフレームの表示と非表示
    /// </summary>
    /// <param name="visible"></param>
    public void ShowUIFrame(bool visible)
    {
        // Sets every object gathered in Initialize to the same visibility.
        foreach (KeyValuePair<string, GameObject> pair in uiObjects)
        {
            pair.Value.SetActive(visible);
        }
    }

    /// <summary>
    /// The onEndEdit and OK listeners of an earlier open are removed before they are added again,
    /// so each tap on OK runs once.
    /// </summary>
    public void ShowNameScreen()
    {
        nameCanvas.SetActive(true);
        var body = nameCanvas.transform.Find("NameInputBackground");
            nameCanvas.transform.localScale = Vector3.one;

            Find("FirstNameField").GetComponent<InputField>().onEndEdit.RemoveAllListeners();
            Find("LastNameField").GetComponent<InputField>().onEndEdit.RemoveAllListeners();
            Find("NickNameField").GetComponent<InputField>().onEndEdit.RemoveAllListeners();
            body.transform.Find("OKButton").GetComponent<Button>().onClick.RemoveAllListeners();
            Find("FirstNameField").GetComponent<InputField>().onEndEdit.AddListener(firstChanged);
            Find("LastNameField").GetComponent<InputField>().onEndEdit.AddListener(lastChanged);
            Find("NickNameField").GetComponent<InputField>().onEndEdit.AddListener(nickChanged);

            // FirstNameField shows surName and LastNameField shows userName, and the OK handler
            // writes them back the same way.
            Find("FirstNameField").GetComponent<InputField>().text = UserData.global.surName;
            Find("LastNameField").GetComponent<InputField>().text = UserData.global.userName;
            Find("NickNameField").GetComponent<InputField>().text = UserData.global.nickName;
            AddOKButtonEvent(body.transform.Find("OKButton").GetComponent<Button>());

    }

    public void firstChanged(string text)
    {
        firstName = text;
    }

    public void lastChanged(string text)
    {
        lastName = text;
    }

    public void nickChanged(string text)
    {
        nickName = text;
    }

    public void AddOKButtonEvent(Button button)
    {
        button.onClick.AddListener(()=>
        {
            // 各Fieldから入力内容リセット.
            firstName = Find("FirstNameField").GetComponent<InputField>().text;
            lastName = Find("LastNameField").GetComponent<InputField>().text;
            nickName = Find("NickNameField").GetComponent<InputField>().text;

			// The three values are checked together; a false result shows a localized notice and
			// leaves the screen open with nothing saved.
			string[] checkName = {firstName, lastName, nickName};

			// チェックを指名前文字列を渡して行う.
			bool isValidName = NovelManager.I.CheckNameValidate(checkName);
			if(isValidName == false) {
				CommonDialogView.ShowOKDialog(Localization.GetText(ScenarioMain.ID_NAME_NOTICE, UserData.global.mainLanguage));

			} else {
				// Names are trimmed only when stored, so the check above sees the untrimmed text.
				UserData.global.surName = firstName.Trim();
				UserData.global.userName = lastName.Trim();
				UserData.global.nickName = nickName.Trim();
				UserData.SaveGlobal();

				HideNameScreen();
			}
        });
    }

    public void HideNameScreen()
    {
        nameCanvas.SetActive(false);
    }

    public void ShowLoading(List<string[]> data, NovelManager.PreloadCompleteHandler handler)
    {
        loadingCanvas.SetActive(true);
        var preload = NovelManager.Preload(data, handler);
        // Fades the loading text to alpha 0 over one second and back in a ping-pong loop while the
        // preload coroutine runs.
        tweenId = LeanTween.alphaText(Find("LoadingText").GetComponent<RectTransform>(), 0.0f, 1.0f).setLoopPingPong().id;
        StartCoroutine(preload);
    }

    public void HideLoading()
    {
        // Cancels only when an id is stored and then clears it, so a second call leaves tweens
        // alone.
        if (tweenId != 0)
        {
            LeanTween.cancel(tweenId);
            tweenId = 0;
        }
        // Also removes any intermediate layer screen; if none exists, this step does nothing.
        HideLayerScreen(LayerScreen.Intermediate);
        loadingCanvas.SetActive(false);
    }

    /// <summary>
    /// レイヤースクリーンの表示
    /// </summary>
    /// <param name="no">レイヤースクリーンの種類</param>
    public void ShowLayerScreen(LayerScreen no, Color color, UnityAction<BaseEventData> handler = null)
    {
        // Showing a layer again destroys the old object first, so the dictionary holds at most one
        // screen per layer and the colour can change.
        if (layerScreens.ContainsKey(no))
        {
            //再作成(カラー変更可能)
            GameObject.Destroy(layerScreens[no]);
            layerScreens.Remove(no);
        }

        // The names come from the enum value, so Foreground (3) looks up LayerCanvas3 and creates
        // ScreenLayer3.
        var parent = Find("LayerCanvas" + (int)no);
        layerScreens.Add(no, CalbeTia.SceneManager.CreateLayerScreen("ScreenLayer" + (int)no, parent.GetComponent<RectTransform>(), color, handler));
    }

    /// <summary>
    /// レイヤースクリーンの非表示
    /// </summary>
    /// <param name="no">レイヤースクリーンの種類</param>
    public void HideLayerScreen(LayerScreen no)
    {
        // Hiding a layer that is not shown does nothing.
        if (layerScreens.ContainsKey(no))
        {
            GameObject.Destroy(layerScreens[no]);
            layerScreens.Remove(no);
        }
    }
}
