/*
 * Checks the title flow: accepting the agreement, the title art and music, the terms and privacy
 * web views, and the download of asset bundles from a local CDN folder into the game's data
 * folder. Tests change the static network reachability value, so Dispose restores it to keep that
 * change from leaking into later tests.
 */
using System;
using System.IO;
using System.Linq;
using CalbeTia.NovelEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Title, terms of service, privacy policy and the asset download.</summary>
public class TitleTests : IDisposable
{
	readonly Harness game = new Harness();
	public void Dispose() { game.Dispose(); UnityEngine.Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }

	void ToTitle()
	{
		game.Start();
		// Starts the game and accepts the agreement, which lands on Title.
		game.Click("AgreeButton");
	}

	[Fact]
	public void TitleShowsItsArtPlaysItsMusicAndOpensEachScreen()
	{
		ToTitle();
		Assert.Equal("StartButton", game.Get<Image>("StartButton").sprite.name);
		Assert.Equal("PrivacyButton_eng", game.Get<Image>("PrivacyButton").sprite.name);
		// A second Start lands on Title without clicking AgreeButton again.
		game.Start();
		Assert.Equal("Title", game.Scene);
		Assert.Contains("top", UnityEngine.Player.scenes.SelectMany(s => s.GetRootGameObjects())
			.SelectMany(r => r.GetComponentsInChildren<AudioSource>()).Where(a => a.isPlaying).Select(a => a.clip.name));

		game.Click("TermsOfServiceButton");
		Assert.Equal("TermsOfService", game.Scene);
		var web = game.Get<WebViewObject>("WebViewObject");
		Assert.Contains("/eng/terms.html", web.url);
		Assert.True(web.visibility);
		var margins = new EulaController.ViewMarginsData();
		// The web view uses the default margins of EulaController.ViewMarginsData.
		Assert.Equal(new[] { margins.left, margins.top, margins.right, margins.bottom }, web.margins);
		game.Click("OkButton");
		game.Click("PrivacyButton");
		Assert.Equal("PrivacyPolicy", game.Scene);
		Assert.Contains("/eng/privacy.html", game.Get<WebViewObject>("WebViewObject").url);
		game.Click("OkButton");
		Assert.Equal("Title", game.Scene);
		game.Click("StartButton");
		Assert.Equal("Download", game.Scene);
	}

	[Fact]
	public void OfflineTheRetryDialogShowsAndTheTipsChange()
	{
		ToTitle();
		UnityEngine.Application.internetReachability = NetworkReachability.NotReachable;
		game.Click("StartButton");

		Assert.Equal("No network connection.\nPlease check your connection and try again.", game.Get<Text>("Message").text);
		var tip = game.Get<Text>("TipsText").text;
		// Eleven simulated seconds are enough for the tip text to change.
		game.Run(11);
		Assert.NotEqual(tip, game.Get<Text>("TipsText").text);

		UnityEngine.Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Once the network is back, the retry button downloads the asset list into the data
		// folder.
		game.Click("Button01", 5);
		Assert.True(File.Exists(Path.Combine(game.data, "AssetBundles", "asset_list.json")));
	}

	[Fact]
	public void OnlineEveryBundleIsFetchedWithProgressThenANewPlayerGoesToThePrologue()
	{
		ToTitle();
		game.Click("StartButton", 0.1f);
		var seen = new System.Collections.Generic.List<string>();
		// Samples the progress bar and text every 0.05 seconds, 60 times, while the Download scene
		// is showing.
		for (int i = 0; i < 60; i++, game.Run(0.05f))
			if (game.Scene == "Download") seen.Add(game.Get<Image>("ProgressBarGage").fillAmount + " " + game.Get<Text>("ProgressText").text);

		var list = File.ReadAllText(Path.Combine(Bundles.CdnFolder, "asset_list.json"));
		Assert.Equal(list, File.ReadAllText(Path.Combine(game.data, "AssetBundles", "asset_list.json")));
		// Counts the entries by their "name" keys: three entries split into four pieces, giving 3.
		int total = list.Split(new[] { "\"name\"" }, StringSplitOptions.None).Length - 1;
		// Requires at least one sample taken mid-download, neither empty nor full, whose text ends
		// with the total count.
		Assert.Contains(seen, s => s.EndsWith(" / " + total) && !s.StartsWith("0 ") && !s.StartsWith("1 "));
		game.Run(2);
		Assert.Equal("ScenarioMain", game.Scene);
		Assert.Equal(0, ScenarioMainModel.charId);
	}

	[Fact]
	public void ASecondDownloadFetchesNothingNewAndAPlayerWithASaveGoesHome()
	{
		ToTitle();
		game.Click("StartButton", 5);
		var bundle = Path.Combine(game.data, "AssetBundles", "data");
		File.SetLastWriteTime(bundle, new DateTime(2020, 1, 1));
		// Saving slot 0 makes the next start a returning player, who goes to Home instead of the
		// prologue.
		UserData.Save(0);

		game.Start();
		game.Click("StartButton", 5);

		// An unchanged write time shows that the second download did not rewrite the bundle.
		Assert.Equal(new DateTime(2020, 1, 1), File.GetLastWriteTime(bundle));
		Assert.Equal("Home", game.Scene);
	}

	[Fact]
	public void AServerErrorShowsTheErrorDialogAndGoesBackToTitle()
	{
		var listFile = Path.Combine(Bundles.CdnFolder, "asset_list.json");
		var list = File.ReadAllText(listFile);
		try
		{
			// Appends an entry that the CDN folder does not contain. The finally block restores
			// the list so that other tests see the original.
			File.WriteAllText(listFile, list.Replace("]}", ",{\"name\":\"ui/missing\",\"hash\":\"0\"}]}"));
			ToTitle();
			game.Click("StartButton", 5);

			Assert.Equal("The download failed.\nPlease try again later.", game.Get<Text>("Message").text);
			game.Click("Button01");
			Assert.Equal("Title", game.Scene);
		}
		finally { File.WriteAllText(listFile, list); }
	}
}
