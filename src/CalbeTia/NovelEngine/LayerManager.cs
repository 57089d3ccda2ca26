/*
 * Keeps a registry of novel display layers keyed by a float index. Each layer pairs a GameObject
 * with its item kind, a data string and an effect string. Indices must lie within
 * Layer.MIN..Layer.MAX, and the SortedDictionary keeps them in ascending order, which UpdateSort
 * applies as Unity sibling order. Initialize must run first to supply parent canvases, and it also
 * clears every existing layer. Set, Get<T> and Move register or relocate layers, while every
 * Remove overload goes through RemoveLayer, which releases sprites and destroys objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

namespace CalbeTia.NovelEngine
{
	/// <summary>
	/// レイヤー情報
	/// </summary>
	public class LayerManager : CalbeTia.Object.SingletonMonoBehaviour<LayerManager>
	{
		private GameObject[] parentCanvas;
		/// <summary>
		/// Ascending key order here becomes draw order through UpdateSort: a lower index gets a
		/// lower sibling index and is drawn behind higher ones.
		/// </summary>
		private SortedDictionary<float, LayerInfo> layers = new SortedDictionary<float, LayerInfo> ();

		public static SortedDictionary<float, LayerInfo> Layers {
			get {
				return I.layers;
			}
		}

		public GameObject[] ParentCanvas {
			get {
				return parentCanvas;
			}
		}

		/*
     * LayerManager.initializeで登録するCanvasを決定する
     * ビューアと本編でCanvasが違うため利用で分けている
     */
		public static Func<float, GameObject> GetCanvas = (float index) => 
		{	
			// GetCanvas can be replaced by assigning it. This default ignores the index, parents
			// every layer to the first canvas, and throws when Initialize was given an empty
			// array.
			if(I.parentCanvas.Length == 0) throw new Exception("parentCanvas is none. call LayerManager::Initialize");
			return I.parentCanvas[0];
		};

    /// <summary>
    /// レイヤーを初期化する
    /// </summary>
		public static void Initialize (GameObject[] objs)
		{
            // A null entry is rejected before anything is stored. The Remove call then destroys
            // all previously registered layers, so reinitializing starts with no layers.
            if (Array.IndexOf(objs, null) != -1) throw new Exception(string.Format("game object is null. length={0}", objs.Length));
            I.parentCanvas = objs;
			Remove ();
		}

    /// <summary>
    /// レイヤーを初期化する
    /// </summary>
    public static void Initialize(GameObject obj)
		{
			Initialize (new GameObject[] { obj });
		}

		static void ValidateIndex (float index)
		{
			// Both bounds are inclusive, so MIN and MAX themselves are accepted.
			if (index < Layer.MIN || index > Layer.MAX) {
				throw new Exception (string.Format ("layer index between {0} and {1}. value={2}", Layer.MIN, Layer.MAX, index));
			}
		}

		/// <summary>
		/// 存在するか？
		/// </summary>
		public static bool Contains (float index)
		{
			return Layers.ContainsKey (index);
		}

		/// <summary>
		/// 指定した範囲のレイヤー情報を返す
		/// </summary>
		public static Dictionary<float, LayerInfo> Fetch (float startIndex, float endIndex, LayerItem item = LayerItem.ANY)
		{
			// Builds a new dictionary rather than a view, so the Remove overloads can walk its
			// keys while RemoveLayer deletes entries from layers.
			var fetchLayers = new Dictionary<float, LayerInfo> (I.layers.Count);
			foreach (var layerKeyValue in I.layers) {
				if (layerKeyValue.Key >= startIndex && layerKeyValue.Key <= endIndex) {
					if (item == LayerItem.ANY || item == layerKeyValue.Value.item) {
						fetchLayers.Add (layerKeyValue.Key, layerKeyValue.Value);
					}
				}
			}
			return fetchLayers;
		}
		/// <summary>
		/// 指定した範囲のレイヤー情報を返す
		/// </summary>
		public static Dictionary<float, LayerInfo> Fetch (LayerItem item = LayerItem.ANY)
		{
			return Fetch (Layer.MIN, Layer.MAX, item);
		}

		public static GameObject Get (float index)
		{
			ValidateIndex (index);

			// Unlike Get<T>, a missing layer is an error here rather than being created.
			if (!Layers.ContainsKey (index)) {
				throw new Exception ("not found layer. index=" + index);
			} else {
				return I.layers [index].obj;
			}
		}

		/// <summary>
		/// 指定インデックスのレイヤーを取得する
		/// 無ければ RectTransform と T を持つレイヤーを作成して登録する
		/// </summary>
		public static GameObject Get<T> (LayerItem item, float index) where T : Component
		{
			ValidateIndex (index);

			// An existing layer is returned as it is, even if its item kind or components differ
			// from item and T.
			if (!Layers.ContainsKey (index)) {
				Set (index, item, new GameObject (string.Empty, typeof(RectTransform), typeof(T)));
			}
			return I.layers [index].obj;
		}
		
		/// <summary>
		/// 背景レイヤーを挿入する
		/// すでにレイヤーが設定済みなら削除して新規設定する
		/// </summary>
		public static void Set (float index, LayerItem item, GameObject obj)
		{
			ValidateIndex (index);

			// Replacing a layer destroys the previous object and releases its sprites. The new
			// LayerInfo starts with empty data and effect strings.
			if (Layers.ContainsKey (index)) {
				I.RemoveLayer (index, true);
			}
			// GetCanvas chooses the parent. Sibling order among layers is not adjusted until
			// UpdateSort runs.
			obj.transform.SetParent (GetCanvas(index).transform);
            obj.name = "Novel Layer " + index;
			Layers [index] = new LayerInfo (obj, item, string.Empty, string.Empty);
		}

		/// <summary>
		/// レイヤーの番号を変更する
		/// </summary>
		public static GameObject Move (float fromIndex, float toIndex)
		{
			ValidateIndex (fromIndex);
			ValidateIndex (toIndex);

			if (Layers.ContainsKey (toIndex)) {
				throw new Exception (string.Format ("already layer. from={0},to={1}", fromIndex, toIndex));
			}
			// A missing fromIndex makes this indexer throw. The same LayerInfo is then registered
			// under toIndex, and RemoveLayer runs with deleteObject false, so only the old key is
			// dropped and the object survives.
			var obj = Layers [fromIndex].obj;
            obj.name = "Novel Layer " + toIndex;
            Layers[fromIndex].obj = obj;
			Layers.Add (toIndex, Layers [fromIndex]);
			I.RemoveLayer (fromIndex, false);
			
			return obj;
		}

		/// <summary>
		/// レイヤーを削除する
		/// </summary>
		public static void Remove (float index)
		{
			I.RemoveLayer (index);
		}

		/// <summary>
		/// 全レイヤーを削除する
		/// </summary>
		public static void Remove ()
		{
			Remove (Layer.MIN, Layer.MAX, LayerItem.ANY);
		}

		/// <summary>
		/// 指定した範囲のレイヤーを削除する
		/// </summary>
		public static void Remove (float startIndex, float endIndex, LayerItem item = LayerItem.ANY)
		{
			var layers = Fetch (startIndex, endIndex, item);
			I.RemoveLayers (layers.Keys.ToArray ());
		}

		/// <summary>
		/// 指定したアイテムのレイヤーを削除する
		/// </summary>
		public static void Remove (LayerItem item)
		{
			Remove (Layer.MIN, Layer.MAX, item);
		}

		/// <summary>
		/// レイヤーに登録しているオブジェクトを削除する
		/// </summary>
		void RemoveLayer (float index, bool deleteObject = true)
		{
			ValidateIndex (index);

			// After validation, a missing index does nothing, so removing the same index twice has
			// no further effect.
			if (layers.ContainsKey (index)) {
				if (deleteObject && Layers [index].obj != null) {

					var images = Layers [index].obj.GetComponentsInChildren<Image> ();
					foreach (var image in images) {
						// background add.
						if (image.sprite != null) {
							// Only these item kinds unload their sprite asset; a sheet's own texture and
							// sprite are destroyed; for other kinds the sprite reference is just cleared.
							if (Layers [index].item == LayerItem.BACKGROUND
							|| Layers [index].item == LayerItem.CHARACTER 
							|| Layers [index].item == LayerItem.CUTIN
							|| Layers [index].item == LayerItem.STEEL
							) {
								Resources.UnloadAsset(image.sprite);
                            } else if (Layers [index].item == LayerItem.SHEET) {
								GameObject.Destroy (image.sprite.texture);
								GameObject.Destroy (image.sprite);
							}
							image.sprite = null;
						}
					}
					// The object is destroyed only when deleteObject is true. Move depends on the
					// false case to keep the object it relocates.
					GameObject.Destroy (Layers [index].obj);
					Layers [index].obj = null;
				}
				Layers [index] = null;
				Layers.Remove (index);
			}
		}

		/// <summary>
		/// 登録してあるオブジェクトを削除する
		/// </summary>
		void RemoveLayers (float[] indexes, bool deleteObject = true)
		{
			foreach (float index in indexes) {
				RemoveLayer (index, deleteObject);
			}
		}

		/// <summary>
		/// レイヤー情報に存在するオブジェクトの順番をUnity上で変更する
		/// </summary>
		public static void UpdateSort ()
		{
			// Example: keys 1, 2.5 and 10 get sibling indices 0, 1 and 2, so layer 10 is drawn on
			// top. Every registered obj must still exist and have a RectTransform.
			var siblingIndex = 0;
			foreach (var value in Layers.Values) {
				value.obj.GetComponent<RectTransform> ().SetSiblingIndex (siblingIndex);
				siblingIndex++;
			}
		}

		/// <summary>
		/// 指定インデックスのレイヤーアイテム(キャラ、背景、台詞、音楽、音声 etc...)の種類を取得する
		/// </summary>
		public static LayerItem GetItem (float index)
		{
			// A missing index gives NONE here, and GetData and GetEffect return empty strings,
			// rather than throwing.
			return I.layers.ContainsKey (index) ? I.layers [index].item : LayerItem.NONE;
		}

		/// <summary>
		/// 指定インデックスのレイヤーデータ(::image::chara/imagetest/chara_ex03_cos01_s:normal)を取得する
		/// </summary>
		public static string GetData (float index)
		{
			return I.layers.ContainsKey (index) ? I.layers [index].data : string.Empty;
		}

		/// <summary>
		/// 指定インデックスのレイヤーデータ(::image::chara/imagetest/chara_ex03_cos01_s:normal)を取得する
		/// </summary>
		public static void SetData (float index, string data)
		{
			ValidateIndex (index);

			if (!I.layers.ContainsKey (index)) {
				throw new Exception (string.Format ("not found layer. index={0}", index));
			}

			I.layers [index].data = data;
		}

		/// <summary>
		/// レイヤーに登録されているエフェクト情報を取得
		/// </summary>
		public static string GetEffect (float index)
		{
			return I.layers.ContainsKey (index) ? I.layers [index].effect : string.Empty;
		}

		/// <summary>
		/// レイヤーに登録されているエフェクト情報を設定
		/// </summary>
		public static void SetEffect (float index, string data)
		{
			// Unlike SetData, there is no range check here, and a missing index throws
			// KeyNotFoundException from the indexer.
			I.layers [index].effect = data;
		}

		/// <summary>
		/// デバッグ用のダンプ
		/// </summary>
		public static void Dump ()
		{
		}
	}
}
