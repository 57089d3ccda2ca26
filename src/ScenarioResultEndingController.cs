/*
 * Runs the ending choice result screen. DoInitialize wires the ending and currency buttons and
 * loads the footer and header menus. It gives the view its friendliness lookups and shows the
 * friendliness needed for the super happy, happy and normal endings. Choosing an ending takes the
 * next chapter from that friendliness, spends that chapter's tickets and starts ScenarioMain at
 * section 1. The screen listens for header data changes and scene unloads, and both are removed
 * through the base class when this scene unloads.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using CalbeTia;
using CalbeTia.NovelEngine;
using MasterEx = CalbeTia.NovelEngine.MasterEx;
using CalbeTia.NovelEngine.Data;
using System;

public class ScenarioResultEndingController : ScenarioResultBaseController<ScenarioResultEndingModel, ScenarioResultEndingView>
{
	private Ads ads;

	protected override void DoInitialize()
	{
		// The end panel and the super panel each have their own add-money and ad-reward buttons,
		// wired to the same two handlers.
		Find("AddStoryMoneyEndButton").GetComponent<Button>().onClick.AddListener(OnClickAddFavorExchangeButton);
		Find("AddMoneyRewardEndButton").GetComponent<Button>().onClick.AddListener(OnClickAddMoneyRewardButton);
		Find("HappyEndButton").GetComponent<Button>().onClick.AddListener(OnClickHappyEndButton);
		Find("NormalEndButton").GetComponent<Button>().onClick.AddListener(OnClickNormalEndButton);
		Find("SuperHappyEndButton").GetComponent<Button>().onClick.AddListener(OnClickSuperHappyEndButton);
		Find("AddStoryMoneySuperButton").GetComponent<Button>().onClick.AddListener(OnClickAddFavorExchangeButton);
		Find("AddMoneyRewardSuperButton").GetComponent<Button>().onClick.AddListener(OnClickAddMoneyRewardButton);

		CalbeTia.SceneManager.LoadScene("FooterMenu", fade: false, mode: LoadSceneMode.Additive);
		CalbeTia.SceneManager.LoadScene("HeaderMenu", fade: false, mode: LoadSceneMode.Additive);
		view.GetFriendlyDelegate = model.GetFriendly;
		view.GetEndingFriendlyDelegate = model.GetNextEndingFriendly;
		view.SetFriendlyText();
		// The order is super happy, happy, normal; OnDataChanged and the ad reward build the same
		// array in this order.
		var endingFriendly = new int[] {
			model.GetNextEndingFriendly(EndingType.SUPER_HAPPY),
			model.GetNextEndingFriendly(EndingType.HAPPY),
			model.GetNextEndingFriendly(EndingType.NORMAL)
		};
		view.ShowFriendlyView(endingFriendly);

		HeaderMenuController.OnUserDataChanged += OnDataChanged;

		UnityEngine.SceneManagement.SceneManager.sceneUnloaded += UnloadDelegate;
	}

	private void OnClickAddFavorExchangeButton()
	{
		SceneMain scene = CalbeTia.SceneManager.GetSceneMain("HeaderMenu");
		if (scene == null)
		{
			return;
		}
		HeaderMenuView headerView = (HeaderMenuView)scene.view;
		headerView.ShowDialog("FavorAdd");
	}

	private void OnClickAddMoneyRewardButton()
	{
		Debug.logger.Log("ScenarioResultController.OnClickAddMoneyRewardButton");

		// Unlike the base ShowRewardedAd, this grants tickets without storing the view count or
		// time, and redraws the ending view directly rather than through OnDataChanged.
		CommonDialogView.ShowYesNoDialog("Do you really going to\nshow ADS for currency?", callbackOnYes: () =>
		{

			ads = new Ads();
			ads.ShowRewardedAd(false, () =>
			{
				UserData.global.ticket += Item.ADS_REWARD_TICKET;
				UserData.SaveGlobal();
				var endingFriendly = new int[] {
					model.GetNextEndingFriendly(EndingType.SUPER_HAPPY),
					model.GetNextEndingFriendly(EndingType.HAPPY),
					model.GetNextEndingFriendly(EndingType.NORMAL)
				};
				view.ShowFriendlyView(endingFriendly);
				CommonDialogView.ShowOKDialog("You got currency.");

				HeaderMenuView.Refresh();
			});

		});
	}

	private void OnClickSuperHappyEndButton()
	{
		MoveEndingChapter(EndingType.SUPER_HAPPY);
	}

	private void OnClickHappyEndButton()
	{
		MoveEndingChapter(EndingType.HAPPY);
	}

	private void OnClickNormalEndButton()
	{
		MoveEndingChapter(EndingType.NORMAL);
	}

	private void MoveEndingChapter(EndingType type)
	{
		var story = MasterEx.Story.Get(
			ScenarioResultBaseModel.charId,
			ScenarioResultBaseModel.storyId,
			ScenarioResultBaseModel.chapterId
		);

		var friendly = model.GetNextEndingFriendly(type);
		// The friendliness for the chosen ending type picks the next chapter.
		var nextChapterId = story.Next(friendly);
		// Endings start at section 1 of that chapter. When tickets are short, ConsumeTicket has
		// already shown its dialog and the exception stops the scene change.
		if (!ConsumeTicket(
			ScenarioResultBaseModel.charId,
			ScenarioResultBaseModel.storyId,
			nextChapterId,
			1
			))
		{
			throw new UnityException("ConsumeTicket failed.");
		}

		ScenarioMainModel.charId = ScenarioResultBaseModel.charId;
		ScenarioMainModel.storyId = ScenarioResultBaseModel.storyId;
		ScenarioMainModel.chapterId = nextChapterId;
		ScenarioMainModel.sectionId = 1;
		ScenarioMainModel.scenarioLine = 0;

		CalbeTia.SceneManager.LoadScene("ScenarioMain", LoadSceneMode.Single);
	}

	public override void OnDataChanged(object sender, EventArgs e)
	{
		var endingFriendly = new int[] {
			model.GetNextEndingFriendly(EndingType.SUPER_HAPPY),
			model.GetNextEndingFriendly(EndingType.HAPPY),
			model.GetNextEndingFriendly(EndingType.NORMAL)
		};
		view.SetFriendlyText();
		view.ShowFriendlyView(endingFriendly);
	}

	public override void UnloadDelegate(Scene unloadScene)
	{
		// Only the unload of ScenarioResultEnding removes the subscriptions made in DoInitialize.
		UnloadAfterScene(unloadScene, "ScenarioResultEnding");
	}
}
