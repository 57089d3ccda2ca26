using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CalbeTia;
using System;

/// <summary>
/// Normal result: the story points and the next section, which is played for its tickets.
/// </summary>
public class ScenarioResultNormalController : ScenarioResultBaseController<ScenarioResultNormalModel, ScenarioResultNormalView>
{
	protected override void DoInitialize()
	{
		Find("NextScenarioButton").GetComponent<Button>().onClick.AddListener(OnClickNextScenarioButton);
		Find("AddStoryMoneyButton").GetComponent<Button>().onClick.AddListener(OnClickAddStoryMoneyButton);
		Find("AddMoneyRewardButton").GetComponent<Button>().onClick.AddListener(ShowRewardedAd);

		// Added on top of this scene rather than replacing it.
		CalbeTia.SceneManager.LoadScene("FooterMenu", fade: false, mode: LoadSceneMode.Additive);
		CalbeTia.SceneManager.LoadScene("HeaderMenu", fade: false, mode: LoadSceneMode.Additive);
		view.SetNextScenario(model.GetNextScenarioInfo());
		// Draws the current state once before listening for changes.
		OnDataChanged(this, EventArgs.Empty);

		// These are static events, so the handlers keep this controller attached until they are
		// removed.
		HeaderMenuController.OnUserDataChanged += OnDataChanged;
		UnityEngine.SceneManagement.SceneManager.sceneUnloaded += UnloadDelegate;
	}

	private void OnClickNextScenarioButton()
	{
		var info = model.GetNextScenarioInfo();
		// The prologue leads to the first story for free.
		if (!ScenarioResultNormalModel.isPrologue && !ConsumeTicket(info.charId, info.storyId, info.chapterId, info.sectionId))
		{
			// When no ticket is spent, the scene stays as it is.
			return;
		}

		ScenarioMainModel.charId = info.charId;
		ScenarioMainModel.storyId = info.storyId;
		ScenarioMainModel.chapterId = info.chapterId;
		ScenarioMainModel.sectionId = info.sectionId;
		// The next section starts at its first line.
		ScenarioMainModel.scenarioLine = 0;

		CalbeTia.SceneManager.LoadScene("ScenarioMain", LoadSceneMode.Single);
	}

	/// <summary>
	/// The button shows "purchase money" when neither tickets nor money are left.
	/// </summary>
	private void OnClickAddStoryMoneyButton()
	{
		ShowHeaderDialog(UserData.global.ticket <= 0 && UserData.global.money <= 0 ? "MoneyAdd" : "TicketAdd");
	}

	public override void OnDataChanged(object sender, EventArgs e)
	{
		// The result view depends on whether a ticket is left. The prologue has no story gauge.
		view.ShowResultView(UserData.global.ticket > 0);
		view.OnChangeButtonImage();
		if (!ScenarioResultNormalModel.isPrologue) { view.SetStoryGauge(); }
	}

	public override void UnloadDelegate(Scene unloadScene)
	{
		UnloadAfterScene(unloadScene, "ScenarioResultNormal");
	}
}
