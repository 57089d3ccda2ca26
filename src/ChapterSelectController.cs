/*
 * Sets up the chapter select screen. It records the screen in the navigation history and loads the
 * header and footer menus as additive scenes. The back button returns to the screen popped from
 * that history. The up and down arrows are shown or hidden to follow the scrollbar's value.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.Object;

public class ChapterSelectController : ControllerBase<ChapterSelectModel, ChapterSelectView> {

	GameObject upArrow;
	GameObject downArrow;

	public override void Initialize()
	{
		upArrow = Find("upArrow");
		downArrow = Find("downArrow");
		
		var bar = Find("ChapterScrollBar").GetComponent<Scrollbar>();
		bar.onValueChanged.AddListener(OnBarChanged);
		// Called once with 1 so the arrows match a bar at value 1 before any scrolling: the up
		// arrow is hidden and the down arrow is shown.
		OnBarChanged(1f);
		
		// 画面遷移履歴に追加（このあいだに、複数の画面を遷移してくる可能性がある）
		SingletonObject<ScreenHistory>.I.Push("ChapterSelect");

		// Back
		Find("BtnBack").GetComponent<Button>().onClick.AddListener(OnBackButtonClick);
		// ヘッダーメニュー読み込み
		SceneManager.LoadScene("HeaderMenu", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		// フッターメニューMenu読み込み
		SceneManager.LoadScene("FooterMenu", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);

	}

	///<summary>戻るボタンを押したときのイベントハンドラー</summary>
	private void OnBackButtonClick()
	{
		//画面遷移履歴から１つ取り出す
		SceneManager.LoadScene(ScreenHistory.Pop("ChapterSelect"), UnityEngine.SceneManagement.LoadSceneMode.Single);
	}
	
	private void OnBarChanged(float value)
	{
		// The float comparisons are exact, so only the end values 1 and 0 hide an arrow; a value
		// in between, such as 0.5, shows both.
		if(value == 1)
		{
			upArrow.SetActive(false);
		}
		else
		{
			upArrow.SetActive(true);
		}

		if(value == 0)
		{
			downArrow.SetActive(false);
		}
		else
		{
			downArrow.SetActive(true);
		}
	}
	
}
