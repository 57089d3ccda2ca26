using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Command;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Text = UnityEngine.UI.Text;
using MasterEx = CalbeTia.NovelEngine.MasterEx;

/// <summary>The scenario player (scene ScenarioMain) and the backlog (ScenarioLog) on the sample story.</summary>
public class NovelTests : IDisposable
{
	readonly Harness game = new Harness();
	/// <summary>
	/// Every Unity log message, for Asked().
	/// </summary>
	readonly List<string> log = new List<string>();
	public void Dispose() { game.Dispose(); }

	/// <summary>Starts the game with every bundle downloaded and opens a section of story 1, chapter 1, as the story button does.</summary>
	void Play(int charId, int sectionId, int line = 0, bool start = true)
	{
		if (start) game.Start();
		game.Downloaded();
		// The handler is added on each Play and appends to the same list.
		Application.logMessageReceived += (message, stack, type) => log.Add(message);
		// ScenarioMain takes its section from these static fields, so they must be set before the
		// load.
		ScenarioMainModel.charId = charId;
		ScenarioMainModel.storyId = 1;
		ScenarioMainModel.chapterId = 1;
		ScenarioMainModel.sectionId = sectionId;
		ScenarioMainModel.scenarioLine = line;
		CalbeTia.SceneManager.LoadScene("ScenarioMain");
		// Three seconds let the scene set up and show the first line.
		game.Run(3);
	}

	/// <summary>Plays rows of its own as a caller of the engine would, on the objects of the loaded ScenarioMain.</summary>
	void Run(List<string[]> rows, EventHandler onStopAutoPlay = null)
	{
		Init(rows, onStopAutoPlay);
		NovelManager.Play();
		game.Run(1);
	}

	void Init(List<string[]> rows, EventHandler onStopAutoPlay = null)
	{
		NovelManager.Initialize(new NovelManagerArgs
		{
			charId = 1, storyId = 1, chapterId = 1, sectionId = 1,
			scenarioData = rows,
			onStopAutoPlay = onStopAutoPlay,
			showUIFrame = game.Get<ScenarioMainView>("MainScript").ShowUIFrame,
			parentCanvas = new[] { game.Find("NovelEngine.Canvas"), game.Find("LayerCanvas2") },
			nameBackground = game.Find("NameBackground"),
			scenarioMask = game.Find("ScenarioMask"),
			namePlate = game.Get<Text>("NovelEngine.NamePlate"),
			messageBox = game.Get<Text>("NovelEngine.TextBox"),
			restoreMethod = new Dictionary<string, Action<string[]>> { { "キャラクター表示", CharacterEx.Restore }, { "キャラクター更新", CharacterEx.Update } },
		});
	}

	/// <summary>
	/// Splits each row on tabs; the first cell is the command.
	/// </summary>
	static List<string[]> Rows(params string[] lines) { return lines.Select(l => l.Split('\t')).ToList(); }

	/// <summary>
	/// 1.5 s after a tap is long enough for a short line to finish typing.
	/// </summary>
	void Tap(float seconds = 1.5f) { game.Click("TapScreen", seconds); }
	string Message { get { return game.Get<Text>("NovelEngine.TextBox").text; } }
	string Plate { get { return game.Get<Text>("NovelEngine.NamePlate").text; } }
	int Line { get { return NovelManager.Context.currentLine; } }
	/// <summary>
	/// A scene counts as asked for when it is loaded or when a log message names it in quotes.
	/// </summary>
	bool Asked(string scene) { return game.Scene == scene || log.Any(l => l.Contains("'" + scene + "'")); }
	/// <summary>
	/// Layers are keyed by float. The 301 layer of the restore test is CHARACTER + 1.
	/// </summary>
	static string Sprite(float layer, string child = null) { var o = LayerManager.Get(layer); return (child == null ? o : o.transform.Find(child).gameObject).GetComponent<Image>().sprite.name; }
	static string[] Playing() { return UnityEngine.Player.scenes.SelectMany(s => s.GetRootGameObjects()).SelectMany(r => r.GetComponentsInChildren<AudioSource>()).Where(a => a.isPlaying).Select(a => a.clip.name).ToArray(); }
	static bool Effect(string name) { return GameObject.Find(name).GetComponent<ParticleSystem>().isPlaying; }
	static SectionData Section(int charId, int sectionId) { return UserData.game.Character(charId).Story(1).Chapter(1).Section(sectionId); }

	[Fact]
	public void ASectionShowsItsLinesAndLayersAndEndsComplete()
	{
		game.Start();
		UserData.global.userName = "Anna";
		// start: false keeps the user name set above, which the first line inserts.
		Play(1, 1, start: false);
		Assert.Equal("Good morning, Anna.", Message);
		Assert.Equal("Alice", Plate);
		Assert.Equal("bg01", Sprite(Layer.BACKGROUND));
		Assert.Equal(new[] { "bgm01" }, Playing());

		game.Click("TapScreen", 0.5f);
		// Half a second into "This is Ben." shows only part of its 12 characters.
		Assert.InRange(Message.Length, 1, 11);
		game.Run(1);
		Assert.Equal("This is Ben.", Message);
		Assert.Equal("Ben", Plate);
		var alice = LayerManager.Get(Layer.CHARACTER + 1);
		Assert.Equal("zb_01_a", Sprite(Layer.CHARACTER + 1, "Body"));
		Assert.Equal(new Vector3(-100, 20, 0), alice.transform.localPosition);
		Assert.Equal(0.5f, alice.GetComponentInChildren<Image>().color.a);
		Tap();
		// A line under the same name plate is appended after a newline.
		Assert.Equal("This is Ben.\nHe lives next door.", Message);
		Assert.Equal("Ben", Plate);

		Tap(2);
		Assert.Equal("It starts to rain.", Message);
		Assert.Equal(new Color(1, 0, 0, 0.3f), LayerManager.Get(Layer.CHARACTER + 50).GetComponent<Image>().color);
		Assert.Equal("cut01", Sprite(Layer.CHARACTER + 60));
		Assert.Equal(new Vector3(10, 20, 0), LayerManager.Get(Layer.CHARACTER + 60).transform.localPosition);
		Assert.Equal("st01", Sprite(Layer.STEEL));
		// Showing a still also records it in the global save for character 1.
		Assert.Equal(new List<string> { "st01" }, UserDataManager.LoadGlobal().character[1].steelId);
		Assert.True(Effect("EffectRain") && Effect("EffectFire") && Effect("EffectSnow"));
		Assert.Equal(new[] { "bgm01", "se01" }, Playing().OrderBy(n => n));

		Tap(2);
		Assert.Equal("See you.", Message);
		// By here the sheet, cut, still and second character layers are gone, and the effects are
		// stopped.
		Assert.Equal(new[] { Layer.BACKGROUND, Layer.CHARACTER + 1 }, LayerManager.Layers.Keys);
		Assert.False(Effect("EffectRain") || Effect("EffectFire") || Effect("EffectSnow"));
		game.Click("TapScreen", 0.5f);
		// The message box is hidden during the scene change and back after it, with all layers and
		// sound cleared.
		Assert.Null(GameObject.Find("MessageBackground"));
		game.Run(3);
		Assert.Equal("The day goes on.", Message);
		Assert.NotNull(GameObject.Find("MessageBackground"));
		Assert.Empty(LayerManager.Layers);
		Assert.Empty(Playing());

		Tap();
		// The last tap marks the section complete in slot 0 and asks for the result scene.
		Assert.Equal(ScenarioProgress.COMPLETE, UserDataManager.LoadGame(0).Character(1).Story(1).Chapter(1).Section(1).status);
		Assert.True(Asked("ScenarioResultNormal"));
	}

	[Fact]
	public void AChoiceIsConfirmedSavedAndFollowedByTheLaterJumps()
	{
		Play(1, 2);
		Tap();
		Tap();
		// The message is blank while choices are shown.
		Assert.Equal("", Message);
		var choices = game.Find("BranchItems").GetComponentsInChildren<Button>();
		Assert.Equal(new[] { "Apples", "Bananas" }, choices.Select(b => b.GetComponentInChildren<Text>().text));
		Program.Click(choices[0].gameObject);
		game.Run(1);
		Assert.Equal("Apples", game.Get<Text>("BranchSelectText").text);
		game.Click("BranchSelectNo");
		// No closes the confirmation and keeps the choices.
		Assert.Null(GameObject.Find("BranchConfirm"));
		Program.Click(choices[1].gameObject);
		game.Click("BranchSelectYes");

		Assert.Null(GameObject.Find("BranchCanvas"));
		Assert.Null(GameObject.Find("BranchItems"));
		Assert.Equal("Bananas, then.", Message);
		// The second choice saves result 2 under "b01" and raises friendliness by 5.
		Assert.Equal(2, NovelManager.Context.Story.GetBranchResult("b01"));
		Assert.Equal(5, NovelManager.Context.uppedFriendly);
		// The scroll picture ends at y = -400 even with the mask moved.
		game.Find("ScenarioMask").transform.localPosition = new Vector3(0, 50, 0);
		Tap();
		Assert.Equal("The picture scrolls by.", Message);
		Assert.Equal(-400f, LayerManager.Get(370).transform.localPosition.y);
		Assert.Equal("Ben", Plate);
		Tap();
		Assert.Equal("You like bananas.", Message);
		Assert.Equal("Alice", Plate);
		Tap();
		Assert.Equal("I feel we are friends.", Message);
		Tap();
		Assert.Equal("Let us forget that question.", Message);
		// The saved friendliness of the story is still 0.
		Assert.Equal(0, UserDataManager.LoadGame(0).Character(1).Story(1).GetFriendly());
	}

	[Fact]
	public void TheNameScreenRefusesAShortNameAndSavesAGoodOne()
	{
		// Character 0, section 1 holds the name screen.
		Play(0, 1);
		Assert.Equal("A new town, a new life.", Message);
		Assert.Null(GameObject.Find("FirstNameField"));
		Tap();
		Assert.NotNull(GameObject.Find("NameCanvas"));
		Program.Type(game.Find("FirstNameField"), "Li");
		Program.Type(game.Find("LastNameField"), "A");
		Program.Type(game.Find("NickNameField"), "Lulu");
		game.Click("OKButton");
		// "A" has 1 character and fails the 2 to 8 rule, so nothing is saved.
		Assert.Equal("Each name must be 2 to 8 characters long.", game.Get<Text>("TextConfirm").text);
		game.Click("BtnConfirmOK");
		Assert.Equal(string.Empty, UserData.global.userName);

		// The surrounding spaces are trimmed: 4 characters.
		Program.Type(game.Find("LastNameField"), " Anna ");
		game.Click("OKButton");
		Assert.Null(GameObject.Find("NameCanvas"));
		Assert.Null(GameObject.Find("FirstNameField"));
		var saved = UserDataManager.LoadGlobal();
		// The first field saves as surName and the last as userName, which is also the name plate.
		Assert.Equal(new[] { "Li", "Anna", "Lulu" }, new[] { saved.surName, saved.userName, saved.nickName });
		Tap();
		Assert.Equal("I am Li Anna.", Message);
		Assert.Equal("Anna", Plate);
		Tap();
		Assert.Equal("Welcome, Lulu!", Message);

		// Opened again from the menu, a short name gets one notice.
		Play(1, 1);
		game.Click("MenuButton");
		game.Click("RenameButton");
		game.Click("OKButton");
		game.Click("RenameButton");
		Program.Type(game.Find("LastNameField"), "A");
		game.Click("OKButton");
		// Only one dialog scene is open, however the rename was reached.
		Assert.Single(game.Scenes, "CommonDialog");
	}

	[Fact]
	public void TheMenuSlidersTakeEffectAtOnceAndInterruptingGoesHome()
	{
		Play(1, 1);
		game.Click("MenuButton");
		Program.Slide(game.Find("SliderTextSpeed"), 0);
		Program.Slide(game.Find("SliderBGMVolume"), 0.5f);
		Program.Slide(game.Find("SliderSEVolume"), 0.7f);
		Program.Slide(game.Find("SliderTextBrightness"), 0.4f);
		Assert.Equal(0.5f, CalbeTia.AudioManager.BGM.volume);
		Assert.Equal(0.7f, CalbeTia.AudioManager.SE.volume);
		Assert.Equal(0.4f, game.Get<Text>("NovelEngine.TextBox").color.a);
		var saved = UserDataManager.LoadGlobal();
		// Slider 0 for text speed is saved as 100.
		Assert.Equal(new[] { 100f, 0.5f, 0.7f, 0.4f }, new[] { saved.textSpeed, saved.bgmVolume, saved.seVolume, saved.textAlpha });
		game.Click("MenuCloseButton");
		game.Click("TapScreen", 1f);
		// At that speed one second shows 5 to 9 characters.
		Assert.InRange(Message.Length, 5, 9);

		game.Click("MenuButton");
		game.Click("InterruptedScenarioButton");
		Assert.Equal("Are you sure to interrupt the scenario?", game.Get<Text>("TextConfirm").text);
		game.Click("BtnConfirmYes");
		Assert.True(Asked("Home"));
	}

	[Fact]
	public void ComingBackStartsAtTheSavedLineWithTheScreenRestored()
	{
		Play(1, 1);
		Tap();
		Tap();
		Tap(2);
		// Three taps leave the saved line at 17, the line with the rain.
		Assert.Equal(17, UserDataManager.LoadGame(0).Character(1).line);

		game.Start();
		var slot = UserData.game.character[UserData.game.latestCharId];
		// A fresh start resumes from the latest character's slot, as the story button does.
		Play(UserData.game.latestCharId, slot.sectionId, slot.line, start: false);
		Assert.Equal("It starts to rain.", Message);
		Assert.NotNull(GameObject.Find("MessageBackground"));
		Assert.NotNull(GameObject.Find("LogButton"));
		Assert.Equal(new[] { 1f, 301, 302, 350, 360, 501 }, LayerManager.Layers.Keys);
		Assert.Equal("bg01", Sprite(Layer.BACKGROUND));
		Assert.Equal("zb_01_a", Sprite(301, "Body"));
		Assert.Equal(new Vector3(-100, 20, 0), LayerManager.Get(301).transform.localPosition);
		Assert.Equal(0.5f, LayerManager.Get(301).GetComponentInChildren<Image>().color.a);
		Assert.Equal("zb_01_b_smile", Sprite(302, "Face"));
		Assert.Equal(new Color(1, 0, 0, 0.3f), LayerManager.Get(350).GetComponent<Image>().color);
		Assert.Equal("cut01", Sprite(360));
		Assert.Equal("st01", Sprite(501));
		Assert.True(Effect("EffectRain") && Effect("EffectFire") && Effect("EffectSnow"));
		Assert.Equal(10f, GameObject.Find("EffectRain").GetComponent<ParticleSystem>().emission.rateOverTime.constant);
		Assert.Equal(new[] { "bgm01" }, Playing());

		Play(1, 2, 14, start: false);
		Assert.Equal("The picture scrolls by.", Message);
		Assert.Equal("zb_01_e1_1", Sprite(370, "TopImage"));
		Assert.Equal(-400f, LayerManager.Get(370).transform.localPosition.y);
		Play(1, 2, 19, start: false);
		Assert.Equal("You like apples.", Message);
		Assert.False(LayerManager.Contains(370));
		// Under a culture whose decimal mark is a comma, "0.3" must still read as 0.3.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		CalbeTia.NovelEngine.Util.Sheet.Restore(new[] { "シート表示", "50", "1/0/0/0.3" });
		Assert.Equal(new Color(1, 0, 0, 0.3f), LayerManager.Get(350).GetComponent<Image>().color);
	}

	[Fact]
	public void TheBacklogListsTheReadLinesNewestFirst()
	{
		game.Start();
		UserData.global.userName = "Anna";
		Play(1, 1, start: false);
		Tap();
		Tap();
		game.Click("LogButton");
		Assert.Equal(new[] { "ScenarioMain", "ScenarioLog" }, game.Scenes);
		var nodes = game.Find("Content").transform.Cast<Transform>().ToList();
		Assert.Equal(new[] { "HistoryNode-8", "HistoryNode-7", "HistoryNode-5" }, nodes.Select(n => n.name));
		Assert.Equal(1f, game.Get<ScrollRect>("HistoryList").verticalNormalizedPosition);
		Assert.Equal(new[] { "Ben", "Ben", "Alice" }, nodes.Select(n => n.Find("NamePlate").GetComponent<Text>().text));
		Assert.Equal("Good morning, Anna.", nodes[2].Find("Message").GetComponent<Text>().text);

		game.Click("BackButton");
		Assert.Equal(new[] { "ScenarioMain" }, game.Scenes);
	}

	[Fact]
	public void AutoForwardAndRewindReportWhereTheyStop()
	{
		Play(1, 1);
		Tap();
		Tap();
		Play(1, 1, start: false);
		int stops = 0;
		Run(ScenarioMainModel.scenarioData, (s, e) => stops++);
		Assert.Equal(5, Line);

		NovelManager.ForwardStart();
		game.Run(1);
		Assert.Equal(1, stops);
		Assert.Equal(8, Line);
		Assert.Equal(PlayMode.NORMAL, NovelManager.PlayMode);

		Assert.False(NovelManager.ValidateAutoPlay());
		NovelManager.AutoStart();
		for (int i = 0; i < 300 && Message != "It starts to rain."; i++) UnityEngine.Player.Step();
		// Stopping auto play by hand does not report a stop.
		NovelManager.AutoStop();
		game.Run(1);
		Assert.Equal(18, Line);
		Assert.Equal(1, stops);

		var shown = new List<string>();
		NovelManager.RewindStart();
		for (int i = 0; i < 300 && stops < 2; i++)
		{
			if (Message != "" && (shown.Count == 0 || shown.Last() != Message)) shown.Add(Message);
			UnityEngine.Player.Step();
		}
		// No user name is set in this test, so the first line reads "Good morning, .".
		Assert.Equal(new[] { "It starts to rain.", "He lives next door.", "This is Ben.", "Good morning, ." }, shown);
		Assert.Equal(0, Line);
		Assert.DoesNotContain(LayerManager.Layers.Keys, k => k > Layer.CHARACTER + 2);

		Run(Rows("テキスト\t\tA.", "トランジション002\t0.3", "トランジション002\t0", "テキスト\t\tB."));
		NovelManager.Context.AddReadLine(3);
		NovelManager.ForwardStart();
		game.Run(2);
		Assert.Equal("B.", Message);
		Assert.False(LayerManager.Contains(Layer.TRANSITION));
	}

	[Fact]
	public void FriendlinessJumpsPickTheRangeThatHoldsTheStorysFriendliness()
	{
		Play(1, 2);
		var context = NovelManager.Context;
		// Row 23 is the friendliness jump of section 2.
		string[] friendlyJump = context.scriptData[23];
		Assert.Equal(24, FriendlyJump.GetLine(context, friendlyJump));
		context.Story.SetBranchResult("b01", 2);
		// A branch result counts toward friendliness only while its status is on.
		Assert.Equal(27, FriendlyJump.GetLine(context, friendlyJump));
		context.Story.SetBranchStatus("b01", false);
		Assert.Equal(24, FriendlyJump.GetLine(context, friendlyJump));
		context.Story.AddPurchaseFriendly(5);
		// 5 bought friendliness falls in the range that jumps to 27. At 1005 no range holds it and
		// the call throws.
		Assert.Equal(27, FriendlyJump.GetLine(context, friendlyJump));
		context.Story.AddPurchaseFriendly(1000);
		Assert.ThrowsAny<Exception>(() => FriendlyJump.GetLine(context, friendlyJump));
	}

	[Fact]
	public void OnlyLinesShownInNormalPlayAreMarkedRead()
	{
		Play(1, 1);
		Tap();
		Tap();
		Assert.Equal(new[] { 5, 7, 8 }, UserDataManager.LoadGame(0).Character(1).Story(1).Chapter(1).Section(1).readLines.lines);

		Play(1, 1, 17);
		Assert.Equal(new[] { 5, 7, 8, 17 }, Section(1, 1).readLines.lines);
		Play(1, 1, start: false);
		Assert.True(NovelManager.ValidateAutoPlay());
		// The row's read line is stored under the context's character 1, not the model's 0.
		ScenarioMainModel.charId = 0;
		Run(Rows("テキスト\t\tHi."));
		Assert.Contains(0, Section(1, 1).readLines.lines);
	}

	[Fact]
	public void ANamePlateLineShowsItsNameOrNone()
	{
		Play(1, 1);
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// The wait of 0.5 must parse under a comma-decimal culture. An empty name plate clears the
		// name and hides its image.
		Run(Rows("UI表示", "ネームプレート\tchara02", "ウェイト\t1", "ネームプレート\t", "ウェイト\t0.5", "テキスト\t\tHi."));
		Assert.Equal("Ben", Plate);
		game.Run(1);
		Assert.Equal("", Plate);
		Assert.Equal(0f, NovelManager.NameImage.color.a);
		Assert.Equal("Hi.", Message);
	}

	[Fact]
	public void ACharacterUpdateEndsAlthoughTheNamePlateStillFades()
	{
		Play(1, 1);
		Run(Rows("UI表示", "キャラクター表示\tzb_01_a\tl\t\t0", "キャラクター表示\tzb_01_a\tl\tzb_01_b_smile\t0", "キャラクター表示\tzb_01_b\tr\t\t0", "テキスト\tchara01\tHi.", "キャラクター更新\t1\t1/0.5/0.05", "テキスト\tchara02\tHello."));
		// Two rows on the same position share a body layer and add a face layer: 301, 302 and 303.
		Assert.Equal(new[] { 301f, 302, 303 }, LayerManager.Layers.Keys);
		Tap(0.5f);
		Assert.Equal(0.5f, LayerManager.Get(301).GetComponentInChildren<Image>().color.a);
		// The update is done and the text advances while the name plate is still fading.
		Assert.Equal("Hello.", Message);
	}

	[Fact]
	public void TheTableParsersSkipCommentsAndRefuseBrokenTables()
	{
		game.Start();
		// Comment and blank lines are dropped, a trailing space is trimmed and a literal \n
		// becomes a newline.
		Assert.Equal(new[] { new[] { "テキスト", "", "One\nTwo" } }, MasterEx.Util.ParseTSV("# note\r\n\r\nテキスト\t\tOne\\nTwo \r\n"));
		// A duplicate key throws.
		Assert.Throws<Exception>(() => Loader.TSVToDictionary(new[] { "b01\t1", "b01\t2" }));
		Assert.Empty(Loader.IndexedTab("data", "missing"));
		Assert.Equal("Alice", Name.GetText("chara01", SystemLanguage.English));
		// An unknown name key comes back unchanged.
		Assert.Equal("nobody", Name.GetText("nobody", SystemLanguage.English));
		Assert.Equal(new[] { "1", "0/0/2", "0/0/0", "Chapter1|Neighbours" }, Master.LoadStory(1, 1)[0]);
		Assert.Equal(2, MasterEx.Chapter.Get(1, 1, 1, 1).Next());
		Assert.Throws<UnityException>(() => MasterEx.Chapter.Get(1, 1, 1, 9));

		var context = new Context(1, 1, 1, 1, Rows("NULL"), UserData.game.character[1]);
		// An unknown command yields a Null command and does not throw.
		Assert.IsType<Null>(CommandFactory.Create(context, "雷表示", new[] { "雷表示" }, null));
		Assert.Throws<UnityException>(() => CommandFactory.Create(context, "テキスト", new[] { "テキスト", "chara01" }, null).Validate());
		Assert.Throws<UnityException>(() => CommandFactory.Create(context, "SE再生", new[] { "SE再生", "se01" }, null).Validate());
		// A duplicate label throws when the context is built.
		Assert.Throws<UnityException>(() => new Context(1, 1, 1, 1, Rows("ラベル\ta", "ラベル\ta"), UserData.game.character[1]));
	}
}
