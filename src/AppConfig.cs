using System.IO;
using UnityEngine;

/// <summary>
/// アプリケーションの設定
/// </summary>
public class AppConfig
{
	/// <summary>
	/// タイトル画面で流れるBGM
	/// </summary>
	public static string homeMusicName { get { return "top"; } }
	/// <summary>
	/// AssetBundle から解凍したセーブデータを配置するフォルダのパス
	/// </summary>
	public static string dataPath { get { return Path.Combine( Application.persistentDataPath, "gamedata" ); } }
	/// <summary>
	/// AssetBundle の展開パス
	/// </summary>
	public static string assetBundlePath { get { return Path.Combine( Application.persistentDataPath, "AssetBundles" ); } }
	/// <summary>
	/// アプリケーションのバージョン
	/// </summary>
	public static string version { get { return "1.0.2"; } }
	/// <summary>
	/// AssetBundle を解凍する際に使用するキー
	/// </summary>
	public const string assetBundlePassword = "YOUR_ASSETBUNDLE_PASSWORD";
	/// <summary>
	/// AssetBundle を解凍する際に使用するキー
	/// </summary>
	public const string assetBundleSalt = "YOUR_ASSETBUNDLE_SALT";
	/// <summary>
	/// AssetBundle を取得するための URL
	/// </summary>
	public const string assetBaseUrl = "https://assets.novelgame.example/";
	/// <summary>
	/// 公式サイトの URL
	/// </summary>
	public const string webUrl = "https://www.novelgame.example/game/";
	/// <summary>
	/// 問い合わせ先メールアドレス
	/// </summary>
	public const string inquiryAddress = "support@novelgame.example";
	/// <summary>
	/// 問い合わせ先 Facebook の URL
	/// </summary>
	public const string facebookUrl = "https://www.facebook.com/examplepage";

	/// <summary>
	/// Not read in the files shown here; AppLovin is started with the manager object's name
	/// instead.
	/// </summary>
	public const string appLovinSdkKey = "YOUR_APPLOVIN_SDK_KEY";

}
