/*
 * Calls public members of the game directly, with a started Harness as host. The members covered
 * are APIManager's requests, swipe and flick input, Goods lookups, the Accordion and Slit, Dialog,
 * a controller's bundle unloading, ViewUtil, the interstitial ad, random numbers, fades,
 * languages, audio and Config. Coroutine calls run on the scene's MainScript through Request,
 * which returns the callback's pair, or null if the callback did not run in time. Some tests undo
 * the statics they change, removing their input handlers and clearing the fixed random value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalbeTia;
using CalbeTia.Input;
using CalbeTia.Net;
using CalbeTia.NovelEngine;
using CalbeTia.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Public calls that no screen uses, with the test as their caller, in the started game.</summary>
public class PublicCallTests : IDisposable
{
	readonly Harness game = new Harness();
	public void Dispose() { game.Dispose(); }

	/// <summary>Runs the call's coroutine on the scene's MainScript until it ends; returns the callback's result.</summary>
	KeyValuePair<bool, string>? Request(Func<Action<bool, string>, System.Collections.IEnumerator> call)
	{
		// Stays null if the callback has not run within 0.1 seconds of game time, so calling
		// .Value on the result would then throw.
		KeyValuePair<bool, string>? result = null;
		game.Get<SceneMain>("MainScript").StartCoroutine(call((ok, text) => result = new KeyValuePair<bool, string>(ok, text)));
		game.Run(0.1f);
		return result;
	}

	[Fact]
	public void PostSendsHeadersAndFormAndReportsTheStatus()
	{
		game.Start();
		var form = new WWWForm();
		// The echo endpoint returns the method, headers and body, so the form's encoding can be
		// read back: a space becomes %20 and the int field is sent as text.
		form.AddField("name", "Aoi Sato");
		form.AddField("ticket", 3);
		var headers = new Dictionary<string, string> { { "X-Token", "abc" } };

		var ok = Request(cb => APIManager.I.PostRequest("https://api.novelgame.example/echo", headers, form, cb)).Value;
		Assert.True(ok.Key);
		Assert.StartsWith("POST\n", ok.Value);
		Assert.Contains("X-Token: abc\n", ok.Value);
		Assert.Contains("Content-Type: application/x-www-form-urlencoded\n", ok.Value);
		Assert.EndsWith("\n\nname=Aoi%20Sato&ticket=3", ok.Value);

		// A content type passed as the last argument replaces the form default.
		var json = Request(cb => APIManager.I.PostRequest("https://api.novelgame.example/echo", new Dictionary<string, string>(), form, cb, "application/json")).Value;
		Assert.Contains("Content-Type: application/json\n", json.Value);

		// A 500 status reports false but still passes back the response text.
		var failed = Request(cb => APIManager.I.PostRequest("https://api.novelgame.example/echo?status=500", headers, form, cb)).Value;
		Assert.False(failed.Key);
		Assert.StartsWith("POST\n", failed.Value);

		// With no network, the call reports failure with empty text.
		UnityEngine.Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Equal(new KeyValuePair<bool, string>(false, ""), Request(cb => APIManager.I.PostRequest("https://api.novelgame.example/echo", headers, form, cb)));
	}

	[Fact]
	public void GetSendsHeadersAndCountsAnyStatusAsSuccess()
	{
		game.Start();
		var headers = new Dictionary<string, string> { { "Authorization", "Bearer t1" } };

		var ok = Request(cb => APIManager.I.GetRequest("https://api.novelgame.example/echo", headers, cb)).Value;
		Assert.True(ok.Key);
		Assert.StartsWith("GET\n", ok.Value);
		Assert.Contains("Authorization: Bearer t1\n", ok.Value);

		// For GET even a 404 counts as success, unlike POST with a 500.
		var status = Request(cb => APIManager.I.GetRequest("https://api.novelgame.example/echo?status=404", headers, cb)).Value;
		Assert.True(status.Key);
		Assert.StartsWith("GET\n", status.Value);

		UnityEngine.Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Equal(new KeyValuePair<bool, string>(false, ""), Request(cb => APIManager.I.GetRequest("https://api.novelgame.example/echo", headers, cb)));
	}

	void Drag(float x0, float y0, float x1, float y1)
	{
		// Each drag is a press at the start point and a release at the end point, 0.1 seconds of
		// game time apart.
		UnityEngine.Input.mousePosition = new Vector3(x0, y0, 0);
		UnityEngine.Input.Press(KeyCode.Mouse0);
		game.Run(0.1f);
		UnityEngine.Input.mousePosition = new Vector3(x1, y1, 0);
		UnityEngine.Input.Release(KeyCode.Mouse0);
		game.Run(0.1f);
	}

	[Fact]
	public void DragsLongerThanTheSlideDistanceSwipeAndShorterOnesFlick()
	{
		game.Start();
		var swipes = new List<SlideEventArgs>();
		var flicks = new List<SlideEventArgs>();
		EventHandler<SlideEventArgs> onSwipe = (s, e) => swipes.Add(e), onFlick = (s, e) => flicks.Add(e);
		InputManager.SwipeEvent += onSwipe;
		InputManager.FlickEvent += onFlick;

		// (100,100) to (400,150) moves 300 across and swipes right; 100 down flicks down; a drag
		// about 22 long raises neither event; with WAY_8 the diagonal swipes upper right.
		Drag(100, 100, 400, 150);
		Drag(500, 300, 490, 200);
		Drag(500, 300, 520, 310);
		InputManager.Swipe.Way = SlideTouchWay.WAY_8;
		Drag(100, 100, 300, 300);

		Assert.Equal(new[] { SlideDirection.Right, SlideDirection.UpperRight }, swipes.Select(e => e.direction).ToArray());
		Assert.Equal(new Vector3(100, 100, 0), swipes[0].startPos);
		Assert.Equal(new Vector3(400, 150, 0), swipes[0].endPos);
		Assert.Equal(SlideDirection.Down, flicks.Single().direction);

		// With the swipe handler removed, a long drag records nothing and a short drag left still
		// flicks; once the flick handler is also gone, nothing more is added.
		InputManager.SwipeEvent -= onSwipe;
		Drag(100, 100, 400, 150);
		Drag(100, 100, 50, 100);
		Assert.Equal(2, swipes.Count);
		Assert.Equal(SlideDirection.Left, flicks.Last().direction);
		InputManager.FlickEvent -= onFlick;
		Drag(100, 100, 50, 100);
		Assert.Equal(2, flicks.Count);
	}

	[Fact]
	public void GoodsReadsNamesPerLanguageFlagsAndPurchasableIds()
	{
		game.Start();

		// ticket_pack is the only purchasable id; share_bonus carries FLAG_SNS_SHARE.
		Assert.Equal(new[] { "ticket_pack" }, Goods.GetIds());
		Assert.Equal(Goods.FLAG_SNS_SHARE, Goods.GetFlag("share_bonus"));
		Assert.Equal("Ticket pack", Goods.GetName("ticket_pack", SystemLanguage.English));
		// French falls back to the English name until French is added at index 2; an unknown id
		// throws UnityException.
		Assert.Equal("Ticket pack", Goods.GetName("ticket_pack", SystemLanguage.French));
		Localization.AddLanguage(2, SystemLanguage.French, "fra", "français");
		Assert.Equal("Lot de tickets", Goods.GetName("ticket_pack", SystemLanguage.French));
		Assert.Throws<UnityException>(() => Goods.GetName("unknown", SystemLanguage.English));
	}

	[Fact]
	public void AccordionLaysOutPlatesAcrossTheWidthAndFadesThemOnEachUpdate()
	{
		game.Start();
		var accordion = new Accordion();
		// Seven plates 138 wide are centred on the width: plate i sits at 138 * i - 138 * 3, so
		// plate 6 is at 414.
		accordion.Initialize(7, 1f);
		var plates = GameObject.Find("Accordion").GetComponentsInChildren<RawImage>();

		Assert.Equal(7, plates.Length);
		Assert.Equal(new Vector3(138 * 6 - 138 * 3, 0, 0), plates[6].rectTransform.localPosition);
		Assert.Equal(new Vector2(138, 540), plates[6].rectTransform.sizeDelta);
		Assert.Equal(1f, plates[0].color.a);
		// One update lowers alpha from 1 to 0.9; after 11 updates all plates are at or below 0,
		// and a further update changes nothing.
		accordion.UpdatePlate();
		Assert.Equal(0.9f, plates[0].color.a, 4);
		for (int i = 0; i < 10; i++) accordion.UpdatePlate();
		var cleared = plates.Select(p => p.color.a).ToArray();
		Assert.All(cleared, a => Assert.True(a <= 0));
		accordion.UpdatePlate();
		Assert.Equal(cleared, plates.Select(p => p.color.a));
	}

	[Fact]
	public void ADialogShownAgainRunsOnlyItsNewButtons()
	{
		game.Start();
		int clicked = 0;
		var dialog = new Dialog();
		dialog.Show("a", "", new DialogButton("One", dialog.Close), new DialogButton("Two", null));
		game.Click("Button01");
		// Showing the dialog again replaces its buttons: Button01 now runs only the new handler,
		// once.
		dialog.Show("b", "", new DialogButton("Again", () => clicked++));
		game.Click("Button01");
		Assert.Equal(1, clicked);
		Assert.Equal("Again", game.Get<Text>("Text").text);
	}

	[Fact]
	public void ASlitStoppedWithoutACallbackJumpsToItsEnd()
	{
		game.Start();
		game.Downloaded();
		var slit = new CalbeTia.Trasition.Slit("transition", "SlitMaterial001");
		var image = slit.Initialize(null, 10, 0, 0, Color.white, Vector3.zero, Vector2.one).GetComponent<Image>();
		// Stopping with no callback sets _AnimTime to its end value of 1.
		slit.Start(1f, null);
		slit.Stop();
		Assert.Equal(1f, image.material.GetFloat("_AnimTime"));
	}

	[Fact]
	public void TheInterstitialShowsOnlyWhilePreloaded()
	{
		game.Start();
		AppLovinManager.Instance.OnAfterRewarded += (s, e) => { };
		// The first interstitial plays the preloaded ad; the second returns false because nothing
		// is preloaded.
		Assert.True(AppLovinManager.Instance.PlayNonRewardedInterstitial());
		Assert.False(AppLovinManager.Instance.PlayNonRewardedInterstitial());
	}

	public class EulaView : ViewBase { }
	class EulaController : ControllerBase<NullModel, EulaView>
	{
		public EulaController(UnityEngine.SceneManagement.Scene scene, EulaView view) : base(scene, new NullModel(), view) { }
	}

	[Fact]
	public void AControllerGivenItsSceneUnloadsItsViewsBundleWithTheScene()
	{
		game.Start();
		// The controller is tied to MainScript's Eula scene; Agree unloads that scene, which
		// raises unloadHandler once and leaves ui/eula listed as the view's bundle.
		var controller = new EulaController(game.Find("MainScript").scene, new GameObject().AddComponent<EulaView>());
		controller.InitializeInternal();
		int unloaded = 0;
		controller.unloadHandler += (s, e) => unloaded++;
		game.Click("AgreeButton");
		Assert.Equal(new[] { "ui/eula" }, controller.relationAssetBundles);
		Assert.Equal(1, unloaded);
	}

	[Fact]
	public void InitRectTransformCentresTheElementOnItsParent()
	{
		var parent = new GameObject("Parent", typeof(RectTransform)).transform;
		// With the parent at (480,270), InitRectTransform places the element at its parent's
		// origin, local zero.
		parent.position = new Vector3(480, 270, 0);
		var element = new GameObject("Element", typeof(RectTransform)).GetComponent<RectTransform>();
		element.SetParent(parent);
		ViewUtil.InitRectTransform(element);
		Assert.Equal(Vector3.zero, element.localPosition);
	}

	[Fact]
	public void MobileAdsFindsItsClientFactoryByName()
	{
		// The client is looked up by its name in Assembly-CSharp; a failed lookup throws here.
		GoogleMobileAds.Api.MobileAds.Initialize("ca-app-pub-0000000000000000~0000000000");
	}

	[Fact]
	public void RandomStaysInRangeUnlessAValueIsFixed()
	{
		// Twenty draws stay within 2 to 3; a set randomValue comes back as is, even outside the
		// range, and is cleared again for later tests.
		for (int i = 0; i < 20; i++) Assert.InRange(CalbeTia.Math.Random(2f, 3f), 2f, 3f);
		CalbeTia.Math.randomValue = 7f;
		Assert.Equal(7f, CalbeTia.Math.Random(2f, 3f));
		CalbeTia.Math.randomValue = null;
	}

	[Fact]
	public void FadeOutClearsTheScreenOverItsTimeThenCallsTheHandler()
	{
		game.Start();
		int done = 0;
		// Over 0.5 s, alpha at 0.2 s lies between 0.5 and 0.7; after a further 0.5 s it is 0, the
		// handler has run once and the manager is disabled.
		FadeManager.FadeOut(0.5f, (s, e) => done++);
		var screen = FadeManager.Instance.GetComponent<SpriteRenderer>();

		game.Run(0.2f);
		Assert.InRange(screen.color.a, 0.5f, 0.7f);
		Assert.Equal(0, done);
		game.Run(0.5f);
		Assert.Equal(0f, screen.color.a);
		Assert.Equal(1, done);
		Assert.False(FadeManager.Instance.enabled);
	}

	[Fact]
	public void RemovedLanguageIndexIsUnknown()
	{
		game.Start();
		// After French is removed from index 2, that index throws, English stays at 1, and French
		// maps to index 1.
		Localization.AddLanguage(2, SystemLanguage.French, "fra", "français");
		Assert.Equal(SystemLanguage.French, Localization.IndexToLang(2));

		Localization.RemoveLanguage(2);
		Assert.Equal(SystemLanguage.English, Localization.IndexToLang(1));
		Assert.Throws<UnityException>(() => Localization.IndexToLang(2));
		Assert.Equal(1, Localization.LangToIndex(SystemLanguage.French));
	}

	[Fact]
	public void AudioLoadsBgmAndVoiceClipsFromTheirBundles()
	{
		game.Start();
		var bundles = Path.Combine(game.data, "AssetBundles");
		// The voice bundle is copied in before loading, and loading a voice clip registers it in
		// LoadedAssetBundles.
		File.Copy(Path.Combine(UnityEngine.Application.streamingAssetsPath, "Android", "voice"), Path.Combine(bundles, "voice"));

		Assert.Equal("top", AudioManager.LoadBGM("top").name);
		Assert.Equal("voice_001", AudioManager.LoadVoice("voice_001").name);
		Assert.Contains("voice", AssetBundleManager.LoadedAssetBundles.Keys);
	}

	[Fact]
	public void BgmFadesOutAndPlaysAgainAfterAFadeOrAPause()
	{
		game.Start();
		// Of the two BGM sources, exactly one plays after start. After StopBGM(1) runs for 0.5 s,
		// its volume sits mid-fade while it keeps playing. PlayBGM returns it to full on the same
		// source, and Pause then Resume leaves it playing.
		var source = new[] { AudioManager.BGM.GetSource(0), AudioManager.BGM.GetSource(1) }.Single(s => s.isPlaying);
		float full = source.volume;
		AudioManager.StopBGM(1f);
		game.Run(0.5f);
		Assert.True(source.isPlaying);
		Assert.InRange(source.volume, full * 0.3f, full * 0.7f);

		AudioManager.PlayBGM("top");
		game.Run(1f);
		Assert.True(AudioManager.IsPlayBGM);
		Assert.Equal(full, source.volume);

		AudioManager.BGM.Pause();
		AudioManager.BGM.Resume();
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void ConfigStartsAtFullVolume()
	{
		game.Start();
		Assert.Equal(1f, Config.bgmVolume);
		Assert.Equal(1f, Config.seVolume);
	}
}
