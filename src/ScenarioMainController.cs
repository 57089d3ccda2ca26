/*
 * Plays one scenario section in the novel engine and moves to a result screen when it ends.
 * Initialize wires the menu, log and tap controls and a debug panel that is active only in debug
 * builds; Start then calls Play. Play loads scenario data using the static ScenarioMainModel ids,
 * and DoPreload shows the loading view. OnPreloadComplete then calls PlayAtLine, which sets up
 * NovelManager with view callbacks and scene objects, skips to the stored line and starts play.
 * OnPlayComplete marks progress, picks the result type, updates review prompt state, saves and
 * loads the result scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

using CalbeTia;
using CalbeTia.NovelEngine;
using MasterEx = CalbeTia.NovelEngine.MasterEx;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Net;

public class ScenarioMainController : ControllerBase<ScenarioMainModel, ScenarioMainView>
{
	private const string ID_SAVE_CONFIRM = "0015-0001";
	public override void Initialize()
	{
		Find("MenuButton").GetComponent<Button>().onClick.AddListener(OnMenuButton);
		Find("LogButton").GetComponent<Button>().onClick.AddListener(OnLogButton);
		Find("NovelEngine.NamePlate").GetComponent<Text>().text = string.Empty;
		Find("NovelEngine.TextBox").GetComponent<Text>().text = string.Empty;

		GameObject tapScreen = Find("TapScreen");
		EventTrigger tapTrigger = tapScreen.GetComponent<EventTrigger>();

		EventTrigger.Entry pointerClick = new EventTrigger.Entry();
		pointerClick.eventID = EventTriggerType.PointerClick;
		// Each tap on the full-screen TapScreen advances the script by one step.
		pointerClick.callback.AddListener((e) =>
		{
			NovelManager.DoNext();
		});
		tapTrigger.triggers.Add(pointerClick);

		CustomCommand.Initialize();

		Find("DebugButton").GetComponent<Button>().onClick.AddListener(()=>
		{

			string inputChar = Find("DebugChara").GetComponentInChildren<Text>().text;
			string inputStory = Find("DebugStory").GetComponentInChildren<Text>().text;
			string inputChapter = Find("DebugChapter").GetComponentInChildren<Text>().text;
			string inputSection = Find("DebugSection").GetComponentInChildren<Text>().text;
			string inputLine = Find("DebugLine").GetComponentInChildren<Text>().text;
			ScenarioMainModel.debug = false;
			ScenarioMainModel.charId = inputChar != string.Empty ? int.Parse(inputChar) : 1;
			ScenarioMainModel.storyId = inputStory != string.Empty ? int.Parse(inputStory) : 1;
			ScenarioMainModel.chapterId = inputChapter != string.Empty ? int.Parse(inputChapter) : 1;
			ScenarioMainModel.sectionId = inputSection != string.Empty ? int.Parse(inputSection) : 1;
			ScenarioMainModel.scenarioLine = inputLine != string.Empty ? int.Parse(inputLine) : 0;

			Play();
		});
		Find("DebugResource").GetComponent<Button>().onClick.AddListener(() =>
		{

			Resources.UnloadUnusedAssets();
		});

		if (Debug.isDebugBuild) {
			Find("DebugPanel").SetActive(true);
		} else {
			Find("DebugPanel").SetActive(false);
		}

		// This handles Unity's global unload event. The handler is removed only when ScenarioMain
		// itself unloads.
		UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;
	}

	public override void Start()
	{
		Play();
	}

	private void OnSceneUnloaded(Scene scene)
	{
		// When the Name scene unloads while sceneCount is 2, the scenario is loaded again and
		// replayed from scenarioLine.
		if (scene.name == "Name" && UnityEngine.SceneManagement.SceneManager.sceneCount == 2) {
			Play();

		} else if (scene.name == "ScenarioLog") {
			AudioManager.StopBGM ();
		}
		// When the scenario scene goes, this handler is removed and the engine is released and
		// destroyed.
		if (scene.name == "ScenarioMain")
		{
			UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= OnSceneUnloaded;
			NovelManager.Release();
			NovelManager.Destroy();
		}
	}

	private void Play()
	{

		ScenarioMainModel.scenarioData = ScenarioMainModel.LoadScenario();
		DoPreload();
	}

	private void DoPreload() {
		// Existing layers are cleared before the loading view preloads the data; OnPreloadComplete
		// continues the sequence.
		LayerManager.Remove ();
		view.ShowLoading(ScenarioMainModel.scenarioData, OnPreloadComplete);
	}

	private void PlayAtLine(int line = 0)
	{
		DateTime _start = DateTime.Now;
		// Cancels every running tween before the engine is set up again.
		LeanTween.cancelAll();
		view.ShowUIFrame(true);

		// The engine gets the section ids and data, the view methods for branch menus, UI frame
		// and name entry, the model's name check, and this character's save data.
		var args = new NovelManagerArgs();
		args.charId = ScenarioMainModel.charId;
		args.storyId = ScenarioMainModel.storyId;
		args.chapterId = ScenarioMainModel.chapterId;
		args.sectionId = ScenarioMainModel.sectionId;
		args.scenarioData = ScenarioMainModel.scenarioData;
		args.onPlayComplete = OnPlayComplete;
		args.showBranchMenu = view.ShowBranchMenu;
		args.hideBranchMenu = view.HideBranchMenu;
		args.showUIFrame = view.ShowUIFrame;
		args.showNameScreen = view.ShowNameScreen;
		args.checkNameValidate = model.ValidateName;
		args.hideNameScreen = view.HideNameScreen;
		args.userData = UserData.game.character[ScenarioMainModel.charId];

		args.parentCanvas = new GameObject[] { Find("NovelEngine.Canvas"), Find("LayerCanvas2") };

		args.nameBackground = Find("NameBackground");
		args.scenarioMask = Find("ScenarioMask");
		args.namePlate = Find("NovelEngine.NamePlate").GetComponentInChildren<Text>();
		args.messageBox = Find("NovelEngine.TextBox").GetComponentInChildren<Text>();
		// These two character commands are mapped to handlers, which the engine gets for restoring
		// state.
		args.restoreMethod = new Dictionary<string, Action<string[]>>()
			{
				{ "キャラクター表示", CharacterEx.Restore },
				{ "キャラクター更新", CharacterEx.Update }
			};

		NovelManager.Initialize(args);
		view.ShowUIFrame(false);
		// A nonzero line resumes partway through: skip to the line, then Restore. If Skip throws,
		// it is logged and Restore still runs.
		if (line != 0)
		{
			try
			{
				NovelManager.Skip(line);
			}catch(Exception pe) {
				DebugUtil.Log(pe.StackTrace);
				DebugUtil.Log(pe.Message);
			}
			NovelManager.Restore();
		}
		DebugUtil.ElapsedTime(_start, "ScenarioMainController::PlayAtLine");
		// A CLOSE section becomes OPEN once play starts.
		if (model.GetProgressStatus() == ScenarioProgress.CLOSE) {
			model.SetProgressStatus(ScenarioProgress.OPEN);
		}
		NovelManager.Play();
	}



	public void OnPreloadComplete(object target, PreloadCompleteEventArgs e) {
		view.HideLoading ();
		PlayAtLine(ScenarioMainModel.scenarioLine);
	}

	public void OnPlayComplete(object target, EventArgs e)
	{
		Debug.logger.Log("Scenario Play Complete");
		model.SetProgressStatus(ScenarioProgress.COMPLETE);
		AudioManager.Stop();

		var masterData = MasterEx.Chapter.Get(
			ScenarioMainModel.charId,
			ScenarioMainModel.storyId,
			ScenarioMainModel.chapterId,
			ScenarioMainModel.sectionId
		);
		var isPrologue = false;
		// A nextSectionId of 0 sends flow to the chapter-end branch below.
		var nextSectionId = masterData.Next(model.GetFriendly());
		ScenarioResultBaseModel.resultType = VIEWTYPE.NORMAL;
		// Character 0 is the prologue and stays NORMAL. At chapter end, a story next-count of 0
		// loads Home and returns before anything below runs, and a count of 2 or more gives
		// ENDING. Within a chapter, 2 or more next sections give SELECT.
		if (ScenarioMainModel.charId == 0) {
			isPrologue = true;
		} else if (nextSectionId == 0) {

			var story = MasterEx.Story.Get(
				ScenarioMainModel.charId,
				ScenarioMainModel.storyId,
				ScenarioMainModel.chapterId
			);

			int nextCount = story.GetNextCount();
			if (nextCount == 0) { //Return to Home.
				CalbeTia.SceneManager.LoadScene("Home", LoadSceneMode.Single);
				return;
			}
			else if (nextCount >= 2){
				ScenarioResultBaseModel.resultType = VIEWTYPE.ENDING;
			}
		}
		else if (masterData.GetNextCount() >= 2)
		{
			ScenarioResultBaseModel.resultType = VIEWTYPE.SELECT;
		}
		ScenarioResultNormalModel.isPrologue = isPrologue;
		ScenarioResultBaseModel.charId = ScenarioMainModel.charId;
		ScenarioResultBaseModel.storyId = ScenarioMainModel.storyId;
		ScenarioResultBaseModel.chapterId = ScenarioMainModel.chapterId;
		ScenarioResultBaseModel.sectionId = ScenarioMainModel.sectionId;
		ScenarioResultBaseModel.nextSectionId = nextSectionId;
		ScenarioResultBaseModel.uppedFriendly = NovelManager.I.context.uppedFriendly;

		UserData.global.storyViewCount++;

		// Finishing character 1, story 1, chapter 1, section 2001 sets the review status to
		// VIEWON. This happens the first time, from INIT, and again when the status is above
		// VIEWOFF and the app version has changed. The result screen loads the Review scene while
		// the status is VIEWON.
		var isQualification = ScenarioMainModel.charId == 1 && ScenarioMainModel.storyId == 1 && ScenarioMainModel.chapterId == 1 && ScenarioMainModel.sectionId == 2001;
		if (isQualification)
		{
			if(UserData.global.reviewStatus == ReviewStatuses.INIT)
			{
				UserData.global.reviewTime = NTP.utcTime.Ticks;
				UserData.global.reviewVersion = AppConfig.version;
				UserData.global.reviewStatus = ReviewStatuses.VIEWON;
			}
			else if (UserData.global.reviewStatus > ReviewStatuses.VIEWOFF)
			{

				if(!UserData.global.reviewVersion.Equals(AppConfig.version))
				{
					UserData.global.reviewTime = NTP.utcTime.Ticks;
					UserData.global.reviewVersion = AppConfig.version;
					UserData.global.reviewStatus = ReviewStatuses.VIEWON;
				}
			}
		}

		UserData.SaveGlobal();
		// Game data is written to slot 0.
		UserDataManager.SaveGame(0, UserData.game);

		AnalyticsCustomEventManager.Instance.SendScenarioStatus(
			ScenarioMainModel.charId,
			ScenarioMainModel.storyId,
			ScenarioMainModel.chapterId,
			ScenarioMainModel.sectionId
		);

		// The enum's integer value indexes the suffix array, so it must stay from 0 to 3; indexes
		// 0 and 1 both load ScenarioResultNormal.
		CalbeTia.SceneManager.LoadScene("ScenarioResult" + new[] { "Normal", "Normal", "Select", "Ending" }[(int)ScenarioResultBaseModel.resultType], LoadSceneMode.Single);
		return;
	}

	public void OnLogButton()
	{
		// Additive, so the scenario stays loaded under the log; the log's unload reaches
		// OnSceneUnloaded.
		CalbeTia.SceneManager.LoadScene("ScenarioLog", LoadSceneMode.Additive);
	}

	public void OnMenuButton()
	{
		view.OpenMenu();
	}

	public void OnHomeButton()
	{
		view.CloseMenu();
		NovelManager.Stop();
		CalbeTia.SceneManager.LoadScene("Home");
	}

}
