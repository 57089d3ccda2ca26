/*
 * Drives the whole game through a test harness to check story navigation, result screens, the
 * gallery, the review prompt and the back key. Each test starts a game, marks sections complete in
 * live user data and sets static model fields that the scenes read on load. It then loads scenes
 * by name, clicks named UI objects and advances simulated time. Assertions cover the scene stack,
 * texts, sprites and button states, plus data reloaded from storage to prove that an action was
 * saved.
 */
using System;
using System.Linq;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using MasterEx = CalbeTia.NovelEngine.MasterEx;

/// <summary>Story navigation and results: progress list, chapter select, result screens, gallery, review, back key.</summary>
public class StoryTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets a fresh harness, and Dispose
	/// tears it down afterwards.
	/// </summary>
	readonly Harness game = new Harness();
	public void Dispose() { game.Dispose(); }

	/// <summary>Starts the game with every bundle at hand and today's login bonus already taken.</summary>
	void Begin(params int[][] complete)
	{
		game.Start();
		game.Downloaded();
		// Each pair is a chapter id and a section id of story 1 of character 1. The status is
		// changed in live data only and is not saved, so assertions on Saved see it only after the
		// game itself saves.
		foreach (var s in complete) Section(s[0], s[1]).status = ScenarioProgress.COMPLETE;
	}

	/// <summary>
	/// Loading a scene does not process it by itself. Run advances the harness by the given seconds
	/// so the scene's start-up and transitions finish before anything is asserted.
	/// </summary>
	void Open(string scene, float seconds = 2)
	{
		CalbeTia.SceneManager.LoadScene(scene);
		game.Run(seconds);
	}

	/// <summary>Plays a section of story 1 to its end, from the given line.</summary>
	void Finish(int chapterId, int sectionId, int line = 0)
	{
		// The scenario scene reads these static fields when it loads, so they must be set before
		// Open. A nonzero line lets a test start near a section's end.
		ScenarioMainModel.charId = 1;
		ScenarioMainModel.storyId = 1;
		ScenarioMainModel.chapterId = chapterId;
		ScenarioMainModel.sectionId = sectionId;
		ScenarioMainModel.scenarioLine = line;
		Open("ScenarioMain", 3);
		// Taps up to 12 times, 1.5 seconds apart, and stops as soon as the scene changes. The cap
		// ends the loop even if the scenario never leaves ScenarioMain.
		for (int i = 0; i < 12 && game.Scene == "ScenarioMain"; i++) game.Click("TapScreen", 1.5f);
		// The extra second lets the scene that follows the scenario finish loading.
		game.Run(1);
	}

	/// <summary>The result screen of a finished section of story 1, as the scenario's end opens it.</summary>
	void Result(string screen, int chapterId, int sectionId)
	{
		// Opens a result scene directly, without playing the scenario. The name is built by
		// appending, so "Normal" opens ScenarioResultNormal.
		ScenarioResultBaseModel.charId = 1;
		ScenarioResultBaseModel.chapterId = chapterId;
		ScenarioResultBaseModel.sectionId = sectionId;
		Open("ScenarioResult" + screen);
	}

	/// <summary>
	/// Reads live in-memory data, while Saved reloads save slot 0 from storage; comparing the two
	/// shows whether an action was persisted.
	/// </summary>
	static SectionData Section(int chapterId, int sectionId) { return UserData.game.Character(1).Story(1).Chapter(chapterId).Section(sectionId); }
	static SectionData Saved(int chapterId, int sectionId) { return UserDataManager.LoadGame(0).Character(1).Story(1).Chapter(chapterId).Section(sectionId); }
	static StoryData Story { get { return UserData.game.Character(1).Story(1); } }
	string Text(string name) { return game.Get<Text>(name).text; }
	/// <summary>
	/// Treats both a null result and an exception from Find as the object being absent.
	/// </summary>
	bool Active(string name) { try { return game.Find(name) != null; } catch (Exception) { return false; } }
	/// <summary>
	/// Null when the CommonDialog scene is not loaded, so a missing dialog fails the comparison
	/// instead of reading stale text.
	/// </summary>
	string Dialog { get { return game.Scenes.Contains("CommonDialog") ? Text("TextConfirm") : null; } }
	/// <summary>
	/// Buttons under the Content object, in hierarchy order; the list assertions depend on that
	/// order.
	/// </summary>
	Button[] List { get { return game.Find("Content").GetComponentsInChildren<Button>(); } }

	[Fact]
	public void ChapterSelectReplaysForTicketsBuysForMoneyAndGoesBack()
	{
		Begin(new[] { 1, 1 }, new[] { 1, 2 }, new[] { 1, 2001 }, new[] { 3, 1 });
		Open("Home");
		game.Click("MenuButton");
		game.Click("ScenarioProgressButton");
		game.Click("Chapter1 Neighbours");
		Assert.Equal(new[] { "Section1 Morning", "Section2 A question", "Section3 Apples", "Section4 Bananas" }, List.Select(b => b.GetComponentInChildren<Text>().text));

		// The price is 2, so 1 is too little. After raising money to 5, the purchase leaves 3,
		// checked both in saved data and in the on-screen amount.
		UserData.global.money = 1;
		game.Click("Section3 Apples");
		Assert.Equal("Unlock this section for 2 currency?", Text("ExchangeText"));
		game.Click("ExchangeYesButton");
		Assert.Equal("You have not currency enough.", Dialog);
		game.Click("BtnConfirmOK");
		UserData.global.money = 5;
		game.Click("ExchangeYesButton");
		Assert.Equal("Section has been opened.", Dialog);
		Assert.Equal(3, UserDataManager.LoadGlobal().money);
		Assert.Equal(ScenarioProgress.COMPLETE, Saved(1, 3).status);
		Assert.Equal("3", Text("MoneyAmount"));
		game.Click("BtnConfirmOK");

		game.Click("BtnBack");
		Assert.Equal("ScenarioProgress", game.Scene);
		game.Click("Chapter1 Neighbours");
		UserData.global.ticket = 0;
		game.Click("Section1 Morning");
		Assert.Equal("Not Much tickets.", Dialog);
		game.Click("BtnConfirmOK");
		UserData.global.ticket = 2;
		game.Click("Section1 Morning");
		Assert.Equal(1, UserDataManager.LoadGlobal().ticket);
		Assert.Equal("ScenarioMain", game.Scene);
		Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { ScenarioMainModel.charId, ScenarioMainModel.storyId, ScenarioMainModel.chapterId, ScenarioMainModel.sectionId, ScenarioMainModel.scenarioLine });
	}

	[Fact]
	public void ASectionEndsOnTheNormalResultWhoseNextSectionPlaysForATicket()
	{
		Begin();
		// Three tickets go into the section, and taking the next scenario spends one, leaving 2.
		UserData.global.ticket = 3;
		Finish(1, 3);

		Assert.Equal(new[] { "ScenarioResultNormal", "FooterMenu", "HeaderMenu" }, game.Scenes);
		Assert.Equal("Background_01", game.Get<Image>("BackgroundNormal").sprite.name);
		Assert.Equal("Next: Chapter2 Section1 The day", Text("NextChapterText"));
		// Only the first three of the five story point images are enabled here.
		Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(i => game.Get<Image>("StoryPoint" + i).enabled));
		Assert.False(Active("AddStoryMoneyButton") || Active("AddMoneyRewardButton"));
		Assert.False(game.Get<Button>("StoryButton").interactable);
		game.Click("NextScenarioButton", 3);

		Assert.Equal("ScenarioMain", game.Scene);
		Assert.Equal(2, UserDataManager.LoadGlobal().ticket);
		Assert.Equal(new[] { 1, 2, 1 }, new[] { ScenarioMainModel.charId, ScenarioMainModel.chapterId, ScenarioMainModel.sectionId });
		Assert.Equal("Which way now?", game.Get<Text>("NovelEngine.TextBox").text);
	}

	[Fact]
	public void EachFinishedSectionLeadsToTheScreenThatItsConditionsName()
	{
		Begin();
		var question = MasterEx.Chapter.Get(1, 1, 1, 2);
		// Next picks the following section from a friendliness value: 0 and 4 give section 3,
		// while 5 and 999 give 2001. A value of 1000 throws.
		Assert.Equal(new[] { 3, 3, 2001, 2001 }, new[] { 0, 4, 5, 999 }.Select(f => question.Next(f)));
		Assert.Throws<UnityException>(() => question.Next(1000));
		Assert.Equal(new[] { 2, 0, 1, 3 }, new[] { question.GetNextCount(), MasterEx.Chapter.Get(1, 1, 1, 3).GetNextCount(), MasterEx.Story.Get(1, 1, 1).GetNextCount(), MasterEx.Story.Get(1, 1, 2).GetNextCount() });

		// Starting at a late line means only a few taps reach the end.
		Finish(1, 1, 34);
		Assert.Equal("ScenarioResultNormal", game.Scene);
		Assert.Equal("Next: Chapter1 Section2 A question", Text("NextChapterText"));

		Finish(1, 2, 33);
		Assert.Equal("ScenarioResultSelect", game.Scene);
		Assert.Equal(new[] { "0", "5", "0", "0" }, new[] { "currentFriendlyHR", "HappyNeedFriendly", "currentFriendlyNR", "NormalNeedFriendly" }.Select(Text));
		Assert.False(Active("HappyScenarioButton"));
		Assert.False(game.Get<Button>("StoryButton").interactable);

		Finish(1, 2001);
		// Finishing section 2001 also loads the Review scene, and saves the review status as
		// VIEWON together with the current app version.
		Assert.Equal(new[] { "ScenarioResultNormal", "FooterMenu", "HeaderMenu", "Review" }, game.Scenes);
		Assert.Equal(ReviewStatuses.VIEWON, UserDataManager.LoadGlobal().reviewStatus);
		Assert.Equal(AppConfig.version, UserDataManager.LoadGlobal().reviewVersion);

		Finish(2, 1);
		Assert.Equal("ScenarioResultEnding", game.Scene);
		Finish(3, 1);
		Assert.Equal("Home", game.Scene);
		// Four sections were finished in this test, and each one counts once toward the saved view
		// count.
		Assert.Equal(4, UserDataManager.LoadGlobal().storyViewCount);
	}

	[Fact]
	public void ThePrologueLeadsToTheFirstSectionWithoutATicket()
	{
		Begin();
		UserData.global.ticket = 0;
		// The prologue's next scenario costs nothing: the ticket count stays 0 after moving on to
		// chapter 1 section 1.
		ScenarioMainModel.SetPrologue();
		ScenarioMainModel.scenarioLine = 6;
		Open("ScenarioMain", 3);
		game.Click("TapScreen", 3);

		Assert.Equal("Background_00", game.Get<Image>("BackgroundNormal").sprite.name);
		Assert.Equal("ReadNextStoryPrologueButton", game.Get<Image>("NextScenarioButton").sprite.name);
		Assert.Equal("Next: Chapter1 Section1 Morning", Text("NextChapterText"));
		game.Click("NextScenarioButton", 3);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { ScenarioMainModel.charId, ScenarioMainModel.chapterId, ScenarioMainModel.sectionId });
		Assert.Equal(0, UserData.global.ticket);
	}

	[Fact]
	public void WithoutTicketsTheNormalResultOffersTheHeaderDialogsAndARewardedAd()
	{
		Begin();
		// With no tickets the next button is hidden and the add buttons are offered instead.
		UserData.global.ticket = 0;
		Result("Normal", 1, 1);
		Assert.False(Active("NextScenarioButton"));
		Assert.Equal("AddStoryMoneyButton", game.Get<Image>("AddStoryMoneyButton").sprite.name);
		game.Click("AddStoryMoneyButton");
		Assert.True(Active("DialogTicketAdd"));
		game.Click("TicketAddCloseButton");

		game.Click("AddMoneyRewardButton");
		Assert.Equal("Do you really going to\nshow ADS for currency?", Dialog);
		game.Click("BtnConfirmYes");
		Assert.Equal("You got currency.", Dialog);
		game.Click("BtnConfirmOK");
		var saved = UserDataManager.LoadGlobal();
		// Watching the ad grants one ticket and counts one view. The next button then appears and
		// the ad button disappears.
		Assert.Equal(new[] { 1, 1 }, new[] { saved.ticket, saved.adsViewCount });
		Assert.True(Active("NextScenarioButton"));
		Assert.False(Active("AddMoneyRewardButton"));

		UserData.global.ticket = 0;
		UserData.global.money = 0;
		// With three views counted at the current time, the ad button stays hidden and the add
		// button switches to the money purchase sprite.
		UserData.global.adsViewCount = 3;
		UserData.global.adsViewTime = DateTime.UtcNow.Ticks;
		Result("Normal", 1, 1);
		Assert.Equal("PurchaseMoneyButton", game.Get<Image>("AddStoryMoneyButton").sprite.name);
		Assert.False(Active("AddMoneyRewardButton"));
		game.Click("AddStoryMoneyButton");
		Assert.True(Active("DialogMoneyAdd"));

		// A last view a day earlier resets the view count to 0 in live data and shows the ad
		// button again.
		UserData.global.adsViewTime = DateTime.UtcNow.AddDays(-1).Ticks;
		Result("Normal", 1, 1);
		Assert.True(Active("AddMoneyRewardButton"));
		Assert.Equal(0, UserData.global.adsViewCount);
	}

	[Fact]
	public void TheSelectResultOpensTheHappyRouteOnceFriendlinessReachesItsNeed()
	{
		Begin();
		// Starting from 2, the exchange brings friendliness to 5, which matches the happy need, so
		// the happy button appears and the add button disappears.
		Story.AddPurchaseFriendly(2);
		Result("Select", 1, 2);
		Assert.Equal("Background_select", game.Get<Image>("BackgroundSelect").sprite.name);
		Assert.False(Active("HappyScenarioButton"));
		game.Click("AddStoryMoneySelectButton");
		game.Click("FavorAddExchangeButton");
		game.Click("BtnConfirmYes");
		game.Click("BtnConfirmOK");
		game.Click("FavorAddCloseButton");

		Assert.Equal("5", Text("currentFriendlyHR"));
		Assert.False(Active("AddStoryMoneySelectButton"));
		game.Click("HappyScenarioButton", 3);
		Assert.Equal(2001, ScenarioMainModel.sectionId);
		// Each route choice spends one ticket: the happy route leaves 4 and the normal route then
		// leaves 3.
		Assert.Equal(4, UserDataManager.LoadGlobal().ticket);

		Result("Select", 1, 2);
		game.Click("NormalScenarioButton", 3);
		Assert.Equal(3, ScenarioMainModel.sectionId);
		Assert.Equal(3, UserDataManager.LoadGlobal().ticket);
		Assert.Equal("Apples it is.", Text("NovelEngine.TextBox"));
	}

	[Fact]
	public void TheEndingsOpenAtTheirThresholdsAndPlayTheirChapterForATicket()
	{
		Begin();
		// The needs are 20, 10 and 0. For example, 9 shows only the normal end plus the add-money
		// button, while 10 adds the happy end. The loop leaves friendliness at 20, so the super
		// happy end is available for the click that follows.
		foreach (var f in new[] { 0, 9, 10, 20 })
		{
			Story.purchaseFriendly = f;
			Result("Ending", 2, 1);
			Assert.Equal(new[] { "20", "10", "0" }, new[] { "SuperHappyEndNeedFriendly", "HappyEndNeedFriendly", "NormalEndNeedFriendly" }.Select(Text));
			Assert.Equal(f.ToString(), Text("currentFriendlyHE"));
			Assert.Equal(new[] { f >= 20, f >= 10, true }, new[] { "SuperHappyEndButton", "HappyEndButton", "NormalEndButton" }.Select(Active));
			Assert.Equal(f < 10, Active("AddStoryMoneyEndButton"));
		}
		game.Click("SuperHappyEndButton", 3);
		Assert.Equal(new[] { 5, 1 }, new[] { ScenarioMainModel.chapterId, ScenarioMainModel.sectionId });
		Assert.Equal(4, UserDataManager.LoadGlobal().ticket);

		UserData.global.ticket = 0;
		Result("Ending", 2, 1);
		// With no tickets, the click raises a UnityException, wrapped as the inner exception of
		// what Program.Click throws. One more second lets the refusal dialog appear.
		Assert.IsType<UnityException>(Record.Exception(() => Program.Click(game.Find("NormalEndButton"))).InnerException);
		game.Run(1);
		Assert.Equal("Not Much tickets.", Dialog);
	}

	[Fact]
	public void SectionsOpenWhenCompleteAndCanBeBoughtUpToTheHighestReached()
	{
		// With only section 1 complete, only the first button is interactable.
		Begin(new[] { 1, 1 });
		Open("ChapterSelect");
		Assert.Equal(new[] { true, false, false, false }, List.Select(b => b.interactable));

		// Marking section 2001 OPEN makes all four buttons interactable. A section that is not
		// complete opens the exchange dialog instead of playing.
		Section(1, 2001).status = ScenarioProgress.OPEN;
		Open("ChapterSelect");
		Assert.Equal(new[] { true, true, true, true }, List.Select(b => b.interactable));
		game.Click("Section4 Bananas");
		Assert.True(Active("ExchangeDialog"));
		game.Click("ExchangeNoButton");

		// Restarting with section 3 complete enables the first three buttons, and a complete
		// section plays directly.
		Begin(new[] { 1, 1 }, new[] { 1, 3 });
		Open("ChapterSelect");
		Assert.Equal(new[] { true, true, true, false }, List.Select(b => b.interactable));
		game.Click("Section3 Apples", 3);
		Assert.Equal("ScenarioMain", game.Scene);
	}

	[Fact]
	public void TheGalleryUnlocksTheStillsSeenMasksTheOthersAndShowsOneFullSize()
	{
		Begin();
		// Adds a still id to character 1's seen list. The gallery then shows it unmasked, while
		// unseen thumbnails carry the mosaic material.
		UserData.global.character[1].steelId.Add("st01");
		Open("Home");
		game.Click("MenuButton");
		game.Click("AlbumButton");

		Assert.Equal("Gallery", game.Scene);
		var thumb = game.Get<Image>("Thumbnail11");
		Assert.Equal("st01", thumb.sprite.name);
		Assert.Null(thumb.material);
		Assert.Equal("MosaicMaterials", game.Get<Image>("Thumbnail12").material.name);
		Assert.False(game.Get<Button>("LeftArrow").interactable);
		game.Click("RightArrow");
		Assert.Equal("st07", game.Get<Image>("Thumbnail11").sprite.name);
		Assert.False(Active("Thumbnail02"));
		game.Click("LeftArrow");
		game.Click("Thumbnail02");
		// Clicking a thumbnail that has not been seen does not open the full-size view.
		Assert.False(Active("Steel"));

		game.Click("Thumbnail01");
		Assert.Equal("st01", game.Get<Image>("Steel").sprite.name);
		// The full-size view unloads the header and footer scenes, and tapping it reloads them.
		Assert.Equal(new[] { "Gallery" }, game.Scenes);
		game.Click("Steel");
		Assert.False(Active("Steel"));
		Assert.Equal(new[] { "Gallery", "HeaderMenu", "FooterMenu" }, game.Scenes);
	}

	[Fact]
	public void CharacterPageReviewAndDebugToolsDoTheirWork()
	{
		Begin();
		Open("Home");
		game.Click("MenuButton");
		game.Click("CharacterIntroductionButton");
		Assert.Equal("CharacterIntroduction", game.Scene);
		game.Click("BackButton");
		Assert.Equal("Home", game.Scene);

		// Each choice saves its review status and unloads the Review scene. Only one store page is
		// recorded as opened across all three choices.
		foreach (var choice in new[] { Tuple.Create("ReviewLaterButton", ReviewStatuses.LATEVIEW), Tuple.Create("ReviewNoThanksButton", ReviewStatuses.VIEWOFF), Tuple.Create("ReviewRateThisAppButton", ReviewStatuses.VIEWOFF) })
		{
			CalbeTia.SceneManager.LoadScene("Review", false, LoadSceneMode.Additive);
			game.Run(1);
			Assert.Equal("ReviewLaterButton", game.Get<Image>("ReviewLaterButton").sprite.name);
			game.Click(choice.Item1);
			Assert.Equal(choice.Item2, UserDataManager.LoadGlobal().reviewStatus);
			Assert.DoesNotContain("Review", game.Scenes);
		}
		Assert.Equal(new[] { "market://details?id=" + Application.bundleIdentifier }, Application.openedUrls);

		game.Click("DebugResource");
		foreach (var button in new[] { "ResourceUnload", "ExecGC", "DumpAssetBundles", "DumpSingleton" }) game.Click(button);
		// After the debug tools run, the footer bundle is no longer in the loaded bundle table.
		Assert.DoesNotContain("ui/footermenu", CalbeTia.AssetBundleManager.LoadedAssetBundles.Keys);
		game.Click("BackButton");
		Assert.Equal("Home", game.Scene);
	}

	[Fact]
	public void TheProgressListOpensAReachedChapterAndTheBackKeyReturnsAsTheHistoryRecords()
	{
		Begin(new[] { 1, 1 });
		Open("Home");
		game.Click("MenuButton");
		game.Click("ScenarioProgressButton");
		Assert.Equal("ScenarioProgress", game.Scene);
		Assert.Equal(new[] { "Chapter1\r\nNeighbours", "Chapter2\r\nChoices", "Ending\r\nFriends", "Ending\r\nClose", "Ending\r\nTogether" },
			List.Select(b => b.GetComponentInChildren<Text>().text));
		// Only chapter 1 is reached, so it is the only interactable button in the progress list.
		Assert.Equal(new[] { true, false, false, false, false }, List.Select(b => b.interactable));
		Assert.Equal("storymenu", List[0].GetComponentInChildren<Image>().sprite.name);
		game.Click("Chapter1 Neighbours");
		Assert.Equal("ChapterSelect", game.Scene);
		Assert.Equal(1, ChapterSelectModel.chapterId);
		// The back key follows the screen history: ChapterSelect goes to ScenarioProgress, and
		// that goes to Home.
		Back();
		Assert.Equal("ScenarioProgress", game.Scene);
		Back();
		Assert.Equal("Home", game.Scene);

		// When the history names one of these screens, Back leaves the scene at Home and the
		// recorded view name unchanged.
		foreach (var screen in new[] { "Initialize", "Title", "Download", "Eula", "TermsOfService", "PrivacyPolicy" })
		{
			ScreenHistory.currentViewName = screen;
			Back();
			Assert.Equal("Home", game.Scene);
			Assert.Equal(screen, ScreenHistory.currentViewName);
		}
	}

	/// <summary>
	/// Simulates the device back key, then runs two seconds so the resulting scene change
	/// completes.
	/// </summary>
	void Back()
	{
		Program.Back();
		game.Run(2);
	}
}
