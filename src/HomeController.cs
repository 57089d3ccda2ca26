/*
 * Sets up the Home screen. It resets the screen history so Home is the root, and loads the header
 * and footer additively. It wires debug buttons on a panel shown only in debug builds, then starts
 * the login bonus coroutine on the SceneMain of MainScript.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CalbeTia;
using CalbeTia.Object;
using CalbeTia.NovelEngine;
using LitJson;

/// <summary>
/// Homeのコントローラー
/// </summary>
public class HomeController : ControllerBase<NullModel, HomeView>
{
    /// <summary>
    /// Log writes only when this flag is true.
    /// </summary>
    private bool logging = false;

    /// <summary>
    /// コントローラー初期化処理
    /// </summary>
    public override void Initialize()
    {
        // 画面履歴を初期化
        SingletonObject<ScreenHistory>.I.Reset();
        // The history is cleared, then Home is pushed, so a back Pop from later screens cannot go
        // past Home.
        SingletonObject<ScreenHistory>.I.Push( "Home");
        ScreenHistory.currentViewName = "Home";

        // ヘッダー、フッター
        SceneManager.LoadScene( "HeaderMenu", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        SceneManager.LoadScene( "FooterMenu", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);

        // コインのデバッグ
        Find("DebugAddCoin").GetComponent<Button>().onClick.AddListener(() => {
            // Debug: adds 1000 money and redraws the header.
            UserData.global.money += 1000;
            UserData.SaveGlobal();
            HeaderMenuView.Refresh();
        });

        // リソースのデバッグ
        Find("DebugResource").GetComponent<Button>().onClick.AddListener(() => 
        {
            // debugResourceをロードする
            SceneManager.LoadScene( "DebugResource", UnityEngine.SceneManagement.LoadSceneMode.Single); // 一番最初は、どんな画面であっても上書きする
        });

        // 好感度のデバッグ
        Find("DebugPurchaseFavor").GetComponent<Button>().onClick.AddListener(() => 
        {
            // 最大値取得＋1000
            int nowFavor = UserData.game.Character(1).Story(1).GetFriendly();
            // Adds the smaller of 1000 and the room left below Item.FAVOR_EXCHANGE_LIMIT. With
            // room R under 1000, favor ends exactly at the limit.
            int resultFavor = Item.FAVOR_EXCHANGE_LIMIT - nowFavor;
            resultFavor = (resultFavor>=1000 ? 1000:resultFavor);
            UserData.game.Character(1).Story(1).AddPurchaseFriendly( resultFavor);
            // ゲームデータ上書き
            UserDataManager.SaveGame( 0, UserData.game);
            // ヘッダー更新
            HeaderMenuView.Refresh();
        });

        Find("DebugDataReset").GetComponent<Button>().onClick.AddListener(() => 
        {
            // Resets user data, then writes both the global data and game slot 0.
            UserData.Initialize();
            UserData.SaveGlobal();
            UserDataManager.SaveGame( 0, UserData.game);
            HeaderMenuView.Refresh();
        });

        // The debug panel is visible only in debug builds.
        if ( Debug.isDebugBuild)
        {
            Find("DebugPanel").SetActive( true);
        }
        else
        {
            Find("DebugPanel").SetActive( false);
        }

        // ログボ処理起動
        SceneMain sceneMain = Find("MainScript").GetComponent<SceneMain>();
        // LoginBonus.GetLoginBonus runs as a coroutine hosted on the SceneMain found on
        // MainScript.
        sceneMain.StartCoroutine(LoginBonus.GetLoginBonus( sceneMain));
    }

    /// <summary>
    /// ログメソッド
    /// </summary>
    /// <param name="message">Message.</param>
    private void Log( string message)
    {
        if(logging)
        {
            Debug.logger.Log( message);
        }
    }
}
