/*
 * Turns content ids into an asset bundle name and an asset name through two replaceable delegates,
 * and loads assets through AssetBundleManager. It records each bundle name it loads so Unload()
 * can release them together. By default the bundle name comes from the type name and the asset
 * name from the ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CalbeTia.Object;

namespace CalbeTia
{
	/// <summary>
	/// 使用するクラスで共通アセットを使用しない場合の AssetLoader 基底クラス
	/// 個別に設定すること(Bootstrap が一例)
	/// </summary>
	public class AssetLoader
	{
		protected string assetBundleName;
		public Func<string[], string> AssetBundleNameDelegate;
		/// <summary>
		/// One id is used as is; several are joined with '-', e.g. {"a","b"} gives "a-b".
		/// </summary>
		public Func<string[], string> AssetNameDelegate = ( ids )=>	{ return ids.Length == 1 ? ids[ 0 ] : string.Join( "-", ids ); };
		protected List<string> loadedAssetBundle;

		public AssetLoader()
		{
			var t = GetType();
			// GetType gives the runtime subclass, so BGMAssetLoader gives "bgm" and SEAssetLoader
			// gives "se".
			assetBundleName = t.Name.Replace( "AssetLoader", string.Empty ).ToLower();

			AssetBundleNameDelegate = ( ids ) =>
			{
				return assetBundleName;
			};

			loadedAssetBundle = new List< string >();
		}

		/// <summary>
		/// 1つのIDから生成した一貫性のあるアセットバンドル名を返す
		/// </summary>
		public string AssetBundleName( string id )
		{
			return AssetBundleName( new string[]{ id } );
		}

		/// <summary>
		/// 複数のIDから生成した一貫性のあるアセットバンドル名を返す
		/// </summary>
		public string AssetBundleName( string[] ids )
		{
			return AssetBundleNameDelegate( ids );
		}

		/// <summary>
		/// 1つのIDから生成した一貫性のあるアセット名を返す
		/// </summary>
		public string AssetName( string id )
		{
			return AssetName( new string[]{ id } );
		}

		/// <summary>
		/// 複数のIDから生成した一貫性のあるアセット名を返す
		/// </summary>
		public string AssetName( string[] ids )
		{
			return AssetNameDelegate( ids );
		}

		public T Load<T>( string id ) where T : UnityEngine.Object
		{
			return Load<T>( new string[]{ id } );
		}

		public T Load<T>( params string[] ids ) where T : UnityEngine.Object
		{
			var name = AssetBundleName( ids );
			// A name is recorded once, before the load, so it is recorded even when the load
			// throws.
			if( !loadedAssetBundle.Contains( name ) )
			{
				loadedAssetBundle.Add( name );
			}
			return AssetBundleManager.LoadAsset<T>( name, AssetName( ids ) );
		}

		public void Unload( string id )
		{
			Unload( new string[] { id } );
		}

		public void Unload( string[] ids )
		{
			var name = AssetBundleName( ids );
			// The bundle cache is shared, so this unloads the bundle for every loader that uses
			// the same name.
			AssetBundleManager.UnloadAssetBundle( name, false );
			if( loadedAssetBundle.Contains( name ) )
			{
				loadedAssetBundle.Remove( name );
			}
		}

		public void Unload()
		{
			// A name already unloaded elsewhere just makes the manager return false.
			foreach( var name in loadedAssetBundle )
			{
				AssetBundleManager.UnloadAssetBundle( name, false );
			}
			loadedAssetBundle.Clear();
		}
	}

	public class BGMAssetLoader : AssetLoader
	{
		public BGMAssetLoader()
		{

		}
	}

	public class SEAssetLoader : AssetLoader
	{
		public SEAssetLoader()
		{
			
		}
	}

	public class VoiceAssetLoader : AssetLoader
	{
		public VoiceAssetLoader()
		{
			
		}
	}
}
