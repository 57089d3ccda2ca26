/*
 * Runs the header bar, which shows money, a ticket gauge and the favor value, along with its
 * pop-up dialogs for help and for adding money, tickets or favor. OnInitView caches the dialogs
 * and labels into keyed tables and draws the header once. ShowDialog and CloseDialog then open and
 * close dialogs by key, running a refresh action for those that preview an exchange. Values come
 * from UserData.global and from character 1, story 1 of UserData.game. Other screens redraw the
 * header through the static Refresh, which does nothing when the header scene is not loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;

public class HeaderMenuView : ViewBase
{
    /// <summary>
    /// Dialogs by key: Help, MoneyAdd, TicketAdd and FavorAdd.
    /// </summary>
    private Dictionary<string, GameObject> dialogList;
    /// <summary>
    /// Actions run when a dialog opens; only TicketAdd and FavorAdd have one.
    /// </summary>
    private Dictionary<string, System.Action> refreshList;
    private Dictionary<string, GameObject> addButtonList;
    private Text moneyAmount;
    private Image ticketAmount;
    private Text favorAmount;
    private GameObject ticketOverAmount;

    /// <summary>
    /// Gauge fill for each ticket count from 0 to 5; larger counts use the entry for 5.
    /// </summary>
    public Dictionary<int, float> ticketAmountList;

    public HeaderMenuView() : base()
    {
        var list = new Dictionary<int, float>();
        list.Add(0, 0.0f);
        list.Add(1, 0.25f);
        list.Add(2, 0.41f);
        list.Add(3, 0.59f);
        list.Add(4, 0.76f);
        list.Add(5, 1.00f);
        ticketAmountList = list;

        string COMMON = "ui/common";

        viewItems = new ViewItem[]
        {
            new ViewItem("Header", ViewAssetType.Image, string.Empty, false),

            new ViewItem("MoneyHelpButton", ViewAssetType.Image, string.Empty, false),
            new ViewItem("MoneyAddButton", ViewAssetType.Button, COMMON, "AddButton", false),
            new ViewItem("TicketHelpButton", ViewAssetType.Image, string.Empty, false),
            new ViewItem("TicketAddButton", ViewAssetType.Button, COMMON, "AddButton", false),
            new ViewItem("FavorHelpButton", ViewAssetType.Image, string.Empty, false),
            new ViewItem("FavorAddButton", ViewAssetType.Button, COMMON, "AddButton", false),

            new ViewItem("HelpBackground", ViewAssetType.Image, COMMON, "DialogBackground", false),
            new ViewItem("HelpCloseButton", ViewAssetType.Image, COMMON, "CloseButton", false),
            
            new ViewItem("TicketAddBackground", ViewAssetType.Image, assetBundleName, "ExchangeBackground", false),
            new ViewItem("TicketAddExchangeButton", ViewAssetType.Image, assetBundleName, "ExchangeButton", false),
            new ViewItem("TicketAddCloseButton", ViewAssetType.Image, COMMON, "CloseButton", false),
            new ViewItem("MoneyIcon", ViewAssetType.Image, COMMON, "icon_large_01", false),
            new ViewItem("TicketIcon", ViewAssetType.Image, COMMON, "icon_large_02", false),

            new ViewItem("FavorAddBackground", ViewAssetType.Image, assetBundleName, "ExchangeBackground", false),
            new ViewItem("FavorAddExchangeButton", ViewAssetType.Image, assetBundleName, "ExchangeButton", false),
            new ViewItem("FavorAddCloseButton", ViewAssetType.Image, COMMON, "CloseButton", false),
            new ViewItem("MoneyIcon", ViewAssetType.Image, COMMON, "icon_large_01", false),
            new ViewItem("FavorIcon", ViewAssetType.Image, COMMON, "icon_large_03", false),

            new ViewItem("MoneyAddBackground", ViewAssetType.Image, string.Empty, false),
            
        };
    }

    public override void OnInitView(SystemLanguage lang)
    {
        dialogList = new Dictionary<string, GameObject>();
        dialogList.Add("Help", Find("DialogHelp"));
        dialogList.Add("MoneyAdd", Find("DialogMoneyAdd"));
        dialogList.Add("TicketAdd", Find("DialogTicketAdd"));
        dialogList.Add("FavorAdd", Find("DialogFavorAdd"));

        refreshList = new Dictionary<string, System.Action>();
        refreshList.Add("TicketAdd", RefreshTicketDialog);
        refreshList.Add("FavorAdd", RefreshFavorDialog);

        addButtonList = new Dictionary<string, GameObject>();
        // Only the money add button is listed, so SetAddButtonStatus affects that button alone.
        addButtonList.Add("MoneyAddButton", Find("MoneyAddButton"));

        moneyAmount = Find("MoneyAmount").GetComponent<Text>();
        ticketAmount  = Find("TicketAmount").GetComponent<Image>();
        favorAmount = Find("FavorAmount").GetComponent<Text>();
        ticketOverAmount = Find("TicketOverAmount");
        // Hidden here; RefreshHeader shows it again only above five tickets.
        ticketOverAmount.SetActive(false);

        // Runs last because it needs every label cached above.
        RefreshHeader();
    }

    public void SetAddButtonStatus(bool status)
    {
        foreach (var btn in addButtonList)
        {
            btn.Value.GetComponent<Button>().interactable = status;
        }
    }

    public static void Refresh()
    {
        var sceneMain = CalbeTia.SceneManager.GetSceneMain("HeaderMenu");
        if (sceneMain == null) { return; }
        var view = (HeaderMenuView)sceneMain.view;
        view.RefreshHeader();
    }

    public void RefreshHeader()
    {
        moneyAmount.text = UserData.global.money.ToString();
        // Counts above 5 clamp to the full gauge: 3 tickets fill 0.59, while 8 fill 1.00.
        ticketAmount.fillAmount = (UserData.global.ticket <= 5 ? ticketAmountList[UserData.global.ticket] : ticketAmountList[5]);
        // Favor always reads character 1, story 1.
        favorAmount.text = UserData.game.character[1].Story(1).GetFriendly().ToString();

        // Beyond five tickets the gauge cannot show more, so a badge with the exact count appears,
        // for example 8.
        if (5 < UserData.global.ticket)
        {
            ticketOverAmount.SetActive(true);
            ticketOverAmount.transform.Find("TicketTotalNum").GetComponent<Text>().text = UserData.global.ticket.ToString();
        }
        else
        {
            ticketOverAmount.SetActive(false);
        }
    }

    public void RefreshTicketDialog()
    {
        // Preview only: shows money after paying STORY_POINT_PRICE and tickets after adding
        // TICKET_EXCHANGE; no value in UserData changes.
        int money = UserData.global.money - Item.STORY_POINT_PRICE;

        Find("TicketAddBeforeMoney").GetComponent<Text>().text = UserData.global.money.ToString();
        Find("TicketAddAfterMoney").GetComponent<Text>().text = money.ToString();
        Find("TicketAddBeforeTicket").GetComponent<Text>().text = UserData.global.ticket.ToString();
        Find("TicketAddAfterTicket").GetComponent<Text>().text = (UserData.global.ticket + Item.TICKET_EXCHANGE).ToString();
    }

    public void RefreshFavorDialog()
    {
        // The same preview for favor, using FAVOR_PRICE and FAVOR_EXCHANGE on character 1, story
        // 1.
        var money = UserData.global.money - Item.FAVOR_PRICE;

        Find("FavorAddBeforeMoney").GetComponent<Text>().text = UserData.global.money.ToString();
        Find("FavorAddAfterMoney").GetComponent<Text>().text = money.ToString();
        var favor = UserData.game.character[1].Story(1).GetFriendly();
        Find("FavorAddBeforeFavor").GetComponent<Text>().text = favor.ToString();
        Find("FavorAddAfterFavor").GetComponent<Text>().text = (favor + Item.FAVOR_EXCHANGE).ToString();
    }

    public void ShowHelpDialog(string text)
    {
        // Help has no refresh action, so its text is set directly after opening.
        dialogList["Help"].SetActive(true);
        Find("HelpText").GetComponent<Text>().text = text;
    }

    public void ShowDialog(string name)
    {
        // Unknown names are ignored; the refresh runs after activation and fills in the dialog's
        // before and after figures.
        if (dialogList.ContainsKey(name))
        {
            dialogList[name].SetActive(true);
            if (refreshList.ContainsKey(name))
            {
                refreshList[name]();
            }
        }
    }

    /// <summary>
    /// Closes the named dialog, or all of them when name is null; an unknown name closes nothing.
    /// </summary>
    public void CloseDialog(string name = null)
    {
        if (name != null)
        {
            if (dialogList.ContainsKey(name))
            {
                dialogList[name].SetActive(false);
            }
        }
        else
        {
            foreach (var dialog in dialogList)
            {
                dialog.Value.SetActive(false);
            }
        }
        // Footer buttons are re-enabled on every call, including when nothing was closed.
        FooterMenuController.AllBtnEnabled();
    }
}
