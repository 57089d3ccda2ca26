/*
 * Checks the game's start through a Harness: the bundles copied from StreamingAssets into the data
 * folder, the starting money and tickets, and the clock taken from NTP. It also checks the English
 * terms screen with its web view, the disagree dialog, agreement stored as today's date so later
 * starts skip to Title and copy nothing, and saved data that outlives a restart.
 */
using System;
using System.IO;
using System.Linq;
using CalbeTia.NovelEngine.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start: bundles copied, player data loaded, the terms screen.</summary>
public class StartTests : IDisposable
{
	readonly Harness game = new Harness();
	public void Dispose() { game.Dispose(); }

	/// <summary>
	/// Bundles the first start places under AssetBundles in the data folder.
	/// </summary>
	static readonly string[] seeded = { "ui/common", "ui/title", "ui/download", "ui/eula_fra", "ui/eula_eng", "sound/start", "sound/top", "data" };

	[Fact]
	public void FirstStartCopiesTheBundlesAndShowsTheTerms()
	{
		game.Start();

		foreach (var bundle in seeded)
			Assert.True(File.Exists(Path.Combine(game.data, "AssetBundles", bundle)), bundle);
		Assert.Equal(5, UserData.global.money);
		Assert.Equal(5, UserData.global.ticket);
		Assert.InRange((DateTime.Now - CalbeTia.Net.NTP.utcTime).TotalSeconds, -60, 60);
		Assert.Equal("Eula", game.Scene);
		Assert.Equal("AgreeButton_eng", game.Get<Image>("AgreeButton").sprite.name);
		Assert.Equal("PrivacyTitle_eng", game.Get<Image>("PrivacyTitle").sprite.name);
		var web = game.Get<WebViewObject>("WebViewObject");
		Assert.True(web.visibility);
		Assert.Contains("/eng/privacy.html", web.url);

		// A listed file that StreamingAssets lacks is not written, so a later start tries it again.
		game.Get<SceneMain>("MainScript").StartCoroutine(CalbeTia.AssetBundleManager.InitializeStreamingAsset(new[] { "ui/none" }, null));
		game.Run(0.1f);
		Assert.False(File.Exists(Path.Combine(game.data, "AssetBundles", "ui", "none")));
	}

	[Fact]
	public void DisagreeShowsTheDialogWhoseButtonsCloseOrQuit()
	{
		game.Start();
		var web = game.Get<WebViewObject>("WebViewObject");
		// Disagree hides the web view; Button01 closes the dialog and shows the view again, and
		// Button02 requests a quit.
		game.Click("DisagreeButton");

		Assert.False(web.visibility);
		Assert.Equal("You need to agree to the terms to play.\nDo you want to quit the game?", game.Get<Text>("Message").text);
		game.Click("Button01");
		Assert.Null(GameObject.Find("Dialog"));
		Assert.True(web.visibility);

		game.Click("DisagreeButton");
		game.Click("Button02");
		Assert.True(UnityEngine.Player.quitRequested);
	}

	[Fact]
	public void AgreeStoresTodayAndAStartWithTheTermsAgreedGoesToTheTitleAndCopiesNothingAgain()
	{
		game.Start();
		game.Click("AgreeButton");
		// Agreeing stores today as a yyyyMMdd number under terms, and the game moves on to Title.
		Assert.Equal(int.Parse(DateTime.Now.ToString("yyyyMMdd")), PlayerPrefs.GetInt("terms", 0));
		Assert.Equal("Title", game.Scene);
		var copied = Path.Combine(game.data, "AssetBundles", "ui", "common");
		// The changed bytes survive the second start, which shows the bundle is not copied again.
		File.WriteAllBytes(copied, new byte[] { 1, 2, 3 });

		game.Start();

		Assert.Equal("Title", game.Scene);
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(copied));
	}

	[Fact]
	public void SavedDataSurvivesARestart()
	{
		game.Start();
		UserData.global.money = 42;
		UserData.SaveGlobal();
		var saved = Directory.GetFiles(Path.Combine(game.data, "gamedata"), "*", SearchOption.AllDirectories);
		Assert.NotEmpty(saved);
		// Save files exist, but none contains the text money.
		Assert.DoesNotContain(saved, f => File.ReadAllText(f).Contains("money"));

		game.Start();

		Assert.Equal(42, UserData.global.money);
	}
}
