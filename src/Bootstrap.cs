/*
 * Runs the game's one-time start-up in a fixed order, timing most steps with
 * DebugUtil.ElapsedTime. It sets up logging, the asset bundle location and keys, audio, input and
 * a UI event system that survives scene loads. It then sets per-type rules that turn content ids
 * into bundle and asset names, and initializes saved user data, purchases and ad services.
 * Initialized is set only at the end, so a call after a completed run returns at once, while a run
 * that throws part way is repeated in full next time.
 */
using System;
using System.Text.RegularExpressions;
using CalbeTia;
using CalbeTia.Object;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Util;
using MasterEx = CalbeTia.NovelEngine.MasterEx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using CalbeTia.Net;

/// <summary>
/// 起動処理
/// </summary>
public class Bootstrap
{
	/// <summary>
	/// UI を操作するためのイベントシステム  Inspector から登録しないためスクリプト内部で設定する
	/// </summary>
	protected static GameObject eventSystem;

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Initialize()
	{
		if( Initialized )
		{
			return;
		}

		DebugUtil.enableElapsedTime = false;

		var initTime = DateTime.Now;
		var t = DateTime.Now;

		// サポートしているTextureの種類確認ログ出力
		DebugUtil.DumpSupportedTexture();

		Screen.fullScreen = true;

		Localization.AddLanguage( 1, SystemLanguage.English, "eng", "english" );

		DebugUtil.DeleteLogFile();
		
		// The handler is added after the old log file is deleted. A second full run would add it
		// again, which the Initialized guard prevents once a run completes.
		UnityEngine.Application.logMessageReceived += DebugUtil.HandleLog;

		t = DateTime.Now;
		// LoadAssetBundle reads these statics on every call, so they must be set before any bundle
		// is loaded.
		AssetBundleManager.assetBundlePath = AppConfig.assetBundlePath;
		AssetBundleManager.password = AppConfig.assetBundlePassword;
		AssetBundleManager.salt = AppConfig.assetBundleSalt;
		DebugUtil.Log( string.Format( "system path\n  dataPath = {0}\n  persistentDataPath = {1}\n  streamingAssetsPath = {2}\n  AssetBundlePath = {3}", UnityEngine.Application.dataPath, UnityEngine.Application.persistentDataPath, UnityEngine.Application.streamingAssetsPath, AssetBundleManager.assetBundlePath ) );
		DebugUtil.ElapsedTime( t, "Bootstrap", "AssetBundleManager.Initialize" );

		t = DateTime.Now;
		AudioManager.Initialize( new AudioManagerSetting()
		{
			voice = { channel = 0 },
			bgm = { volume = 0.2f },
			se = { channel = 4, volume = 0.0f }
		} );
		DebugUtil.ElapsedTime( t, "Bootstrap", "AudioManager.Initialize" );

		t = DateTime.Now;
		InputManager.Initialize();
		DebugUtil.ElapsedTime( t, "Bootstrap", "InputManager.Initialize" );

		// The null check keeps a repeated run from adding a second event system.
		if( eventSystem == null )
		{
			eventSystem = new GameObject( "EventSystem" );
			eventSystem.AddComponent<EventSystem>();
			eventSystem.AddComponent<StandaloneInputModule>();
			UnityEngine.Object.DontDestroyOnLoad( eventSystem );
		}

		t = DateTime.Now;
		InitializeAssetLoader();
		DebugUtil.ElapsedTime( t, "Bootstrap", "InitializeNovelEngine" );

		t = DateTime.Now;
		// Sets the BGM and SE volumes from the saved global settings, after the audio setup above.
		InitializeUser();
		DebugUtil.ElapsedTime( t, "Bootstrap", "InitializeUser" );

		SingletonObject<ScreenHistory>.I.Reset();

		t = DateTime.Now;
		SingletonObject<Iap>.Instance.Initialize();
		DebugUtil.ElapsedTime( t, "Bootstrap", "Iap.Initialize" );

		// Advertisementのサポートの成否(Android, iOSの機器ではtrueが返ります。）
		if (Advertisement.isSupported) 
		{
			// AdIDの初期化
			Advertisement.Initialize(Ads.GAME_ID);
		}

		// Unlike the event system, this object has no null check and is created on every full run;
		// its name is passed to its own Initialize.
		var goApplovinManager = new GameObject( "AppLovinManager"  );
		goApplovinManager.AddComponent<AppLovinManager>();
		UnityEngine.Object.DontDestroyOnLoad( goApplovinManager );

		SingletonMonoBehaviour<AppLovinManager>.Instance.Initialize( goApplovinManager.name );

		SceneManager.KeyUpEvent += SceneMain.KeyUpBackScene;

		Initialized = true;

		DebugUtil.ElapsedTime( initTime, "Bootstrap", "Bootstrap.Initialize" );
	}
	protected static bool Initialized = false;

	/// <summary>
	/// UserData の初期化
	/// </summary>
	private static void InitializeUser()
	{
		UserData.Initialize();
		UserData.Load( 0 );

		AudioManager.BGM.volume = UserData.global.bgmVolume;
		AudioManager.SE.volume = UserData.global.seVolume;
	}

	/// <summary>
	/// AssetBundle の関連付け要領
	/// ここで設定して終わり。
	/// AssetBundle の取得はシーンから行う
	/// </summary>
	private static void InitializeAssetLoader()
	{
		SingletonObject<BackgroundImpl>.I.AssetBundleNameDelegate = ( string[] ids ) =>
		{
			var sceneCode = ids[ 0 ];
			return "background/" + sceneCode;
		};

		SingletonObject<CharacterImpl>.I.AssetBundleNameDelegate = ( string[] ids ) =>
		{
			var code = ids[ 0 ];
			// A code matching zb_ plus two digits uses the first two-digit run in the code, e.g.
			// "zb_03_a" gives "character/03"; any other code gives "character/99".
			if( !Regex.IsMatch( code, @"zb_[0-9]{2}.*" ) )
			{
				return "character/99";
			}
			var result = Regex.Match( code, "[0-9]{2}" );
			return "character/" + result.Value;
		};

		SingletonObject<CutinImpl>.I.AssetBundleNameDelegate = ( string[] ids ) =>
		{
			// Patterns are checked in order and the first match wins: "zb_01_door12" gives
			// "cutin/door", "zb_01_e2_1" gives "cutin/scroll", anything else "cutin/other".
			if( Regex.IsMatch( ids[ 0 ], @"door_end_a[0-9]" ) )
			{
				return "cutin/door";
			}
			if( Regex.IsMatch( ids[ 0 ], @"zb_01_door[0-9]{1,2}" ) )
			{
				return "cutin/door";
			}
			if( Regex.IsMatch( ids[ 0 ], @"zb_01_e[0-9]_[1-2]" ) )
			{
				return "cutin/scroll";
			}
			return "cutin/other";
		};

		SingletonObject<SteelImpl>.I.AssetBundleNameDelegate = ( string[] ids ) =>
		{
			// The second id is used for both the bundle suffix and the asset name, so ids must
			// have at least two entries.
			return "steel/" + ids[ 1 ];
		};
		SingletonObject<SteelImpl>.I.AssetNameDelegate = ( string[] ids ) =>
		{
			return ids[ 1 ];
		};

		SingletonObject<AudioManager>.I.bgmAssetLoader.AssetBundleNameDelegate = ( string[] ids ) =>
		{
			var group = ids[ 0 ];
			return "sound/" + group;
		};

		SingletonObject<AudioManager>.I.seAssetLoader.AssetBundleNameDelegate = ( string[] ids ) =>
		{
			return "sound/se";
		};

		SingletonObject<MasterEx.ScenarioImpl>.I.AssetBundleNameDelegate = ( string[] p ) =>
		{
			return "data";
		};
		SingletonObject<MasterEx.ScenarioImpl>.I.AssetNameDelegate = ( string[] p ) =>
		{
			// A last id below 500 gets two digits, others four: {"1","2","3","45"} gives
			// "zb01_02_03_45" and {"1","2","3","600"} gives "zb01_02_03_0600". A non-numeric id
			// makes int.Parse throw.
			var fileName = int.Parse( p[ 3 ] ) < 500 ? "{3:00}" : "{3:0000}";
			return string.Format( "zb{0:00}_{1:00}_{2:00}_" + fileName, int.Parse( p[ 0 ] ), int.Parse( p[ 1 ] ), int.Parse( p[ 2 ] ), int.Parse( p[ 3 ] ) );
		};

		SingletonObject<MasterEx.ChapterImpl>.I.AssetBundleNameDelegate = ( string[] p ) =>
		{
			return "data";
		};
		SingletonObject<MasterEx.ChapterImpl>.I.AssetNameDelegate = ( string[] p ) =>
		{
			// {"1","2","3"} gives "chapter_01_02_003".
			return string.Format( "chapter_{0:D2}_{1:D2}_{2:D3}", int.Parse( p[0] ), int.Parse( p[1] ), int.Parse( p[2] ) );
		};

		SingletonObject<MasterEx.StoryImpl>.I.AssetBundleNameDelegate = ( string[] p ) =>
		{
			return "data";
		};
		SingletonObject<MasterEx.StoryImpl>.I.AssetNameDelegate = ( string[] p ) =>
		{
			// {"1","2"} gives "story_01_002".
			return string.Format( "story_{0:D2}_{1:D3}", int.Parse( p[0] ), int.Parse( p[1] ) );
		};

		// Layer indexes of 1000 and above go to the second parent canvas; lower ones go to the
		// first.
		LayerManager.GetCanvas = ( float index ) =>
		{
			if( index >= 1000 ) return SingletonMonoBehaviour<LayerManager>.I.ParentCanvas[ 1 ];
			return SingletonMonoBehaviour<LayerManager>.I.ParentCanvas[ 0 ];
		};
	}
}
