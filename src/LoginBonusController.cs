/*
 * Runs the login bonus overlay. The back buttons redraw the header and unload the scene, and Get
 * More shows the movie canvas. Show Movie plays an AppLovin ad: the result canvas appears on
 * reward, and the music restarts when the ad closes. The handlers are named methods so
 * RemoveAdsHandlers can detach them, and it runs again when the screen unloads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.Net;
using CalbeTia.Object;
using LitJson;

public class LoginBonusController : ControllerBase<NullModel, LoginBonusView>
{
    private Ads ads;

    public override void Initialize()
    {
        Find("BtnBackMain").GetComponent<Button>().onClick.AddListener(OnClickBackButton);
        Find("BtnBackMovie").GetComponent<Button>().onClick.AddListener(OnClickBackButton);
        Find("BtnBackResult").GetComponent<Button>().onClick.AddListener(OnClickBackButton);
        Find("BtnGetMore").GetComponent<Button>().onClick.AddListener(OnClickGetMoreButton);
        Find("BtnShowMovie").GetComponent<Button>().onClick.AddListener(OnClickShowMovieButton);
        // Only the main canvas is visible at first.
        view.HideMovieCanvas();
        view.HideResultCanvas();
        // Registered so that closing the screen detaches its handlers from the AppLovinManager
        // singleton.
        unloadHandler += RemoveAdsHandlers;
    }

    private void OnClickBackButton()
    {
        // ヘッダー更新
        HeaderMenuView.Refresh();

        // 画面削除
        SceneManager.UnloadScene("LoginBonus", false);
    }

    private void OnClickGetMoreButton()
    {
        view.ShowMovieCanvas();
    }

    private void OnClickShowMovieButton()
    {
        // Music stops during the ad; OnAfterClosed restarts the home music.
        AudioManager.StopBGM(0);
        // The result appears only when a reward is granted. The handlers of an earlier tap are
        // removed first, and all are removed when the screen closes.
        RemoveAdsHandlers(this, EventArgs.Empty);
        SingletonMonoBehaviour<AppLovinManager>.Instance.OnAfterRewarded += OnAfterRewarded;
        SingletonMonoBehaviour<AppLovinManager>.Instance.OnAfterClosed += OnAfterClosed;
        SingletonMonoBehaviour<AppLovinManager>.I.PlayAds();
    }

    private void OnAfterRewarded(object sender, EventArgs e)
    {
        view.ShowResultCanvas();
    }

    private void OnAfterClosed(object sender, EventArgs e)
    {
        AudioManager.PlayBGM(AppConfig.homeMusicName, true, 0);
    }

    private void RemoveAdsHandlers(object sender, EventArgs e)
    {
        // Removing a handler that is not attached leaves a C# event unchanged, so this is harmless
        // on a first tap or a repeated unload.
        SingletonMonoBehaviour<AppLovinManager>.Instance.OnAfterRewarded -= OnAfterRewarded;
        SingletonMonoBehaviour<AppLovinManager>.Instance.OnAfterClosed -= OnAfterClosed;
    }
}
