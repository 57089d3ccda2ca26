/*
 * Shows the monthly login bonus table, grants today's reward, and drives the movie and result
 * panels that follow. Initialize picks one of two LoginBonusData tables by the saved progress
 * count and fills a grid with one icon per day from a template. It then stores today's entry in
 * todayLoginBonus and grants it through GetLoginBonus, which adds to UserData, saves, and
 * refreshes an open result screen. ShowMovieCanvas and ShowResultCanvas read todayLoginBonus, so
 * Initialize must run before either of them, while the Hide methods only toggle the canvases.
 */
using UnityEngine;
using UnityEngine.UI;

using CalbeTia;
using CalbeTia.NovelEngine;

public class LoginBonusView : ViewBase
{
    public LoginBonusView()
    {
        // The array is empty, so this view declares no items of its own.
        viewItems = new ViewItem[]
        {
        };
    }

    private LoginBonusData bonusData;

    private LoginBonusData.Bonus todayLoginBonus;

    /// <summary>
    /// ムービーキャンバス
    /// </summary>
    public GameObject movieCanvas
    {
        get;
        private set;
    }

    /// <summary>
    /// リザルトキャンバス
    /// </summary>
    public GameObject resultCanvas
    {
        get;
        private set;
    }

    /// <summary>
    /// Initialize
    /// </summary>
    public override void Initialize()
    {
        // Once progress reaches MAX_LOGIN_BONUS the other table is used; GetLoginBonus raises
        // progress, so a later Initialize can switch tables.
        if (UserData.global.loginBonusProgress < LoginBonusData.MAX_LOGIN_BONUS)
        {
            bonusData = Resources.Load<LoginBonusData>("DefaultLoginBonus");
        }
        else
        {
            bonusData = Resources.Load<LoginBonusData>("OtherLoginBonus");
        }

        movieCanvas = Find("MovieCanvas");
        resultCanvas = Find("ResultCanvas");

        var btnGetMore = Find("BtnGetMore").GetComponent<Button>();

        var loginBonusIconLayout = Find("LoginBonusIconLayout").GetComponent<GridLayoutGroup>();
        var loginBonusIconResource = Find("LoginBonusIcon");

        var gotLoginBonusIcon = Find("GotLoginBonusIcon").GetComponent<Image>();
        var gotLoginBonusText = Find("GotLoginBonusText").GetComponent<Text>();

        // LoginBonus 取得済み件数
        var currentLoginBonus = LoginBonus.GetCurrentLoginBonus();

        // 1ヶ月ログインボーナス表 生成
        for (int i = 0; i < LoginBonusData.MAX_LOGIN_BONUS; i++)
        {
            // Copies are made while the template is still active, so each copy starts active; the
            // template is hidden only after the loop. Every index from 0 to MAX_LOGIN_BONUS - 1 is
            // read, so the table must hold at least that many entries.
            var iconImg = GameObject.Instantiate(loginBonusIconResource, loginBonusIconLayout.transform).GetComponent<Image>();
            var iconText = iconImg.GetComponentInChildren<Text>();
            int itemId = bonusData.bonus[i].itemId;

            // Days with an index above the current count get the plain sprite, and the day equal
            // to the count and all earlier days get the taken sprite: with a count of 2, days 0 to
            // 2 show as taken and day 3 onward as not taken.
            iconText.text = bonusData.bonus[i].amount.ToString();

            // ログインボーナスが取得されているかどうかで表示を判定
            if (currentLoginBonus < i)
            {
                // 未取得
                iconImg.sprite = GetSprite(itemId);
            }
            else
            {
                // 取得済み表示
                iconImg.sprite = GetOutSprite(itemId);
            }
        }

        // 初期が表示されるのでレジェンドから非表示
        loginBonusIconResource.SetActive(false);

        // 即座に適応
        LayoutRebuilder.ForceRebuildLayoutImmediate(loginBonusIconLayout.GetComponent<RectTransform>());

        // 今月取得したログインボーナス情報を取得
        var index = LoginBonus.GetCurrentLoginBonus();
        // The index must lie inside bonus; it is the same value that marked the last taken icon,
        // so today's entry matches the last icon shown as taken.
        todayLoginBonus = bonusData.bonus[index];

        // 取得済みログインボーナス表示
        gotLoginBonusIcon.sprite = GetBigSprite(todayLoginBonus.itemId);
        // GetItemName returns null for ids other than 1 to 3, and string concatenation treats null
        // as empty, so an amount of 5 with id 2 shows "5 story point" while id 4 shows "5 ".
        gotLoginBonusText.text = todayLoginBonus.amount + " " + GetItemName(todayLoginBonus.itemId);

        // nextDay defaults to true here, so this grant also raises loginBonusProgress by one
        // before saving.
        GetLoginBonus(todayLoginBonus);
    }

    /// <summary>
    /// 報酬の名称を返す
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    private string GetItemName(int itemId)
    {
        // Only ids 1, 2 and 3 have names, the same three ids GetLoginBonus grants.
        switch(itemId)
        {
            case 1:
                return "currency";
            case 2:
                return "story point";
            case 3:
                return "favor";
            default:
                return null;
        }
    }

    /// <summary>
    /// 指定した報酬のIDよりspriteを取得
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    private Sprite GetSprite(int itemId)
    {
        // The "00" format pads to two digits, so id 3 loads "login_icon_min_03" and id 12 loads
        // "login_icon_min_12"; the other sprite getters build their names the same way.
        return AssetBundleManager.LoadAsset<Sprite>("ui/loginbonus", "login_icon_min_" + itemId.ToString("00"));
    }

    /// <summary>
    /// 指定した報酬のIDよりのspriteを(取得済み)スプライトを返す
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    private Sprite GetOutSprite(int itemId)
    {
        return AssetBundleManager.LoadAsset<Sprite>("ui/loginbonus", "login_icon_out_" + itemId.ToString("00"));
    }

    /// <summary>
    /// 指定した報酬のIDより中サイズのスプライトを返す
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    private Sprite GetMediumSprite(int itemId)
    {
        return AssetBundleManager.LoadAsset<Sprite>("ui/common", "icon_medium_" + itemId.ToString("00"));
    }

    /// <summary>
    /// 指定した報酬のIDより大サイズスプライトを返す
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    private Sprite GetBigSprite(int itemId)
    {
        return AssetBundleManager.LoadAsset<Sprite>("ui/common", "icon_large_" + itemId.ToString("00"));
    }

    /// <summary>
    /// 今日のログインボーナスを取得
    /// </summary>
    /// <param name="bonus"></param>
    private void GetLoginBonus(LoginBonusData.Bonus bonus, bool nextDay = true)
    {
        // アイテムの種類で報酬を付与
        switch (bonus.itemId)
        {
            case 1:
                // Currency 加算
                UserData.global.money += bonus.amount;
                // Money has no upper bound here.
                break;
            case 2:
                // story　point 加算 5以上の場合は5に固定
                UserData.global.ticket = Mathf.Clamp(UserData.global.ticket + bonus.amount, 0, 5);
                break;
            case 3:
                // favor(resource)　加算
                var friendly = UserData.game.Character(1).Story(1).GetFriendly();
                // When the sum would reach FAVOR_EXCHANGE_LIMIT, addAmount becomes the limit minus
                // friendly, so friendly plus addAmount lands exactly on the limit. With a limit of
                // 100, friendly 90 and amount 20 give 20 - 10 = 10. If friendly is already above
                // the limit, the result is negative.
                var addAmount = friendly + bonus.amount >= Item.FAVOR_EXCHANGE_LIMIT ? bonus.amount - (friendly + bonus.amount - Item.FAVOR_EXCHANGE_LIMIT) : bonus.amount;
                Debug.logger.Log(addAmount);

                UserData.game.Character(1).Story(1).AddPurchaseFriendly(addAmount);
                break;
        }
        
        // ボーナス取得回数 加算
        if (nextDay)
        {
            // With nextDay false the reward is still granted and saved, but progress stays where
            // it is.
            UserData.global.loginBonusProgress++;
        }

        // グローバルの保存
        UserData.SaveGlobal();

        // ゲーム内のセーブデータは必ず切り替えるセーブデータの内容で更新する必要がある。(setCloud)
        UserDataManager.SaveGame(0, UserData.game);

        // リザルト画面が開いていればボタン画像を更新
        SceneMain sceneMain = CalbeTia.SceneManager.GetSceneMain("ScenarioResultNormal");
        // A null result means no result screen is loaded, and the button refresh is skipped.
        if (sceneMain != null)
        {
			Debug.Log ("call ViewChange");
            // The cast assumes that scene's view is a ScenarioResultNormalView.
            ScenarioResultNormalView view = (ScenarioResultNormalView)sceneMain.view;
            view.OnChangeButtonImage();
        }
    }

    /// <summary>
    /// ムービーパネルを表示
    /// </summary>
    public void ShowMovieCanvas()
    {
        // 必要な情報の取得と表示
        var nextLoginBonusIcon = Find("NextLoginBonusIcon").GetComponent<Image>();

        // 通常サイズ 中をスプライトに渡す
        nextLoginBonusIcon.sprite = GetMediumSprite(todayLoginBonus.itemId);

        // Canvaの表示
        movieCanvas.SetActive(true);
    }

    /// <summary>
    /// 報酬獲得パネルを表示
    /// </summary>
    public void ShowResultCanvas()
    {
        // 必要な情報の取得と表示
        var gotLoginBonusIcon = Find("GotLoginBonusIconResult").GetComponent<Image>();
        // Built the same way as the text in Initialize, with the large sprite.
        var gotLoginBonusText = Find("GotLoginBonusTextResult").GetComponent<Text>();

        // 大サイズ 大をスプライトに渡す
        gotLoginBonusIcon.sprite = GetBigSprite(todayLoginBonus.itemId);
        gotLoginBonusText.text = todayLoginBonus.amount + " " + GetItemName(todayLoginBonus.itemId);

        // The reward is granted a second time here, on top of the grant made in Initialize, and
        // the data is saved again. It is still the same day of the table.
        GetLoginBonus(todayLoginBonus, false);

        // Canvaの表示
        resultCanvas.SetActive(true);
    }

    /// <summary>
    /// ムービーパネルを非表示
    /// </summary>
    public void HideMovieCanvas()
    {
        // Only deactivates the canvas, so ShowMovieCanvas can show it again.
        movieCanvas.SetActive(false);
    }

    /// <summary>
    /// 報酬獲得パネルを非表示
    /// </summary>
    public void HideResultCanvas()
    {
        resultCanvas.SetActive(false);
    }
}
