using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CalbeTia;
using MasterEx = CalbeTia.NovelEngine.MasterEx;
using System;

/// <summary>
/// Branch result: the friendliness of each route; the happy route opens once friendliness reaches
/// its need, the normal route is always open, and each is played for its tickets.
/// </summary>
public class ScenarioResultSelectController : ScenarioResultBaseController<ScenarioResultSelectModel, ScenarioResultSelectView>
{
	protected override void DoInitialize()
	{
		// The happy route follows the friendliness of now, which may have been raised on this screen.
		Find("HappyScenarioButton").GetComponent<Button>().onClick.AddListener(() => PlayNextSection(model.GetFriendly()));
		Find("NormalScenarioButton").GetComponent<Button>().onClick.AddListener(() => PlayNextSection(model.GetNextRouteFriendly(false)));
		Find("AddStoryMoneySelectButton").GetComponent<Button>().onClick.AddListener(() => ShowHeaderDialog("FavorAdd"));
		Find("AddMoneyRewardSelectButton").GetComponent<Button>().onClick.AddListener(ShowRewardedAd);

		CalbeTia.SceneManager.LoadScene("FooterMenu", fade: false, mode: LoadSceneMode.Additive);
		CalbeTia.SceneManager.LoadScene("HeaderMenu", fade: false, mode: LoadSceneMode.Additive);
		view.GetFriendlyDelegate = model.GetFriendly;
		view.GetRouteFriendlyDelegate = model.GetNextRouteFriendly;
		OnDataChanged(this, EventArgs.Empty);

		HeaderMenuController.OnUserDataChanged += OnDataChanged;
		UnityEngine.SceneManagement.SceneManager.sceneUnloaded += UnloadDelegate;
	}

	/// <summary>
	/// Plays the section that the chapter's conditions give at this friendliness.
	/// </summary>
	private void PlayNextSection(int friendly)
	{
		var nextSectionId = MasterEx.Chapter.Get(
			ScenarioResultBaseModel.charId,
			ScenarioResultBaseModel.storyId,
			ScenarioResultBaseModel.chapterId,
			ScenarioResultBaseModel.sectionId
		).Next(friendly);
		if (!ConsumeTicket(ScenarioResultBaseModel.charId, ScenarioResultBaseModel.storyId, ScenarioResultBaseModel.chapterId, nextSectionId))
		{
			return;
		}

		ScenarioMainModel.charId = ScenarioResultBaseModel.charId;
		ScenarioMainModel.storyId = ScenarioResultBaseModel.storyId;
		ScenarioMainModel.chapterId = ScenarioResultBaseModel.chapterId;
		ScenarioMainModel.sectionId = nextSectionId;
		ScenarioMainModel.scenarioLine = 0;

		CalbeTia.SceneManager.LoadScene("ScenarioMain", LoadSceneMode.Single);
	}

	public override void OnDataChanged(object sender, EventArgs e)
	{
		view.SetFriendlyText();
		view.ShowFriendlyView(model.GetNextRouteFriendly(true));
	}

	public override void UnloadDelegate(Scene unloadScene)
	{
		UnloadAfterScene(unloadScene, "ScenarioResultSelect");
	}
}
