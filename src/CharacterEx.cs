using System;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.NovelEngine;
using Random = System.Random;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Character コマンドの拡張
/// </summary>
public class CharacterEx
{
	public CharacterEx()
	{
		
	}
	private static float GetPosX( string position )
	{
		// Unknown codes throw instead of placing the image at a default x.
		if( position == "m" ) return   0f;   // Middle
		if( position == "r" ) return 169f;   // Right
		if( position == "l" ) return -150f;  // Left

		throw new Exception( "invalid position code. value=" + position );
	}

	/// <summary>
	/// 指定のレイヤー ID (z 座標値指定) にキャラクターを表示する
	/// </summary>
	/// <returns>キャラクター表示 Panel のオブジェクト</returns>
	/// <param name="layerId">キャラクター表示用レイヤー ID</param>
	/// <param name="imgCode">イメージファイル番号</param>
	/// <param name="position">表示位置</param>
	/// <param name="faceCode">表示する表情の連携コード (空の場合は元絵のまま表示)</param>
	/// <param name="alpha">アルファ値 (0 - 255)</param>
	public static GameObject LoadLayer( float layerId, string imgCode, string position, string faceCode, float alpha )
	{
		var original = CalbeTia.AssetBundleManager.LoadAsset<GameObject>( "character/common", "CharacterImage" );
		var go = UnityEngine.Object.Instantiate( original );
		LayerManager.Set( layerId, LayerItem.CHARACTER, go );
		go.transform.localScale = Vector3.one;

		// 体イメージ画像
		var sp = Character.LoadImage( imgCode );
		go.transform.Find( "Body" ).GetComponent<Image>().sprite = sp;
		go.transform.Find( "Body" ).GetComponent<Image>().color = new Color( 1, 1, 1, alpha );

		// 表情イメージ画像
		if( faceCode != string.Empty )
		{
			sp = Character.LoadImage( faceCode );
			go.transform.Find( "Face" ).GetComponent<Image>().sprite = sp;
			go.transform.Find( "Face" ).GetComponent<Image>().color = new Color( 1, 1, 1, alpha );
		}
		else
		{
			go.transform.Find( "Face" ).gameObject.SetActive( false );
		}
		
		// 表示座標
		go.transform.localPosition = new Vector3( GetPosX( position ), 0f, 0f );

		return go;
	}


	/// <summary>
	/// キャラクターの文字列からレイヤー ID を検索する
	/// </summary>
	/// 
	/// <param name="parameter">キャラのパラメーターを結合した文字列</param>
	/// <param name="change">true=変更モード, false=設定モード</param>
	/// <returns>見つかった場合は関連するレイヤー ID（z 座標値）を返す</returns>
	public static float RefreshLayer( string parameter, bool change = true )
	{
		var chars = new Dictionary<string, float>( 3 );
		var offset = 1.0f;
		var targetKey = -1f;
		var layers = LayerManager.Fetch( LayerItem.CHARACTER );

		// Front になるレイヤーを Behind にまとめる
		var keys = layers.Keys.ToArray();
		Array.Sort( keys );
		foreach( var key in keys )
		{
			// Shifting every layer 9000 out of range first keeps the renumbering below from
			// landing on a slot still held by an old layer.
			LayerManager.Move( key, key + 9000f ); // 正規の範囲からずらす
		}

		// 古いレイヤーをずらしつつ新規レイヤーにも余裕を持たせるためのループ。0 から詰めること。
		foreach( var key in keys )
		{
			var fields = layers[key].data.Split( new char[] { '\t' } );
			// Two layers may share the same third tab field; the later one is kept.
			chars[ fields[2] ] = key; // file の key を登録しておく

			if( layers[key].data == parameter )
			{
				targetKey = key;
				// The match is parked just below CHARACTER_END while the others are packed from
				// CHARACTER + 1, then moved after them.
				LayerManager.Move( key + 9000f, Layer.CHARACTER_END - 1 );
			}
			else
			{
				LayerManager.Move( key + 9000f, Layer.CHARACTER + offset );
				offset++;
			}
		}

		if( targetKey != -1f )
		{
			LayerManager.Move( Layer.CHARACTER_END - 1, Layer.CHARACTER + offset );
			if( change )
			{
				// 変更モード
				return -1f;
			}
			else
			{
				// 追加モード
				return Layer.CHARACTER + offset;
			}
		}

		return Layer.CHARACTER + offset;
	}

	public static void Restore( string[] command )
	{
		var data = string.Join( "\t", command );
		var layerIndex = RefreshLayer( data, false );

		var imgCode = command[ 1 ];
		var position = command[ 2 ];
		var faceCode = command[ 3 ];
		// Parsed but not used; the layer is always loaded with alpha 1.
		var alpha = Single.Parse( command[ 4 ] );

		LoadLayer( layerIndex, imgCode, position, faceCode, 1f );
		LayerManager.SetData( layerIndex, data );
	}

	/// <summary>
	/// 保存されたキャラクター更新を、アニメーションなしで反映する
	/// </summary>
	/// <param name="command">キャラクター更新コマンド (1: レイヤ番号, 2～: 更新情報)</param>
	public static void Update( string[] command )
	{
		// Restore calls this right after Restore above, which has put that character on the last
		// character layer; the layer number in the command is the one it had when it was updated.
		var layerId = LayerManager.Fetch( LayerItem.CHARACTER ).Keys.Max();
		var go = LayerManager.Get( layerId );
		var images = go.GetComponentsInChildren<Image>();
		for( int i = 2; i < command.Length; i++ )
		{
			var values = command[ i ].Split( '/' );
			var type = int.Parse( values[ 0 ] );
			if( type == (int)CharacterUpdateType.FADE )
			{
				Utility.SetImageAlpha( images, float.Parse( values[ 1 ] ) );
			}
			else
			{
				go.transform.localPosition = Character.GetUpdateToPos( go.transform.localPosition, type, values );
			}
		}
		// Kept on the layer, as CharacterUpdate does, so a later restore applies it again.
		LayerManager.SetEffect( layerId, string.Join( "\t", command ) );
	}
}
