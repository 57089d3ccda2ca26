/*
 * Runs a three-tab screen for getting items: free rewards earned by watching ads, a list of paid
 * goods, and buying a no-ads item with in-game money. Initialize finds and wires every button,
 * toggle and panel. UpdateFreeMenu and UpdateInGameCurrencyBuyMenu then enable or grey out entries
 * from the timestamps and flags saved in UserData. A free entry plays an ad through either Ads or
 * the AppLovinManager singleton. When the ad rewards, adsActions maps the entry index to a grant
 * method that changes UserData and stamps the claim time from the currentTime field. currentTime
 * is reloaded from NTP.utcTime before each menu update, because the grant methods and getNextTime
 * read it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.NovelEngine;
using LitJson;
using System;
using CalbeTia.Net;
using CalbeTia.Object;

public class GetItemController : ControllerBase<NullModel, GetItemView>
{
    /// <summary>
    /// The three panels are shown one at a time by the toggle handlers.
    /// </summary>
    private GameObject freePanel;
    private GameObject purchasePanel;
    private GameObject inGameCurrencyBuyPanel;
    private Toggle freeButton;
    private Toggle purchaseButton;
    private Toggle inGameCurrencyBuyButton;
    private GameObject upArrow;
    private GameObject downArrow;
    private GameObject[] freeMenu;
    private GameObject[] inGameCurrencyBuyMenu;
    /// <summary>
    /// Maps a free menu index (0 money, 1 ticket, 2 friendly) to the grant run after the ad
    /// rewards. The keys match the freeMenu slots and the isUpdateTimeDict keys.
    /// </summary>
    private Dictionary<int, System.Action> adsActions;
    /// <summary>
    /// Seconds between ticket claims: 10800 seconds is three hours. isTicketTime and getNextTime
    /// both use it.
    /// </summary>
    private double nextAdsTicketTime = 10800;
    /// <summary>
    /// Last time read from NTP.utcTime. The grant methods save it as the claim time, and
    /// getNextTime subtracts it to get the wait.
    /// </summary>
    private DateTime currentTime;
    /// <summary>
    /// Price in money of the no-ads item, checked and deducted by OnInGameCurrencyBuyMenu.
    /// </summary>
    private int interstitialOffItemPrice = 20;
    private Ads ads;

    public override void Initialize()
    {
        // Set first so that a grant method or getNextTime never reads an unset time.
        currentTime = new DateTime( NTP.utcTime.Ticks);

        // Pushed so that OnBackButtonClick can pop "GetItem" and return to the screen before it.
        SingletonObject<ScreenHistory>.I.Push( "GetItem");

        // 戻るボタン
        Find( "BackButton").GetComponent<Button>().onClick.AddListener(OnBackButtonClick);
        // パネルオブジェクト
        freePanel = Find( "FreePanel");
        purchasePanel = Find( "PurchasePanel");
        inGameCurrencyBuyPanel = Find( "InGameCurrencyBuyPanel");
        // 有料ガシャＷトグル
        purchaseButton = Find( "PurchaseButton").GetComponent<Toggle>();
        purchaseButton.onValueChanged.AddListener(OnPurchaseToggle);
        // 無料ガシャＷトグル
        freeButton = Find( "FreeButton").GetComponent<Toggle>();
        freeButton.onValueChanged.AddListener(OnFreeToggle);
        // ゲー内通貨引き換えトグル
        inGameCurrencyBuyButton = Find( "InGameBuyButton").GetComponent<Toggle>();
        inGameCurrencyBuyButton.onValueChanged.AddListener(OnInGameCurrencyBuyToggle);
        // 月額課金メニュー
        MoneyGoods.InitializeList(Find( "MoneyGoodsList"), HeaderMenuView.Refresh);
        // 矢印
        upArrow = Find( "UpArrow");
        downArrow = Find( "DownArrow");
        // スクロールバー附則
        Scrollbar scrollbar = Find( "PurchaseScrollbar").GetComponent<Scrollbar>();
        scrollbar.onValueChanged.AddListener(OnValueChange);
        // Run once with 1 so the arrows start right before any scrolling: up arrow hidden, down
        // arrow shown.
        OnValueChange( 1);
        // ゲー内通貨引き換えメニュー
        inGameCurrencyBuyMenu = new GameObject[ 1];
        // The index is passed as a parameter, so each click lambda keeps its own copy. A lambda
        // that used the for loop variable directly would see its final value.
        Action<Button, int> inGameBuyFunc = (btn, no) => {
            btn.onClick.AddListener(() => OnInGameCurrencyBuyMenu( no));
        };
        for ( int i=0; i<1; i++)
        {
            // The name is built from the index plus one, so slot 0 looks up "InGameBuyMenu01".
            inGameCurrencyBuyMenu[i] = Find( "InGameBuyMenu0"+(i+1));
            DebugUtil.Log( "i="+i);
            inGameBuyFunc( inGameCurrencyBuyMenu[i].GetComponent<Button>(), i);
        }
        // Must run after the loop, because it reads inGameCurrencyBuyMenu[0].
        UpdateInGameCurrencyBuyMenu();
        // Setting isOn fires onValueChanged only when the value changes. The direct OnFreeToggle
        // call sets the panels even if the toggle was already on.
        freeButton.isOn = true;
        OnFreeToggle( true);

        // freeメニュー
        freeMenu = new GameObject[ 3];
        Action<Button, int> freeFunc = (btn, no) => {
            btn.onClick.AddListener(() => OnFreeMenu( no));
        };
        for ( int i=0; i<3; i++)
        {
            // Slots 0 to 2 find "FreeMenu01" to "FreeMenu03", in the same order as the adsActions
            // keys.
            freeMenu[i] = Find( "FreeMenu0"+(i+1));
            DebugUtil.Log( "i="+i);
            freeFunc( freeMenu[i].GetComponent<Button>(), i);
        }
        // Must follow the loop, because it indexes freeMenu by key.
        UpdateFreeMenu();

        // 無料ガシャのdictionary
        adsActions = new Dictionary<int, Action>();
        adsActions.Add(0, finishAdsCurrency);
        adsActions.Add(1, finishAdsTicket);
        adsActions.Add(2, finishAdsFriendly);
        // Subscribed before HeaderMenu loads, because the header's Initialize raises
        // OnAfterInitialize when it ends.
        HeaderMenuController.OnAfterInitialize += OnLoadScene;
        SceneManager.LoadScene( "HeaderMenu", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        SceneManager.LoadScene( "FooterMenu", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    /// <summary>
    /// Runs once: it unsubscribes itself, then disables the header add button now that the header
    /// view exists.
    /// </summary>
    private void OnLoadScene( object sender, EventArgs e)
    {
        HeaderMenuController.OnAfterInitialize -= OnLoadScene;
        DisableHeaderButton();
    }

    private void OnValueChange( float value)
    {
        // A value of 1 hides the up arrow and 0 hides the down arrow. Any value between them, for
        // example 0.5, shows both.
        if ( value == 1)
        {
            upArrow.SetActive(false);
        }
        else
        {
            upArrow.SetActive(true);
        }
        if ( value == 0)
        {
            downArrow.SetActive(false);
        }
        else
        {
            downArrow.SetActive(true);
        }
    }

    private void OnFreeToggle( bool value)
    {
        // Each toggle handler acts only when its toggle turns on. It switches the other two off
        // and shows its own panel. The off events those switches cause are ignored, so nothing
        // cascades.
        if ( value)
        {
            purchaseButton.isOn = false;
            inGameCurrencyBuyButton.isOn = false;
            purchasePanel.SetActive(false);
            inGameCurrencyBuyPanel.SetActive(false);
            freePanel.SetActive(true);
        }
    }

    private void OnPurchaseToggle( bool value)
    {
        if ( value)
        {
            freeButton.isOn = false;
            inGameCurrencyBuyButton.isOn = false;
            freePanel.SetActive(false);
            inGameCurrencyBuyPanel.SetActive(false);
            purchasePanel.SetActive(true);
        }
    }

    private void OnInGameCurrencyBuyToggle( bool value)
    {
        if ( value)
        {
            freeButton.isOn = false;
            purchaseButton.isOn = false;
            freePanel.SetActive(false);
            purchasePanel.SetActive(false);
            inGameCurrencyBuyPanel.SetActive(true);
        }
    }

    private void OnFreeMenu( int index)
    {
        // Music stops before the ad. Every success or failure path restarts the home music.
        AudioManager.StopBGM(0);
        // Entry 0, or any entry while AppLovin is not READY, uses Ads with success and failure
        // callbacks. The other entries use AppLovinManager events.
        if ( index == 0 || AppLovinManager.status != RewardStatus.READY)
        {
            ads = new Ads();
            ads.ShowRewardedAd( false, () => {
                // On success the grant runs first; then the header and the free menu are redrawn
                // from the new UserData.
                adsActions[ index]();
                HeaderMenuView.Refresh();
                UpdateFreeMenu();
                // 再生中のサウンドが、ムービーで止められるのを解決
                AudioManager.PlayBGM( AppConfig.homeMusicName, true, 0);
            }, () => {
                CommonDialogView.ShowOKDialog( "Show Ads is failed.");
                // 再生中のサウンドが、ムービーで止められるのを解決
                AudioManager.PlayBGM( AppConfig.homeMusicName, true, 0);
            }, null);
        }
        else
        {
            Debug.Log( "call AppLovinAds");
            // The rewarded event runs the grant. The closed event redraws the UI and restarts the
            // music.
            SingletonMonoBehaviour<AppLovinManager>.Instance.OnAfterRewarded += (object sender, EventArgs e) => {
                Debug.Log( "call finishAdsAction");
                adsActions[index]();
            };
            SingletonMonoBehaviour<AppLovinManager>.Instance.OnAfterClosed += (object sender, EventArgs e) => {
                Debug.Log( "close AdsAction");
                HeaderMenuView.Refresh();
                UpdateFreeMenu();
                AudioManager.PlayBGM(AppConfig.homeMusicName, true, 0);
            };
            bool result = SingletonMonoBehaviour<AppLovinManager>.I.PlayAds();

            // PlayAds returning false means no ad was shown, so only the failure dialog and the
            // music restart follow.
            if ( !result)
            {
                CommonDialogView.ShowOKDialog("Show Ads is failed.");
                AudioManager.PlayBGM(AppConfig.homeMusicName, true, 0);
            }
        }
    }

    private void OnInGameCurrencyBuyMenu( int index)
    {
        // The index is not read, since there is one item. The purchase happens only after the
        // player confirms and the money check passes. For example, 25 money with a price of 20
        // leaves 5 and sets the possession flag to 1. With less money, only a dialog is shown.
        CommonDialogView.ShowYesNoDialog( "Do you really going to\nbuy noADs item?", () => {
            if ( UserData.global.money >= interstitialOffItemPrice)
            {
                UserData.global.interstitialOffItemProsession = 1;  // 商品課金済み
                UserData.global.money -= interstitialOffItemPrice;  // お金減らす
                UserData.SaveGlobal();
                HeaderMenuView.Refresh();
                UpdateInGameCurrencyBuyMenu();
            }
            else
            {
                CommonDialogView.ShowOKDialog( "an amount In-Game Currency.");
            }
        });
    }

    private void UpdateFreeMenu()
    {
        // The time is reloaded here because getNextTime, used below, subtracts currentTime.
        currentTime = new DateTime(NTP.utcTime.Ticks);
        // 現在時刻が更新可能か確認する
        Dictionary<int, bool> isUpdateTimeDict = new Dictionary<int, bool>();
        // Each key holds whether its entry can be claimed now, judged from the saved last claim
        // ticks.
        isUpdateTimeDict.Add( 0, isCurrencyTime( new DateTime(UserData.global.lastGetCurrencyTime), currentTime));
        isUpdateTimeDict.Add( 1, isTicketTime( new DateTime(UserData.global.lastGetTicketTime), currentTime));
        isUpdateTimeDict.Add( 2, isFriendlyTime( new DateTime(UserData.global.lastGetFriendlyTime), currentTime));

        // 色の定義
        Color fillIcon = new Color( 1f, 1f, 1f, 1f);
        // Grey and half transparent, used for icons of entries that cannot be claimed yet.
        Color emptyIcon = new Color( 0.781250f, 0.781250f, 0.781250f, 0.500000f);

        foreach ( var pair in isUpdateTimeDict)
        {
            if ( pair.Value)
            {
                // ボタン有効化
                freeMenu[pair.Key].GetComponent<Button>().interactable = true;
                freeMenu[pair.Key].transform.Find("Icon").gameObject.GetComponent<Image>().color = fillIcon;
                freeMenu[pair.Key].transform.Find("NextTime").gameObject.GetComponent<Text>().text = string.Empty;
            }
            else
            {
                // The wait is shown as hours, minutes and seconds of the span; a days part is not
                // shown. A wait of 2 h 5 min shows "Until next viewing 02:05:00".
                TimeSpan span = getNextTime( pair.Key);
                // ボタン無効化
                freeMenu[pair.Key].GetComponent<Button>().interactable = false;
                freeMenu[pair.Key].transform.Find("Icon").gameObject.GetComponent<Image>().color = emptyIcon;
                freeMenu[pair.Key].transform.Find("NextTime").gameObject.GetComponent<Text>().text = string.Format("Until next viewing {0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
            }
        }
    }

    private void UpdateInGameCurrencyBuyMenu()
    {
        currentTime = new DateTime( NTP.utcTime.Ticks);
        // 色の定義
        Color fillIcon = new Color( 1f, 1f, 1f, 1f);
        Color emptyIcon = new Color( 0.781250f, 0.781250f, 0.781250f, 0.500000f);
        // The entry can be bought only while the possession flag is 0. Any other value greys it
        // out.
        if ( UserData.global.interstitialOffItemProsession == 0)
        {
            // ボタン有効化
            inGameCurrencyBuyMenu[0].GetComponent<Button>().interactable = true;
            inGameCurrencyBuyMenu[0].transform.Find("Icon").gameObject.GetComponent<Image>().color = fillIcon;
        }
        else
        {
            // ボタン無効化
            inGameCurrencyBuyMenu[0].GetComponent<Button>().interactable = false;
            inGameCurrencyBuyMenu[0].transform.Find("Icon").gameObject.GetComponent<Image>().color = emptyIcon;
        }
    }

    private void DisableHeaderButton()
    {
        // If the HeaderMenu scene has no SceneMain yet, the method does nothing.
        SceneMain sceneMain = CalbeTia.SceneManager.GetSceneMain( "HeaderMenu");

        if ( sceneMain != null)
        {
            HeaderMenuView view = (HeaderMenuView)sceneMain.view;
            view.SetAddButtonStatus( false);
        }
    }

    /// <summary>
    /// 戻るボタンがクリックされた
    /// </summary>
    public void OnBackButtonClick()
    {
        // Pop returns the scene name to go back to. Single mode replaces all loaded scenes,
        // including the additive header and footer.
        SceneManager.LoadScene(ScreenHistory.Pop( "GetItem"), UnityEngine.SceneManagement.LoadSceneMode.Single);
    }

    /// <summary>
    /// 広告視聴終了時に行いたいActionの登録
    /// </summary>
    private void finishAdsCurrency()
    {
        Debug.Log( "Ads Finished. Currency Add.");
        // Adds 1 money and saves the claim time that isCurrencyTime checks.
        UserData.global.money++;
        UserData.global.lastGetCurrencyTime = currentTime.Ticks;
        UserData.SaveGlobal();
    }

    private void finishAdsTicket()
    {
        Debug.Log( "Ads Finished. Ticket Add.");
        int addTicket = Item.ADS_REWARD_TICKET;
        // userdataに反映
        UserData.global.ticket += addTicket;
        UserData.global.lastGetTicketTime = currentTime.Ticks;
        UserData.SaveGlobal();
    }

    private void finishAdsFriendly()
    {
        Debug.Log( "Ads Finished. Friendly Add.");
        int addFriendly = Item.ADS_REWARD_FAVOR;
        
        // At or above the limit, the method returns before saving a time, so the entry stays
        // claimable and nothing is saved.
        if ( UserData.game.Character(1).Story(1).GetFriendly() >= Item.FAVOR_EXCHANGE_LIMIT)
        {
            // 変更なし
            return;
        }
        // Friendly is stored on character 1, story 1 of the game data. For that reason both the
        // global data and game slot 0 are saved below.
        UserData.game.Character(1).Story(1).AddPurchaseFriendly( addFriendly);
        UserData.global.lastGetFriendlyTime = currentTime.Ticks;
        UserData.SaveGlobal();
        UserDataManager.SaveGame( 0, UserData.game);        
    }

    /// <summary>
    /// 時刻管理_Currency
    /// 毎日12:00に更新
    /// </summary>
    /// <returns>The currency time.</returns>
    private bool isCurrencyTime( DateTime userTime, DateTime currentTime){
        // A stored value of 0 ticks becomes DateTime.MinValue, meaning never claimed, so the claim
        // is allowed.
        if ( userTime == DateTime.MinValue)
        {
            return true;
        }

        DateTime start;
        DateTime end;

        // The window runs from noon to 11:59:59 the next day. From noon onward it starts today;
        // before noon it started yesterday.
        if ( currentTime.Hour >= 12)
        {
            // 12:00以後
            start = new DateTime( currentTime.Year, currentTime.Month, currentTime.Day, 12, 0, 0);
            DateTime nextDay = currentTime.AddDays( 1);
            end = new DateTime( nextDay.Year, nextDay.Month, nextDay.Day, 11, 59, 59);
        }
        else
        {
            // 12:00以前
            DateTime nextDay = currentTime.AddDays( -1);
            start = new DateTime( nextDay.Year, nextDay.Month, nextDay.Day, 12, 0, 0);
            end = new DateTime( currentTime.Year, currentTime.Month, currentTime.Day, 11, 59, 59);
        }
        Debug.Log( "start:" + start + " end:" + end);

        // A claim is allowed when the last claim falls outside the current window. At 15:00, a
        // claim made at 10:00 the same day is before the 12:00 start, so it returns true; a claim
        // made at 13:00 returns false.
        return start > userTime || end < userTime;
    }

    /// <summary>
    /// 時刻管理_Ticket
    /// 3時間に一回
    /// </summary>
    /// <returns>The ticket time.</returns>
    private bool isTicketTime( DateTime userTime, DateTime currentTime){
        // Allowed once three hours have passed since the last claim. After a claim at 09:00 it is
        // false at 11:59 and true at 12:00.
        DateTime nextTime = userTime.AddSeconds( nextAdsTicketTime);
        Debug.Log( "isTicketTime nextTime:" + nextTime);
        return userTime < nextTime && nextTime <= currentTime;
    }

    /// <summary>
    /// 時刻管理_Friendly
    /// 7:00-18:59に一回の12時間に一回
    /// </summary>
    /// <returns>The friendly time.</returns>
    private bool isFriendlyTime( DateTime userTime, DateTime currentTime){
        if ( userTime == DateTime.MinValue)
        {
            return true;
        }

        DateTime start;
        DateTime end;
        // There are two windows: 7:00 to 18:59:59, and 19:00 to 6:59:59 the next morning. Before
        // 7:00, the current window started yesterday at 19:00.
        if ( currentTime.Hour < 7)
        {
            // 7:00より前
            DateTime nextDay = currentTime.AddDays( -1);
            start = new DateTime( nextDay.Year, nextDay.Month, nextDay.Day, 19, 0, 0);
            end = new DateTime( currentTime.Year, currentTime.Month, currentTime.Day, 6, 59, 59);
        }
        else if ( currentTime.Hour >= 7 && currentTime.Hour < 19)
        {
            // 7:00 - 18:59
            start = new DateTime( currentTime.Year, currentTime.Month, currentTime.Day, 7, 0, 0);
            end = new DateTime( currentTime.Year, currentTime.Month, currentTime.Day, 18, 59, 59);
        }
        else
        {
            // 19:00より後
            start = new DateTime( currentTime.Year, currentTime.Month, currentTime.Day, 19, 0, 0);
            DateTime nextDay = currentTime.AddDays( 1);
            end = new DateTime( nextDay.Year, nextDay.Month, nextDay.Day, 6, 59, 59);
        }

        // Same rule as for money: at 20:00, a claim made at 17:00 the same day is before the 19:00
        // start, so it returns true.
        return start > userTime || end < userTime;
    }

    private TimeSpan getNextTime( int index)
    {
        // Any index outside 0 to 2 gets a zero wait.
        if ( index < 0 || index > 2)
        {
            return new TimeSpan( 0, 0, 0);
        }

        DateTime nextTime;
        nextTime = new DateTime();
        if ( index == 0)
        {
            DateTime userDateTime = new DateTime( UserData.global.lastGetCurrencyTime);
            // The next noon after the last claim: a claim at 10:00 gives noon that day, and a
            // claim at 13:00 gives noon the next day.
            if ( userDateTime.Hour < 12)
            {
                // 12:00より前
                nextTime = new DateTime( userDateTime.Year, userDateTime.Month, userDateTime.Day, 12, 0, 0);
            }
            else
            {
                // 12:00より後
                DateTime nextDay = userDateTime.AddDays( 1);
                nextTime = new DateTime( nextDay.Year, nextDay.Month, nextDay.Day, 12, 0, 0);
            }
        }
        else if ( index == 1)
        {
            // The last claim plus 10800 seconds.
            nextTime = new DateTime( UserData.global.lastGetTicketTime).AddSeconds( nextAdsTicketTime);
        }
        else if ( index == 2)
        {
            DateTime userDateTime = new DateTime( UserData.global.lastGetFriendlyTime);
            // The next 7:00 or 19:00 boundary after the last claim, matching the isFriendlyTime
            // windows.
            if ( userDateTime.Hour < 7)
            {
                // 7:00より前
                nextTime = new DateTime( userDateTime.Year, userDateTime.Month, userDateTime.Day, 7, 0, 0);
            }
            else if ( userDateTime.Hour < 19)
            {
                nextTime = new DateTime( userDateTime.Year, userDateTime.Month, userDateTime.Day, 19, 0, 0);
            }
            else
            {
                DateTime nextDay = userDateTime.AddDays( 1);
                nextTime = new DateTime( nextDay.Year, nextDay.Month, nextDay.Day, 7, 0, 0);
            }
        }

        // Subtracts the field currentTime, so the caller must reload that field first.
        return nextTime - currentTime;
    }
}
