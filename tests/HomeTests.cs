/*
 * Drives the game through a Harness to check Home and everything reached from it. That covers the
 * header's figures and help popups, the footer and its menu, the common confirm dialog, currency
 * and favour exchanges, store purchases, the daily login bonus, the shop's free ad rewards and
 * timed ticket recovery. Each test starts the game through Home, which can shift the server clock
 * or leave the login bonus open, then clicks named objects. It asserts both the shown text and
 * what UserDataManager reads back from storage. Tests change UserData.global and Favour directly
 * before refreshing or reopening a screen. Dispose puts the static purchase and ad stubs back, so
 * a price table, a paying store or a failed ad does not carry into the next test.
 */
using System;
using System.IO;
using System.Linq;
using CalbeTia.Net;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Home, header, footer, common dialog, login bonus, shop, tickets, purchases and ads.</summary>
public class HomeTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each Fact, so each test gets its own Harness.
	/// </summary>
	readonly Harness game = new Harness();
	public void Dispose()
	{
		// The store prices, the paying flag and the next ad result are static and outlive the
		// instance, so they return to their defaults before the harness goes.
		UnityPurchasing.prices.Clear();
		UnityPurchasing.testPays = false;
		Advertisement.nextResult = ShowResult.Finished;
		game.Dispose();
	}

	/// <summary>
	/// A start with the terms agreed and a save in slot 0, then the title's download, which leads to Home; the
	/// first start of a day shows the login bonus, which is closed unless asked.
	/// </summary>
	void Home(DateTime? clock = null, bool keepBonus = false)
	{
		// The offset is set before Start so the whole start runs at the shifted time; for example,
		// Today(36) starts as if it were noon tomorrow.
		if (clock != null) game.Server.clockOffset = clock.Value - DateTime.Now;
		game.Start();
		// Only a start with the terms not yet agreed stops at Eula; a later start in the same
		// harness skips it.
		if (game.Scene == "Eula") game.Click("AgreeButton");
		// Slot 0 is the save that the tests read back through LoadGame(0).
		UserData.Save(0);
		// The second argument runs the game for 5 seconds after the click, long enough for the
		// download to end and Home with its header and footer to load.
		game.Click("StartButton", 5);
		// When a bonus is due, LoginBonus sits over Home; BtnBackMain closes it so the test starts
		// from plain Home.
		if (!keepBonus && game.Scenes.Contains("LoginBonus")) game.Click("BtnBackMain");
	}

	/// <summary>
	/// Hours past today's midnight; values over 24 reach into later days, so Today(36) is noon
	/// tomorrow and Today(-1) is 23:00 yesterday.
	/// </summary>
	static DateTime Today(double hours) { return DateTime.Today.AddHours(hours); }
	/// <summary>
	/// The favour that the header's FavorAmount shows and that the favour exchange and free favour
	/// reward change.
	/// </summary>
	static StoryData Favour { get { return UserData.game.Character(1).Story(1); } }
	string Text(string name) { return game.Get<Text>(name).text; }
	bool Interactable(string name) { return game.Get<Selectable>(name).interactable; }
	/// <summary>
	/// Null when no common dialog is open, so a test can assert that a click closed it.
	/// </summary>
	string Dialog { get { return game.Scenes.Contains("CommonDialog") ? Text("TextConfirm") : null; } }

	void ClickNode(string list, int index, string child)
	{
		// Clicks one child of a list row, such as the buy button of the fifth money pack, then
		// runs a second so the dialog can open.
		Program.Click(game.Find(list).transform.GetChild(index).Find(child).gameObject);
		game.Run(1);
	}

	[Fact]
	public void HomeLoadsHeaderAndFooterAndItsDebugButtonsWork()
	{
		Home();
		Assert.Equal(new[] { "Home", "HeaderMenu", "FooterMenu" }, game.Scenes);
		Assert.Equal("Background", game.Get<Image>("Background").sprite.name);
		int money = UserData.global.money;

		// The debug coin adds 1000 and saves at once, as the reload from storage shows.
		game.Click("DebugAddCoin");
		Assert.Equal(money + 1000, UserDataManager.LoadGlobal().money);
		Assert.Equal((money + 1000).ToString(), Text("MoneyAmount"));

		// From 9500 the debug favour grant stops at 9999 rather than passing it, and a second
		// press leaves it there.
		Favour.AddPurchaseFriendly(9500);
		game.Click("DebugPurchaseFavor");
		Assert.Equal(9999, UserDataManager.LoadGame(0).Character(1).Story(1).GetFriendly());
		Assert.Equal("9999", Text("FavorAmount"));
		game.Click("DebugPurchaseFavor");
		Assert.Equal(9999, Favour.GetFriendly());

		// The reset returns money to the starting 5 and favour to 0, both on disk and in the
		// header.
		game.Click("DebugDataReset");
		Assert.Equal(5, UserDataManager.LoadGlobal().money);
		Assert.Equal("5", Text("MoneyAmount"));
		Assert.Equal(0, UserDataManager.LoadGame(0).Character(1).Story(1).GetFriendly());

		game.Click("DebugResource");
		Assert.Equal("DebugResource", game.Scene);
	}

	[Fact]
	public void HeaderShowsTheFiguresTheHelpsAndThePackPricesOfTheStore()
	{
		Home();
		UserData.global.money = 12;
		Favour.AddPurchaseFriendly(7);
		// Gauge fill for 0, 2 and 5 tickets is 0, 0.41 and 1, picked by t / 2 giving 0, 1 and 2;
		// up to 5 tickets no total number is shown.
		foreach (var t in new[] { 0, 2, 5 })
		{
			UserData.global.ticket = t;
			HeaderMenuView.Refresh();
			Assert.Equal(new[] { 0f, 0.41f, 1f }[t / 2], game.Get<Image>("TicketAmount").fillAmount);
			Assert.Null(GameObject.Find("TicketTotalNum"));
		}
		// Above 5 the gauge stays full and TicketTotalNum appears with the count.
		UserData.global.ticket = 12;
		HeaderMenuView.Refresh();
		Assert.Equal(1f, game.Get<Image>("TicketAmount").fillAmount);
		Assert.Equal("12", Text("TicketTotalNum"));
		Assert.Equal("12", Text("MoneyAmount"));
		Assert.Equal("7", Text("FavorAmount"));

		// Each help button opens the same HelpText popup with its own localized text;
		// HelpCloseButton removes it.
		game.Click("TicketHelpButton");
		Assert.Equal(Localization.GetText("1001-0002"), Text("HelpText"));
		game.Click("HelpCloseButton");
		game.Click("FavorHelpButton");
		Assert.Equal(Localization.GetText("1001-0003"), Text("HelpText"));
		game.Click("HelpCloseButton");
		Assert.Null(GameObject.Find("HelpText"));
		game.Click("MoneyHelpButton");
		Assert.StartsWith("Currency:", Text("HelpText"));

		// The store knows no prices: every pack shows "---".
		game.Click("MoneyAddButton");
		var prices = game.Find("MoneyGoodsList").GetComponentsInChildren<Text>().Where(t => t.name == "MoneyNodePrice").Select(t => t.text).ToArray();
		Assert.Equal(Enumerable.Repeat("---", 7), prices);

		// Each pack's price is set to "$" plus its amount, so the row text can be matched against
		// MoneyGoods; the prices are in place before the next start.
		foreach (var info in MoneyGoods.Get()) UnityPurchasing.prices[info.id] = "$" + info.amount;
		Home();
		game.Click("MoneyAddButton");
		var nodes = game.Find("MoneyGoodsList").transform.Cast<Transform>().ToArray();
		Assert.Equal(MoneyGoods.Get().Select(i => i.title + " $" + i.amount),
			nodes.Select(n => n.Find("MoneyNodeBackground/MoneyNodeGoods").GetComponent<Text>().text + " " + n.Find("MoneyNodeBackground/MoneyNodePrice").GetComponent<Text>().text));
		// The first pack carries the 43 discount badge; the seventh and last row has none.
		Assert.Equal("MoneyNodeDiscount43", nodes[0].Find("MoneyNodeDiscount").GetComponent<Image>().sprite.name);
		Assert.False(nodes[6].Find("MoneyNodeDiscount").gameObject.activeSelf);
	}

	[Fact]
	public void ExchangesAreRefusedWithTooLittleMoneyOrAtTheCap()
	{
		Home();
		// While the exchange panels are open, the footer's MenuButton cannot be pressed.
		game.Click("TicketAddButton");
		game.Click("FavorAddButton");
		Assert.False(Interactable("MenuButton"));

		// With no money, both exchanges refuse with the same message and change nothing.
		UserData.global.money = 0;
		foreach (var button in new[] { "TicketAddExchangeButton", "FavorAddExchangeButton" })
		{
			game.Click(button);
			Assert.Equal("You have not currency enough.", Dialog);
			game.Click("BtnConfirmOK");
		}

		// 3 money would be enough, but at the ticket cap of 9999 the story point exchange is
		// refused.
		UserData.global.money = 3;
		UserData.global.ticket = 9999;
		game.Click("TicketAddExchangeButton");
		Assert.Equal("Your story point is full.", Dialog);
		game.Click("BtnConfirmOK");

		// Adding 9999 favour reaches the favour cap; the refusal leaves money at 3.
		Favour.AddPurchaseFriendly(9999);
		game.Click("FavorAddExchangeButton");
		Assert.Equal("It is the exchange upper limit for favorability", Dialog);
		game.Click("BtnConfirmOK");
		Assert.Equal(3, UserData.global.money);

		// Back at 0 favour, a confirmed exchange takes 1 money and gives 3 favour: money goes from
		// 3 to 2 and favour from 0 to 3, saved and shown in both the panel and the header.
		Favour.AddPurchaseFriendly(-9999);
		game.Click("FavorAddExchangeButton");
		game.Click("BtnConfirmYes");
		Assert.Equal("You exchanged favor.", Dialog);
		Assert.Equal(2, UserDataManager.LoadGlobal().money);
		Assert.Equal(3, UserDataManager.LoadGame(0).Character(1).Story(1).GetFriendly());
		Assert.Equal("3", Text("FavorAddBeforeFavor"));
		Assert.Equal("3", Text("FavorAmount"));
	}

	[Fact]
	public void TheCommonDialogClosesOnNoAndOkAndRunsTheExchangeOnYes()
	{
		Home();
		int money = UserData.global.money, ticket = UserData.global.ticket;
		// The panel previews the result before anything is spent: one money less and one ticket
		// more.
		game.Click("TicketAddButton");
		Assert.Equal((money - 1).ToString(), Text("TicketAddAfterMoney"));
		Assert.Equal((ticket + 1).ToString(), Text("TicketAddAfterTicket"));

		// The question dialog offers Yes and No but no OK; No closes it and spends nothing.
		game.Click("TicketAddExchangeButton");
		Assert.Equal("Do you really going to\nexchange story point?", Dialog);
		Assert.Null(GameObject.Find("BtnConfirmOK"));
		game.Click("BtnConfirmNo");
		Assert.Null(Dialog);
		Assert.Equal(money, UserData.global.money);

		game.Click("TicketAddExchangeButton");
		// Yes runs the exchange, saves it and turns the dialog into a result message with OK only.
		game.Click("BtnConfirmYes");
		Assert.Equal("You exchanged story point.", Dialog);
		Assert.Null(GameObject.Find("BtnConfirmYes"));
		Assert.Equal(money - 1, UserDataManager.LoadGlobal().money);
		Assert.Equal(ticket + 1, UserDataManager.LoadGlobal().ticket);
		Assert.Equal((ticket + 1).ToString(), Text("TicketTotalNum"));

		// OK closes the result and leaves the three Home scenes.
		game.Click("BtnConfirmOK");
		Assert.Null(Dialog);
		Assert.Equal(new[] { "Home", "HeaderMenu", "FooterMenu" }, game.Scenes);
	}

	[Fact]
	public void BuyingAPackFailsUnpaidAndAddsTheMoneyWhenTheStorePays()
	{
		// Every pack is given a price so that the list has rows to press.
		foreach (var info in MoneyGoods.Get()) UnityPurchasing.prices[info.id] = "$1";
		Home();
		int money = UserData.global.money;
		game.Click("MoneyAddButton");

		// With the store stub not paying, Yes on the fifth pack ends in a declined error and money
		// stays unchanged.
		ClickNode("MoneyGoodsList", 4, "MoneyNodeButton");
		Assert.Equal("Do you really going to\nbuy currency?", Dialog);
		game.Click("BtnConfirmYes");
		Assert.Equal("Error.\nPaymentDeclined", Dialog);
		game.Click("BtnConfirmOK");
		Assert.Equal(money, UserDataManager.LoadGlobal().money);

		// With testPays set, the same pack succeeds, adding 10 money that is saved and shown.
		UnityPurchasing.testPays = true;
		ClickNode("MoneyGoodsList", 4, "MoneyNodeButton");
		game.Click("BtnConfirmYes");
		Assert.Equal("You bought currency.", Dialog);
		Assert.Equal(money + 10, UserDataManager.LoadGlobal().money);
		Assert.Equal((money + 10).ToString(), Text("MoneyAmount"));
	}

	[Fact]
	public void FooterOpensItsScreensAndTheMenuAndGreysTheCurrentOne()
	{
		Home();
		// On Home, the footer's TopButton is greyed as the current screen.
		Assert.False(Interactable("TopButton"));
		Assert.True(Interactable("GetItemButton"));

		// The menu's two links open external pages, recorded in order: first the social page, then
		// a mail link with a subject and body.
		game.Click("MenuButton");
		game.Click("FaceBookButton");
		game.Click("InquiryButton");
		Assert.Equal("https://www.facebook.com/000000000000000", UnityEngine.Application.openedUrls[0]);
		Assert.StartsWith("mailto:inquiry@support.example?subject=novelgame%20Inquiry&body=", UnityEngine.Application.openedUrls[1]);
		// Character introduction replaces Home under the same header and footer and closes the
		// menu; reopened, the menu greys this entry, and a second MenuButton click closes it.
		game.Click("CharacterIntroductionButton");
		Assert.Equal(new[] { "CharacterIntroduction", "HeaderMenu", "FooterMenu" }, game.Scenes);
		Assert.Null(GameObject.Find("Menu"));
		game.Click("MenuButton");
		Assert.False(Interactable("CharacterIntroductionButton"));
		game.Click("MenuButton");
		Assert.Null(GameObject.Find("Menu"));

		// The shop greys its own footer button and enables Top again.
		game.Click("GetItemButton");
		Assert.Equal("GetItem", game.Scene);
		Assert.False(Interactable("GetItemButton"));
		Assert.True(Interactable("TopButton"));
		game.Click("TopButton");
		Assert.Equal("Home", game.Scene);

		// StoryButton opens the scenario list with character 0 selected.
		game.Click("StoryButton", 0.1f);
		Assert.Equal("ScenarioMain", ScreenHistory.currentViewName);
		Assert.Equal(0, ScenarioMainModel.charId);
	}

	[Fact]
	public void TheFirstStartOfADayGrantsTodaysBonusAndGetMoreGrantsItAgain()
	{
		// Noon today is the day's first start, so the bonus opens over Home with the first reward
		// of 1 currency and progress 1.
		Home(Today(12), keepBonus: true);
		Assert.Equal(new[] { "Home", "HeaderMenu", "FooterMenu", "LoginBonus" }, game.Scenes);
		Assert.Equal("1 currency", Text("GotLoginBonusText"));
		Assert.Equal("icon_large_01", game.Get<Image>("GotLoginBonusIcon").sprite.name);
		// The calendar has 28 day icons; the first two sprites mark day 1 as taken and day 2 as
		// coming.
		var icons = game.Find("LoginBonusIconLayout").GetComponentsInChildren<Image>().Where(i => i.name == "LoginBonusIcon(Clone)").ToArray();
		Assert.Equal(28, icons.Length);
		Assert.Equal(new[] { "login_icon_out_01", "login_icon_min_02" }, icons.Take(2).Select(i => i.sprite.name));
		// The bonus is saved at once, taking money from 5 to 6, while the header keeps showing 5
		// until the bonus scene closes.
		Assert.Equal(6, UserDataManager.LoadGlobal().money);
		Assert.Equal(1, UserDataManager.LoadGlobal().loginBonusProgress);
		Assert.Equal("5", Text("MoneyAmount"));

		// Get more plays an ad and grants the same reward again, taking money from 6 to 7, without
		// moving progress.
		game.Click("BtnGetMore");
		Assert.Equal("icon_medium_01", game.Get<Image>("NextLoginBonusIcon").sprite.name);
		game.Click("BtnShowMovie");
		Assert.NotNull(GameObject.Find("ResultCanvas"));
		Assert.Equal("1 currency", Text("GotLoginBonusTextResult"));
		Assert.Equal(7, UserDataManager.LoadGlobal().money);
		Assert.Equal(1, UserDataManager.LoadGlobal().loginBonusProgress);

		game.Click("BtnBackResult");
		Assert.DoesNotContain("LoginBonus", game.Scenes);
		Assert.Equal("7", Text("MoneyAmount"));

		// A start at 20:00 the same day brings no bonus; noon the next day, Today(36), brings day
		// 2's reward of 1 story point.
		Home(Today(20), keepBonus: true);
		Assert.DoesNotContain("LoginBonus", game.Scenes);
		Assert.Equal(7, UserData.global.money);
		Home(Today(36), keepBonus: true);
		Assert.Equal("1 story point", Text("GotLoginBonusText"));
	}

	[Fact]
	public void TheBonusComesWithEachNewDayAndTheSecondTableAfter28()
	{
		// The day turns at midnight: 23.9 hours still counts as today, 24.1 is tomorrow and grants
		// day 2's story point, and 47.9 is still that second day.
		Home(Today(23.9), keepBonus: true);
		Assert.Contains("LoginBonus", game.Scenes);
		Home(Today(24.1), keepBonus: true);
		Assert.Equal("1 story point", Text("GotLoginBonusText"));
		Assert.Equal(5, UserData.global.ticket);
		Home(Today(47.9), keepBonus: true);
		Assert.DoesNotContain("LoginBonus", game.Scenes);

		// Progress 28 means all 28 days of the first table are taken; the next day's bonus comes
		// from the second table as 5 favour, and progress moves to 29.
		UserData.global.loginBonusProgress = 28;
		UserData.SaveGlobal();
		Home(Today(48.1), keepBonus: true);
		Assert.Equal("5 favor", Text("GotLoginBonusText"));
		Assert.Equal(5, Favour.GetFriendly());
		Assert.Equal(29, UserDataManager.LoadGlobal().loginBonusProgress);
	}

	/// <summary>Opens the shop at the given network time; the free rewards' buttons, whether each can be taken.</summary>
	bool[] Shop(DateTime now)
	{
		// The free reward windows here follow NTP time, not the server clock offset; the shop
		// scene is loaded directly and given a second to build.
		NTP.utcTime = now;
		CalbeTia.SceneManager.LoadScene("GetItem");
		game.Run(1);
		return new[] { "FreeMenu01", "FreeMenu02", "FreeMenu03" }.Select(Interactable).ToArray();
	}

	[Fact]
	public void TheShopsFreeAdsGrantOncePerWindowAndTheOtherTabsWork()
	{
		Home();
		// Advertisement.shown counts the ads played; only the money reward adds to it below.
		int money = UserData.global.money, ticket = UserData.global.ticket, shown = Advertisement.shown.Count;
		// At 10:00 all three free rewards are open, and in the shop the header's MoneyAddButton is
		// disabled.
		Assert.Equal(new[] { true, true, true }, Shop(Today(10)));
		Assert.False(Interactable("MoneyAddButton"));

		// The money reward plays an ad; the ticket and favour rewards add nothing to that count.
		game.Click("FreeMenu01");
		Assert.Equal(shown + 1, Advertisement.shown.Count);
		game.Click("FreeMenu02");
		game.Click("FreeMenu03");
		Assert.Equal(shown + 1, Advertisement.shown.Count);
		var saved = UserDataManager.LoadGlobal();
		// The rewards are 1 money, 1 ticket and 3 favour; the saved ticket time is the shop's NTP
		// time.
		Assert.Equal(new[] { money + 1, ticket + 1, 3 }, new[] { saved.money, saved.ticket, UserDataManager.LoadGame(0).Character(1).Story(1).GetFriendly() });
		Assert.Equal(Today(10).Ticks, saved.lastGetTicketTime);
		Assert.Equal((money + 1).ToString(), Text("MoneyAmount"));
		// Countdowns from 10:00: money waits until noon, 2 hours; tickets until 13:00, 3 hours
		// after the take; favour until 19:00, 9 hours.
		Assert.Equal(new[] { "02:00:00", "03:00:00", "09:00:00" }, new[] { "FreeMenu01", "FreeMenu02", "FreeMenu03" }
			.Select(m => { Assert.False(Interactable(m)); return game.Find(m).transform.Find("NextTime").GetComponent<Text>().text.Replace("Until next viewing ", ""); }));

		// The purchase tab hides FreePanel and lists the 7 money packs.
		game.Click("PurchaseButton");
		Assert.Null(GameObject.Find("FreePanel"));
		Assert.Equal(7, game.Find("MoneyGoodsList").transform.childCount);

		// The first item costs 20: with 19 money it is refused, while 25 leaves 5, records the
		// item as owned and greys its button.
		game.Click("InGameBuyButton");
		UserData.global.money = 19;
		game.Click("InGameBuyMenu01");
		game.Click("BtnConfirmYes");
		Assert.Equal("an amount In-Game Currency.", Dialog);
		game.Click("BtnConfirmOK");
		UserData.global.money = 25;
		game.Click("InGameBuyMenu01");
		game.Click("BtnConfirmYes");
		Assert.Equal(5, UserDataManager.LoadGlobal().money);
		Assert.Equal(1, UserDataManager.LoadGlobal().interstitialOffItemProsession);
		Assert.False(Interactable("InGameBuyMenu01"));

		game.Click("BackButton");
		Assert.Equal("Home", game.Scene);
	}

	[Fact]
	public void FreeRewardsFollowTheirTimeWindowsCapsAndAdOutcomes()
	{
		Home();
		var g = UserData.global;
		// Sets the last-taken times for money, tickets and favour, each as hours from today's
		// midnight.
		Action<double, double, double> last = (c, t, f) => { g.lastGetCurrencyTime = Today(c).Ticks; g.lastGetTicketTime = Today(t).Ticks; g.lastGetFriendlyTime = Today(f).Ticks; };
		// Money from noon to noon, tickets every 3 hours, favour 07:00-19:00 and 19:00-07:00.
		last(12 - 1 / 3600.0, 9 + 1 / 3600.0, 7 - 1 / 3600.0);
		// At 12:00, money last taken at 11:59:59 is in a new window; tickets taken at 09:00:01
		// open again only at 12:00:01; favour taken at 06:59:59 in the night window is open again
		// by day.
		Assert.Equal(new[] { true, false, true }, Shop(Today(12)));
		last(12, 33 - 1 / 3600.0, 31);
		// At 11:59:59 tomorrow, money taken at noon today has not reached the next noon; tickets
		// taken at 08:59:59 reach exactly 3 hours and open; favour taken at 07:00 is in the same
		// day window.
		Assert.Equal(new[] { false, true, false }, Shop(Today(36 - 1 / 3600.0)));
		last(12, 28, 19);
		// At 06:59:59 tomorrow, tickets taken at 04:00 wait until 07:00, and favour taken at 19:00
		// is still in the same night window.
		Assert.Equal(new[] { false, false, false }, Shop(Today(31 - 1 / 3600.0)));
		last(-1, 16, 19 - 1 / 3600.0);
		// At 19:00, money taken at 23:00 yesterday has passed today's noon, tickets taken at 16:00
		// reach 3 hours, and favour taken at 18:59:59 falls in the day window before the new night
		// window.
		Assert.Equal(new[] { true, true, true }, Shop(Today(19)));

		// At 9999 favour nothing is granted and the window stays open.
		Favour.AddPurchaseFriendly(9999);
		game.Click("FreeMenu03");
		Assert.Equal(9999, Favour.GetFriendly());
		Assert.True(Interactable("FreeMenu03"));

		// Without a loaded AppLovin ad the ticket reward uses Unity Ads; a failed ad grants nothing.
		AppLovinManager.status = RewardStatus.NONE;
		int shown = Advertisement.shown.Count, ticket = g.ticket, money = g.money;
		game.Click("FreeMenu02");
		Assert.Equal(shown + 1, Advertisement.shown.Count);
		Assert.Equal(ticket + 1, g.ticket);
		Advertisement.nextResult = ShowResult.Failed;
		game.Click("FreeMenu01");
		Assert.Equal("Show Ads is failed.", Dialog);
		Assert.Equal(money, g.money);
	}

	[Fact]
	public void PastSevenPmTheTicketManagerAddsUpTo5TicketsAndRefreshesTheHeader()
	{
		Home();
		// Two tickets below the cap, with the last recovery at 18:00 yesterday so a 19:00 has
		// passed; adding up to 5 would give 10002, but the count stops at 9999 and the recovery
		// time becomes now.
		UserData.global.ticket = 9997;
		UserData.global.lastRecoveryTicketTime = DateTime.Today.AddHours(-6).Ticks;
		game.Run(600);
		Assert.Equal(9999, UserDataManager.LoadGlobal().ticket);
		Assert.Equal("9999", Text("TicketTotalNum"));
		Assert.InRange(new DateTime(UserData.global.lastRecoveryTicketTime), DateTime.Now.AddMinutes(-1), DateTime.Now);

		// A recovery is due when a 19:00 lies after the last time and at or before now: 18:59:59
		// to 19:00 counts; 10:00 to 18:59:59 does not; starting exactly at 19:00, the next one is
		// 19:00 the following day, 43 hours on.
		var day = new DateTime(2026, 5, 1);
		Assert.True(TicketManager.IsRecharge(day.AddHours(19).AddSeconds(-1), day.AddHours(19)));
		Assert.False(TicketManager.IsRecharge(day.AddHours(10), day.AddHours(19).AddSeconds(-1)));
		Assert.False(TicketManager.IsRecharge(day.AddHours(19), day.AddHours(43).AddSeconds(-1)));
		Assert.True(TicketManager.IsRecharge(day.AddHours(19), day.AddHours(43)));
	}
}
