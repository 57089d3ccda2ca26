/*
 * Loads encrypted asset bundles from files under assetBundlePath, decrypts them with the password
 * and salt, and caches each by name in the singleton's dictionary. LoadAsset and Contains both go
 * through LoadAssetBundle, so the first use of a name reads and caches the bundle. Later uses
 * reuse it until UnloadAssetBundle removes it. InitializeStreamingAsset is a coroutine that copies
 * bundle files from the streaming assets into assetBundlePath; a name can only load once its file
 * is there.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using CalbeTia.Object;
using CalbeTia.Security;
using System.Linq;

namespace CalbeTia
{
	public class AssetBundleManager : SingletonObject< AssetBundleManager >
	{
		/// <summary>
		/// ロードしたアセットバンドルを保持しておくディクショナリー
		/// </summary>
		protected Dictionary< string, AssetBundle > loadedAssetBundles;

		public AssetBundleManager()
		{
			loadedAssetBundles = new Dictionary<string, AssetBundle>();
		}

		/// <summary>
		/// ロードしたアセットバンドルの参照
		/// </summary>
		public static Dictionary<string, AssetBundle> LoadedAssetBundles { get { return I.loadedAssetBundles; } }

		/// <summary>
		/// AssetBundle のパス
		/// </summary>
		public static string assetBundlePath = "/";

		/// <summary>
		/// 暗号化キー
		/// </summary>
		public static string password = string.Empty;

		/// <summary>
		/// 暗号化キー
		/// </summary>
		public static string salt = string.Empty;

		/// <summary>
		/// 使用する AssetBundle を登録する
		/// </summary>
		public static AssetBundle LoadAssetBundle( string assetBundleName )
		{
			// A cached name returns the same bundle without touching the file; keys are the names
			// exactly as passed.
			if( I.loadedAssetBundles.ContainsKey( assetBundleName ) )
			{
				return I.loadedAssetBundles[ assetBundleName ];
			}

			var totalTime = DateTime.Now;
			// The path is joined with '/', so a name like "sound/se" maps to a subfolder, as
			// created by InitializeStreamingAsset.
			var fileFullPath = assetBundlePath + Path.AltDirectorySeparatorChar + assetBundleName;
			if( !File.Exists( fileFullPath ) )
			{
				throw new Exception( string.Format( "not found asset bundle. name={0},file={1}", assetBundleName, fileFullPath ) );
			}

			var bytes = File.ReadAllBytes( fileFullPath );
			// Files on disk are encrypted, so they are decrypted in memory before Unity reads
			// them.
			bytes = Cryptography.Decrypt( bytes, password, salt );
			var assetBundle = AssetBundle.LoadFromMemory( bytes );
			if( assetBundle == null )
			{
				throw new Exception( string.Format( "load failed asset bundle. name={0},file={1}", assetBundleName, fileFullPath ) );
			}

			// Only a bundle that loaded is cached. After either exception above nothing is stored,
			// so the next call reads the file again.
			I.loadedAssetBundles[ assetBundleName ] = assetBundle;
			DebugUtil.ElapsedTime( totalTime, "AssetBundleManager::LoadAssetBundle", string.Format( "name={0}", assetBundleName ) );

			var names = assetBundle.GetAllAssetNames();
			var log = assetBundleName + "\n";
			foreach( var n in names )
			{
				log += "  " + n + "\n";
			}
			Debug.logger.Log( log );

			return assetBundle;
		}

		/// <summary>
		/// 使用した AssetBundle の登録を解除する
		/// </summary>
		public static bool UnloadAssetBundle( string assetBundleName = null, bool unloadAllLoadedObjects = false )
		{
			// A name that is not loaded returns false and changes nothing; a null name unloads
			// every cached bundle.
			if( assetBundleName != null )
			{
				if( !I.loadedAssetBundles.ContainsKey( assetBundleName ) )
				{
					return false;
				}
			}

			if( assetBundleName == null )
			{
				// Keys are copied first because removing from the dictionary while enumerating its
				// Keys would throw.
				var keyList = new List< string >( I.loadedAssetBundles.Keys );
				foreach( var key in keyList )
				{
					I.loadedAssetBundles[ key ].Unload( unloadAllLoadedObjects );
					UnityEngine.Object.Destroy(I.loadedAssetBundles[ key ]);
					I.loadedAssetBundles.Remove( key );
				}
				I.loadedAssetBundles.Clear();
			}
			else
			{
				I.loadedAssetBundles[ assetBundleName ].Unload( unloadAllLoadedObjects );
				UnityEngine.Object.Destroy(I.loadedAssetBundles[ assetBundleName ]);
				I.loadedAssetBundles.Remove( assetBundleName );
			}
			return true;
		}

		/// <summary>
		/// 指定のアセットバンドルからアセットを読み出す
		/// </summary>
		public static T LoadAsset<T> (string assetBundleName, string assetName) where T : UnityEngine.Object
		{
			var ab = LoadAssetBundle( assetBundleName );
			var asset = ab.LoadAsset<T>( assetName );
			if( asset == null )
			{
				throw new Exception( string.Format( "fail load asset. assetBundle={0},asset={1}", assetBundleName, assetName ) );
			}

			// An unsupported sprite texture format only logs a warning; the asset is still
			// returned.
			var isSprite = asset.GetType().Name == "Sprite";
			if( isSprite )
			{
				var sprite = ( Sprite )( UnityEngine.Object )asset;
				var format = sprite.texture.format;
				if( !SystemInfo.SupportsTextureFormat( format ) )
				{
					Debug.logger.LogWarning( "AssetBundleManager", string.Format("unsupport texture format. format={0},assetBundle={1},assetName={2}", format, assetBundleName, assetName ) );
				}
			}

			return asset;
		}

		/// <summary>
		/// 指定のアセットバンドルから、指定のアセットが存在するか返す
		/// </summary>
		public static bool Contains( string assetBundleName, string assetName )
		{
			// Checking loads and caches the bundle as a side effect, and throws if its file is
			// missing.
			var ab = LoadAssetBundle( assetBundleName );
			return ab.Contains( assetName );
		}

		public static IEnumerator InitializeStreamingAsset( string[] files, UnityAction callback, bool isOverride = false )
		{
			var totalTime = DateTime.Now;

			// 保存先ディレクトリの作成
			if( !Directory.Exists( assetBundlePath ) )
			{
				Directory.CreateDirectory( assetBundlePath );
			}
			DebugUtil.ElapsedTime( totalTime, "AssetBundleManager::InitializeStreamingAsset", string.Format( "create directory" ) );

			foreach( var file in files )
			{
				// The source is always the Android subfolder of the streaming assets path.
				var basePath = UnityEngine.Application.streamingAssetsPath + Path.AltDirectorySeparatorChar + "Android" + Path.AltDirectorySeparatorChar;
				var fromFile = basePath + file;
				var toFile = assetBundlePath + Path.AltDirectorySeparatorChar + file;

				// A name with a slash needs its parent folder made before the file is written.
				if( file.Contains( "/" ))
				{
					var dir = Path.GetDirectoryName( toFile );
					if( !Directory.Exists(dir) )
					{
						Directory.CreateDirectory( dir );
					}
				}

				// Files already copied are kept unless isOverride is set.
				if( isOverride || !File.Exists( toFile ) )
				{
					var fileTime = DateTime.Now;

					// The file is read through WWW rather than File because on Android the
					// streaming assets path lies inside the app package.
					var www = new WWW( fromFile );
					yield return www;
					// A failed read writes nothing, so the next start copies the file again.
					if( string.IsNullOrEmpty( www.error ) )
					{
						File.WriteAllBytes( toFile, www.bytes );
					}
					www.Dispose();

					DebugUtil.ElapsedTime( fileTime, "AssetBundleManager::InitializeStreamingAsset", string.Format( "copy file : from={0},to={1}", fromFile, toFile ) );
				}

				// Yields a frame after every file, so a long copy is spread across frames.
				yield return null;
			}
			DebugUtil.ElapsedTime( totalTime, "AssetBundleManager::InitializeStreamingAsset", string.Empty );
		
			// The callback runs after all files, including ones whose read failed.
			if(callback != null)
			{
				callback.Invoke();
			}
		}
	}
}
