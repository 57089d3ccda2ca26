/*
 * Scene bootstrapper attached to each scene's root. On Start it resets shared services and records
 * the scene as the current view, then builds the model, view and controller by reflection from
 * types named after the scene. Model and view are initialized before the controller receives
 * scene, model and view through public properties and runs its two initialize methods. StartScene
 * later starts the controller and picks the background music. KeyUpBackScene uses the screen
 * history to load the previous scene on a back key.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using CalbeTia;
using CalbeTia.Net;
using CalbeTia.Object;
using CalbeTia.Input;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.MasterEx;
using CalbeTia.NovelEngine.Data;
using UnityEngine;
using UnityEngine.Assertions;

public class SceneMain : MonoBehaviour {
    public static bool logging = false;

    public object controller;
    public ModelBase model;
    public ViewBase view;

	private void Log(string message)
	{
		if (logging) UnityEngine.Debug.logger.Log("SceneMain", message);
	}
    /// <summary>
    /// Takes the local time first and then waits for the UTC request to finish before taking the
    /// difference between the two.
    /// </summary>
    IEnumerator GETTimeGap(MonoBehaviour i_behaviour)
	{
        // ローカル時刻を取得
		NTP.GETLocalTime();

        // UTC時刻を取得
		yield return i_behaviour.StartCoroutine(NTP.GETUTCTime());

        // タイムゾーンの時間差を計算
        TimeSpan localSpan = NTP.localTime-NTP.utcTime;

        yield break;
	}

    private void Start()
    {
        SingletonManager.Dump();

		Bootstrap.Initialize();

		var overallTime = DateTime.Now;
		StartCoroutine(SingletonMonoBehaviour<TicketManager>.Instance.Initialize());

		DateTime checkPoint;
		var scene = this.gameObject.scene;
		Log("Load Scene : " + scene.name);

		// AudioListenerを無効化
		if(UnityEngine.SceneManagement.SceneManager.sceneCount > 1)
		{
			// 2つ以上の場合は、Mainシーンのに対して実行
			GameObject maincamera = GameObjectUtil.Find(scene.name, "Main Camera");
			if(maincamera != null)
			{
				maincamera.GetComponent<AudioListener>().enabled = false;
			}
		}

		// ScreenHistoryに、増やす
		if(scene.name != "HeaderMenu" && scene.name != "FooterMenu")
		{
			// Header and footer scenes load alongside a main screen and are kept out of the
			// current view name, so back navigation keeps pointing at the main screen.
			ScreenHistory.currentViewName = scene.name;
		}

		// Input Managerを建てる
		InputManager.Reset();

        TapEffect.Initialize();

        // Types are looked up by plain name, e.g. scene "Gallery" resolves GalleryModel and
        // GalleryView. A missing model or view falls back to the null types, but a missing
        // controller stops the scene with an exception.
        Type modelType = Type.GetType(scene.name + "Model") ?? Type.GetType("CalbeTia.NullModel");
        Type viewType = Type.GetType(scene.name + "View") ?? Type.GetType("CalbeTia.NullView");
        Type controllerType = Type.GetType(scene.name + "Controller");
        if (controllerType == null) throw new UnityException("undefined controller. " + scene.name + "Controller");

        checkPoint = DateTime.Now;
        // A new model is created on every scene load; state that must survive between scenes lives
        // in the models' static fields.
        model = Activator.CreateInstance(modelType) as ModelBase;
        model.Initialize();
		DebugUtil.ElapsedTime(checkPoint, "SceneMain.Start", "model.Initialize");

		checkPoint = DateTime.Now;
		// The view is added as a component here, and its language is set before Initialize runs.
		view = this.gameObject.AddComponent(viewType) as ViewBase;
		
		view.InitView(UserData.global.mainLanguage);
		view.Initialize();
		DebugUtil.ElapsedTime(checkPoint, "SceneMain.Start", "view.Initialize");

		if (controllerType != null)
		{
			checkPoint = DateTime.Now;
			controller = Activator.CreateInstance(controllerType);

			Type type = controller.GetType();
			// The controller is typed only as object, so the three public properties are set by
			// reflection and must exist with these names.
			type.GetProperty("scene", BindingFlags.Public | BindingFlags.Instance).SetValue(controller, scene, null);
			type.GetProperty("model", BindingFlags.Public | BindingFlags.Instance).SetValue(controller, model, null);
			type.GetProperty("view", BindingFlags.Public | BindingFlags.Instance).SetValue(controller, view, null);

			// InitializeInternal runs before Initialize, after the scene, model and view have been
			// assigned.
			type.GetMethod("InitializeInternal").Invoke(controller, null);
			type.GetMethod("Initialize").Invoke(controller, null);

			DebugUtil.ElapsedTime(checkPoint, "SceneMain.Start", "controller.Initialize");
		}

		DebugUtil.ElapsedTime(overallTime, "SceneMain.Start", string.Empty);
    }

    public void StartScene()
    {
        if (controller != null) {
			Type type = controller.GetType();
			// Invokes the controller's own Start method by reflection.
			type.GetMethod("Start").Invoke(controller, null);
		} else {
			Debug.logger.LogWarning("SceneMain.StartScene", string.Format("controller is null. scene={0}", this.gameObject.scene.name));
		}
		
        // ここに置くのが微妙だが、ロードが終わってから出すのがよい
        BGMPlay(AppConfig.homeMusicName);
    }

    /// <summary>
    /// キー入力の判断
    /// </summary>
    public static void KeyUpBackScene(object o, EventArgs e)
    {
        // このリストに含まれていると、return
        string[] withoutDispatchBack = {
			"Initialize",
            "Title",
            "Download",
            "Eula",
            "TermsOfService",
            "PrivacyPolicy",
        };

        // On these screens the back key is ignored.
        if (withoutDispatchBack.Contains(ScreenHistory.currentViewName)) return;

        // Pop returns the previous distinct screen, or Home when the history is empty.
        var backScene = ScreenHistory.Pop(ScreenHistory.currentViewName);

        // シナリオで戻るけどないときは、Homeに戻る（0.9.4時点ではありえない）
        if (backScene == "ScenarioMain") {
            // Going back into a scenario restores the position saved for the last character
            // played. Without a saved slot for that character it goes to Home instead.
            int latestCharId = UserData.game.latestCharId;
            if (UserData.game.character.ContainsKey(latestCharId)) {
                CharacterSlotData slot = UserData.game.character[latestCharId];

                ScenarioMainModel.charId = latestCharId;
                ScenarioMainModel.storyId = slot.storyId;
                ScenarioMainModel.chapterId = slot.chapterId;
                ScenarioMainModel.sectionId = slot.sectionId;
                ScenarioMainModel.scenarioLine = slot.line;
            } else {
                backScene = "Home";
            }
        }

        SceneManager.LoadScene(backScene, UnityEngine.SceneManagement.LoadSceneMode.Single);
    }

    private void BGMPlay(string bgmName)
    {
        string[] bgmPlayList = {
            "ScenarioMain",
        };
        var sceneName = ScreenHistory.currentViewName;
        // Dialog scenes leave the current music unchanged.
        if (sceneName == "CommonDialog") return;
        if (bgmPlayList.Contains(sceneName))
        {
            // Scenario scenes start silent; any track playing is stopped.
            AudioManager.StopBGM(0f);
        }
        else
        {
            // Titleの場合 BGM は常に TitleBGM
            if (sceneName != "Title" && !AudioManager.IsPlayBGM)
            {
                // Other screens start the given track only when nothing is playing already, so
                // music continues across screens; Title is skipped.
                AudioManager.PlayBGM(bgmName, true, 0f);
            }
        }
    }
}
