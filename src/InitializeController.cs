/*
 * Runs at startup: loads the first asset bundles in a coroutine. When they finish, OnComplete
 * loads the Eula scene if Terms.IsConfirm rejects today's date, and the Title scene otherwise.
 */
using UnityEngine;
using UnityEngine.Events;
using CalbeTia;

public class InitializeController : CalbeTia.ControllerBase<CalbeTia.NullModel, CalbeTia.NullView>
{
    /// <summary>
    /// コントローラー初期化処理
    /// </summary>
    public override void Initialize()
    {
        // アセットバンドルの初期化
        string[] initializeFileNames = {"ui/common"
										,"ui/title"
										,"ui/download"
										,"ui/eula_fra"
										,"ui/eula_eng"
                                        ,"sound/start"
                                        ,"sound/top"
                                        ,"data"};
        // OnComplete is called once the listed bundles are initialized.
        view.StartCoroutine(AssetBundleManager.InitializeStreamingAsset(initializeFileNames, OnComplete, false));
    }

    private void OnComplete()
    {
        // 規約に同意していない、または表示後3ヶ月が経過している場合は、規約表示状態にする
        if( !Terms.IsConfirm( int.Parse(CalbeTia.Application.DateTime.ToString( "yyyyMMdd")) ) )
        {
            // 規約表示シーンを読み込む
            SceneManager.LoadScene( "Eula", UnityEngine.SceneManagement.LoadSceneMode.Single); // 一番最初は、どんな画面であっても上書きする
        }
        else
        {
            // タイトルシーンを読み込む
            SceneManager.LoadScene( "Title", UnityEngine.SceneManagement.LoadSceneMode.Single); // 一番最初は、どんな画面であっても上書きする
        }
    }
}
