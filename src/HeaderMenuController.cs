/*
 * Runs the shared header menu. It wires the help, add and exchange buttons, opens their dialogs,
 * and turns one unit of money into a ticket or into favor. The static event OnAfterInitialize is
 * raised at the end of Initialize, so other screens can act once the header exists.
 * OnUserDataChanged is raised after each completed exchange. Both exchanges check the balance and
 * the limit before asking for confirmation, and change, save and redraw only after Yes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.NovelEngine;
using LitJson;
using CalbeTia.Net;

public class HeaderMenuController : ControllerBase<NullModel, HeaderMenuView>
{
    /// <summary>
    /// Static, so a screen can subscribe before the HeaderMenu scene has loaded.
    /// </summary>
    public static event EventHandler OnAfterInitialize;
    public static event EventHandler OnUserDataChanged;
    /// <summary>
    /// Keys passed to Localization.GetText to get the help dialog text.
    /// </summary>
    private const string ID_HELP_MONEY = "1001-0001";
    private const string ID_HELP_TICKET = "1001-0002";
    private const string ID_HELP_FAVOR = "1001-0003";

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        // UserData取得用の参照ファイルを明示的に削除
        // assetBundleManagerではrelationAssetBundlesは共通で持たれているので、
        // ここで削除しないとGETITEMの遷移後、ゲームのメニューに遷移した際に、
        // シナリオムービーが入らなくなるので
        relationAssetBundles = null;

        // ボタンを登録
        Find("MoneyHelpButton").GetComponent<Button>().onClick.AddListener(() => { OnHelpButton(ID_HELP_MONEY); });
        Find("TicketHelpButton").GetComponent<Button>().onClick.AddListener(() => { OnHelpButton(ID_HELP_TICKET); });
        Find("FavorHelpButton").GetComponent<Button>().onClick.AddListener(() => { OnHelpButton(ID_HELP_FAVOR); });
        // The names passed here select which dialog view.ShowDialog opens.
        Find("MoneyAddButton").GetComponent<Button>().onClick.AddListener(() => { OnButton( "MoneyAdd"); });
        Find("TicketAddButton").GetComponent<Button>().onClick.AddListener(() => { OnButton( "TicketAdd"); });
        Find("FavorAddButton").GetComponent<Button>().onClick.AddListener(() => { OnButton( "FavorAdd"); });
        Find("HelpCloseButton").GetComponent<Button>().onClick.AddListener(() => { view.CloseDialog(null); });
        Find("TicketAddCloseButton").GetComponent<Button>().onClick.AddListener(() => { view.CloseDialog(null); });
        Find("TicketAddExchangeButton").GetComponent<Button>().onClick.AddListener(OnTicketExchange);
        Find("FavorAddCloseButton").GetComponent<Button>().onClick.AddListener(() => { view.CloseDialog(null); });
        Find("FavorAddExchangeButton").GetComponent<Button>().onClick.AddListener(OnFavorExchange);
        Find("MoneyAddCloseButton").GetComponent<Button>().onClick.AddListener(() => { view.CloseDialog(null); });
        // Runs after the goods change. It redraws the header and, if ScenarioResultNormal is
        // loaded, tells it to update its button image.
        MoneyGoods.InitializeList(Find( "MoneyGoodsList"), ()=>{
            // 汎用のヘッダー更新
            view.RefreshHeader();
            
            // ScenarioResultにボタン画像の更新を通知
            SceneMain resultScene = SceneManager.GetSceneMain( "ScenarioResultNormal");
            if ( resultScene != null)
            {
                ScenarioResultNormalView resultView = (ScenarioResultNormalView)resultScene.view;
                resultView.OnChangeButtonImage();
            }
        });

        // ダイアログを閉じる
        view.CloseDialog(null);

        // 終了を通知
        if ( OnAfterInitialize != null) OnAfterInitialize( this, EventArgs.Empty);
    }

    /// <summary>
    /// ヘルプボタン
    /// </summary>
    private void OnHelpButton( string name)
    {
        Localization.GetText(name);
        view.ShowHelpDialog( Localization.GetText(name));
    }
    
    /// <summary>
    /// その他のボタン
    /// </summary>
    private void OnButton( string name)
    {
        // The footer buttons are disabled before the dialog opens.
        FooterMenuController.AllBtnDisabled();
        view.ShowDialog( name);
    }

    /// <summary>
    /// Costs 1 money per ticket. For example, 3 money and 4 tickets become 2 and 5. Both checks run
    /// before the confirmation dialog.
    /// </summary>
    public void OnTicketExchange()
    {
        // 足りない場合
        if ( UserData.global.money < 1)
        {
            CommonDialogView.ShowOKDialog( "You have not currency enough.");
            return;
        }

        // 限界値の場合
        if ( UserData.global.ticket >= Item.TICKET_MAX_NUM)
        {
            // 操作無効
            CommonDialogView.ShowOKDialog( "Your story point is full.");
            return;
        }

        // Yesダイアログ表示
        CommonDialogView.ShowYesNoDialog( "Do you really going to\nexchange story point?", () => {
            // けんり-1
            UserData.global.money--;
            // ストーリーポイント＋＋
            UserData.global.ticket++;
            // userdataに反映
            UserData.SaveGlobal();
            // ヘッダーメニュー更新
            view.RefreshHeader(); 
            // ダイアログ更新
            view.RefreshTicketDialog();
            // ダイアログ表示 
            CommonDialogView.ShowOKDialog( "You exchanged story point.");
            // Raised after saving, so listeners read the updated UserData.
            if ( OnUserDataChanged != null) OnUserDataChanged( this, new EventArgs());
        });
    }

    /// <summary>
    /// Same flow as OnTicketExchange. The limit is on the friendly value of character 1, story 1,
    /// and Item.FAVOR_EXCHANGE is added per exchange.
    /// </summary>
    private void OnFavorExchange()
    {
        // 足りない場合
        if ( UserData.global.money < 1)
        {
            CommonDialogView.ShowOKDialog( "You have not currency enough.");
            return;
        }
        
        int nowFriendly = UserData.game.Character(1).Story(1).GetFriendly();
        if ( nowFriendly >= Item.FAVOR_EXCHANGE_LIMIT)
        {
            CommonDialogView.ShowOKDialog( "It is the exchange upper limit for favorability");
            return;
        }

        // Yesダイアログ表示
        CommonDialogView.ShowYesNoDialog( "Do you really going to\nexchange favor?", () => {
            // けんり-1
            UserData.global.money--;
            // こうかん+3
            UserData.game.Character(1).Story(1).AddPurchaseFriendly( Item.FAVOR_EXCHANGE);
            // userdataに反映
            UserData.SaveGlobal();
            // Friendly lives in the game data, so game slot 0 is saved as well as the global data.
            UserDataManager.SaveGame( 0, UserData.game);
            // けんり更新
            view.RefreshHeader(); 
            // こうかん更新
            view.RefreshFavorDialog();
            // ダイアログ表示 
            CommonDialogView.ShowOKDialog( "You exchanged favor.");
            if ( OnUserDataChanged != null) OnUserDataChanged( this, new EventArgs());
        });
    }
}
