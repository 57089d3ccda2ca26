/*
 * Downloads the asset bundles before the game starts. Start checks reachability; with no network
 * it shows a dialog whose button runs Start again. DownloadStart fetches the asset list and the
 * assets from a URL built from the configured base and version. On success the download manager is
 * destroyed and every cached bundle is unloaded so the new data is used. The game then opens the
 * prologue if save slot 0 holds no game, or Home otherwise. On failure a dialog sends the player
 * to Title.
 */
using UnityEngine;
using CalbeTia.Object;
using CalbeTia.Net;
using CalbeTia.UI;
using CalbeTia;
using CalbeTia.NovelEngine;

public class DownloadController : ControllerBase<NullModel, DownloadView>
{
	// 再ダイアログメッセージ(SystemMessagesの名前)
	const string ID_ERROR = "0006-0001";
	// ネットワーク接続警告メッセージ(SystemMessagesの名前)
	const string ID_NONETWORK = "0006-0002";	
	
    public override void Start()
    {
		//ネットワーク接続状態
		if(CalbeTia.Application.internetReachability == NetworkReachability.NotReachable)
		{
			// ダイアログオブジェクトを作成
			Dialog dialog = new Dialog();
			// String型のIDを渡して文字を取得
			dialog.Show(Localization.GetText(ID_NONETWORK), Localization.GetText ("0000-0007"), new DialogButton(Localization.GetText("0000-0012"), () => 
				{
					dialog.Close();
					// Retrying calls Start again, so the reachability check repeats until a
					// network is found.
					Start();
				}));
			return;
		}
		DownloadStart();
    }
    
    ///<summary>ダウンロード</summary>
    private void DownloadStart()
    {
		// WebServerのURLを指定。
		string url = AppConfig.assetBaseUrl + AppConfig.version + "/android/";

		AssetDownloadManager.StartDownload(
			url + "asset_list.json",
			url,
			AppConfig.assetBundlePath,
			OnComplete, view.OnProgress, OnError);
    }

	///<summary>ダウンロード完了</summary>
	private void OnComplete(object obj, System.EventArgs e)
	{
		Debug.logger.Log("DownloadController", "OnComplete : check001");
		SingletonMonoBehaviour<AssetDownloadManager>.Destroy();

		//データ更新を反映させるためにアセットバンドルのキャッシュを全て破棄
		AssetBundleManager.UnloadAssetBundle();
		Debug.logger.Log("DownloadController", "OnComplete : check002");
		
		// A missing game in slot 0 is treated as a first launch, so the prologue is played.
		GameStart(false, ! UserDataManager.ExistsGame(0));
	}

	///<summary>ゲーム開始</summary>
	private void GameStart(bool hasLanguageSelect, bool hasPrologue)
	{
        Debug.logger.Log("DownloadController", "GameStart : hasPrologue=" + hasPrologue);
        if (hasPrologue)
        {
            // 最初からシナリオを再生します
            ScenarioMainModel.SetPrologue();
            // Home is pushed onto the history before the scenario loads, so it is the screen a
            // later pop returns to.
            SingletonObject<ScreenHistory>.I.Push("Home");
            ScreenHistory.currentViewName = "ScenarioMain";
            CalbeTia.SceneManager.LoadScene("ScenarioMain", UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
        else
        {
            CalbeTia.SceneManager.LoadScene("Home", UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }

	///<summary>ダウンロード失敗</summary>
	private void OnError(object obj, System.EventArgs e)
	{
		// The manager is destroyed before the dialog opens, just as on success.
		SingletonMonoBehaviour<AssetDownloadManager>.Destroy();
		// ダイアログオブジェクトを作成
		Dialog dialog = new Dialog();
		// String型のIDを渡して文字を取得
		dialog.Show(Localization.GetText(ID_ERROR), Localization.GetText ("0000-0007"),new DialogButton(Localization.GetText ("0000-0012"), () => 
			{
				dialog.Close();
				// タイトルシーンをロード（アプリはここからの再スタートを想定する）
				CalbeTia.SceneManager.LoadScene("Title");
			}));
	}    
}
