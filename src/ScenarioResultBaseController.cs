/*
 * Shared base for the scenario result screens. Initialize starts the login bonus coroutine on the
 * MainScript object and runs the subclass's DoInitialize. It then adds the Review scene when the
 * review status is VIEWON. Subclasses call ConsumeTicket before moving to a chapter and
 * ShowRewardedAd to grant tickets. Their UnloadDelegate override passes to UnloadAfterScene, which
 * drops the event subscriptions they made.
 */
using System;
using CalbeTia;
using CalbeTia.NovelEngine;
using MasterEx = CalbeTia.NovelEngine.MasterEx;
using UnityEngine.SceneManagement;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Net;

public abstract class ScenarioResultBaseController<T1, T2> : ControllerBase<T1, T2> where T1 : ModelBase where T2 : ViewBase
{

	public override void Initialize()
	{
		CheckLoginBonus();
		DoInitialize();
		if (UserData.global.reviewStatus == ReviewStatuses.VIEWON)
		{
			CalbeTia.SceneManager.LoadScene("Review", false, LoadSceneMode.Additive);
		}
	}

	protected abstract void DoInitialize();

	protected void CheckLoginBonus()
	{
		SceneMain main = Find("MainScript").GetComponent<SceneMain>();
		main.StartCoroutine(LoginBonus.GetLoginBonus(main));
	}

	/// <summary>
	/// 次話に進む際の処理
	/// </summary>
	protected bool ConsumeTicket(int charId, int storyId, int nextChapterId, int nextSectionId)
	{
		var nextMaster = MasterEx.Chapter.Get(
			charId,
			ScenarioResultBaseModel.storyId,
			nextChapterId,
			nextSectionId
		);
		// The cost comes from the target chapter's master entry. With 3 tickets and a cost of 5
		// the difference is -2, so the dialog shows and nothing is spent. Otherwise the cost is
		// deducted and saved at once.
		if (UserData.global.ticket - nextMaster.needTicket < 0)
		{
			CommonDialogView.ShowOKDialog("Not Much tickets.");
			return false;
		}
		UserData.global.ticket -= nextMaster.needTicket;
		UserData.SaveGlobal();
		return true;
	}

	/// <summary>
	/// ヘッダーのダイアログを開く
	/// </summary>
	protected void ShowHeaderDialog(string name)
	{
		SceneMain scene = CalbeTia.SceneManager.GetSceneMain("HeaderMenu");
		if (scene != null)
		{
			((HeaderMenuView)scene.view).ShowDialog(name);
		}
	}

	/// <summary>
	/// 動画広告の視聴でチケットを1枚加える（視聴回数と時刻も残す）
	/// </summary>
	protected void ShowRewardedAd()
	{
		CommonDialogView.ShowYesNoDialog("Do you really going to\nshow ADS for currency?", () =>
		{
			new Ads().ShowRewardedAd(false, () =>
			{
				// Tickets are granted only in the ad's completion callback, after the user said
				// yes; the view count and time are stored with them.
				UserData.global.ticket += Item.ADS_REWARD_TICKET;
				UserData.global.adsViewCount++;
				UserData.global.adsViewTime = NTP.utcTime.Ticks;
				UserData.SaveGlobal();
				// Lets the subclass redraw with the new ticket count.
				OnDataChanged(this, EventArgs.Empty);
				CommonDialogView.ShowOKDialog("You got currency.");
				HeaderMenuView.Refresh();
			});
		});
	}

	public virtual void OnDataChanged(object sender, EventArgs e)
	{

	}

	public virtual void UnloadDelegate(Scene unloadScene)
	{

	}

	protected void UnloadAfterScene(Scene unloadScene, string targetScene)
	{

		// Unity reports every scene unload; only the target scene's unload removes the two
		// subscriptions.
		if(unloadScene.name != targetScene)
		{
			return;
		}
		UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= UnloadDelegate;
		HeaderMenuController.OnUserDataChanged -= OnDataChanged;
	}
}
