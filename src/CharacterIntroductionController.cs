/*
 * Sets up the character introduction screen: it records the screen in the navigation history,
 * loads the header and footer menus additively, and sends the back button to the screen popped
 * from that history.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.Object;

public class CharacterIntroductionController : ControllerBase<NullModel, NullView> {

	/// <summary>
	/// The name pushed here must match the name OnBackButtonClick pops with.
	/// </summary>
	public override void Initialize()
	{
		// 画面遷移履歴に追加（このあいだに、複数の画面を遷移してくる可能性がある）
		SingletonObject<ScreenHistory>.I.Push("CharacterIntroduction");

		// Back
		Find("BackButton").GetComponent<Button>().onClick.AddListener(OnBackButtonClick);
		// ヘッダーメニュー読み込み
		SceneManager.LoadScene("HeaderMenu", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		// フッターメニューMenu読み込み
		SceneManager.LoadScene("FooterMenu", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}
	


	///<summary>戻るボタンを押したときのイベントハンドラー</summary>
	private void OnBackButtonClick()
	{
		//画面遷移履歴から１つ取り出す
		SceneManager.LoadScene(ScreenHistory.Pop("CharacterIntroduction"), UnityEngine.SceneManagement.LoadSceneMode.Single);
	}
	
}
