/*
 * Base MonoBehaviour for views that fill their scene objects from a table of ViewItem entries.
 * InitView looks up every object named in viewItems within the view's scene. Depending on the item
 * type, it then sets an Image sprite, Button sprites or a localized text through ViewUtil, and
 * finally calls the OnInitView hook. Assets come from the item's own bundle name or, when that is
 * empty, from a bundle name derived from the view's type name.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;

namespace CalbeTia
{
	/// <summary>
	/// ビューの基底クラス
	/// </summary>
	public class ViewBase : MonoBehaviour {

		/// <summary>
		/// 画像情報
		/// </summary>
		protected struct ViewItem {
			public string objectName;
			public ViewAssetType objectType;
			public string assetBundleName;
			public string assetName;
			/// <summary>
			/// For Image and Button items, localization adds the language code to the bundle and
			/// asset names. Text items are always looked up by language.
			/// </summary>
			public bool localization;

			/// <summary>
			/// Uses objectName as assetName, for objects whose asset shares their name. An empty
			/// bundle name means the view's own bundle.
			/// </summary>
			public ViewItem(
				string objectName,
				ViewAssetType objectType,
				string assetBundleName = "",
				bool localization = false) {

				this.objectName = objectName;
				this.objectType = objectType;
				this.assetBundleName = assetBundleName;
				this.assetName = objectName;
				this.localization = localization;
			}

			/// <summary>
			/// For objects whose asset name differs from the object name.
			/// </summary>
			public ViewItem(
				string objectName,
				ViewAssetType objectType,
				string assetBundleName,
				string assetName,
				bool localization = false) {

				this.objectName = objectName;
				this.objectType = objectType;
				this.assetBundleName = assetBundleName;
				this.assetName = assetName;
				this.localization = localization;
			}
		}

	    /// <summary>
	    /// Cache for assetBundleName, filled on first read.
	    /// </summary>
	    string __assetBundleName;

	    #region プロパティ
	    /// <summary>
	    /// 初期化用情報
	    /// </summary>
	    protected virtual ViewItem[] viewItems {
	        get;
	        set;
	    }
			
		/// <summary>
		/// アセットバンドルの名前を返す
		/// デフォルトはui/ページ名で、’ページ名View’になっているViewは’ページ名’を返す
		/// ’ページ名View’になっていないViewを使う場合はBaseUtil.CreateViewにassetBundleNameを渡すかこのプロパティを直接実装する
		/// </summary>
		public string assetBundleName {
			get {
	            // Computed once per instance; later reads return the cached string.
	            if (__assetBundleName == null)
	            {
	                string name = this.GetType().Name;
	                // For a type named TitleView this yields "ui/title", in a namespace or not. A type
	                // name without "View" makes LastIndexOf return -1, so Remove throws.
	                __assetBundleName = string.Format("ui/{0}", name.Remove(name.LastIndexOf("View"), "View".Length).ToLower());
	            }
	            return __assetBundleName;
	        }
		}
		#endregion


		/// <summary>
		/// 初期化
		/// インスタンスが作成された直後１度だけ実行される
		/// </summary>
		public virtual void Initialize() {
		}


		/// <summary>
		/// 表示初期化
		/// Viewが表示されるたびに実行される
		/// </summary>
	    public void InitView(SystemLanguage lang)
	    {
	        // A view without viewItems skips InitView entirely, including the OnInitView hook.
	        if (this.viewItems == null)
	        {
	            return;
	        }

	        // langStr falls back to the English code when LangToShort returns null. It is used
	        // only for localized Image and Button items.
	        string langStr = Localization.LangToShort(lang);
	        if (langStr == null)
	        {
	            langStr = Localization.LangToShort(SystemLanguage.English);
	        }

	        // Separately, lang itself becomes English when LangToIndex returns 0. This is the lang
	        // passed to Text items and to OnInitView.
	        if (Localization.LangToIndex(lang) == 0)
	        {
	            lang = SystemLanguage.English;
	        }


	        foreach (ViewItem item in this.viewItems)
	        {
	            // Every object with this name in the scene is collected, and all of them receive
	            // the same asset. Finding none throws.
	            GameObject[] gameObjects = GameObjectUtil.Finds(this.gameObject.scene, item.objectName);
	            if (gameObjects.Length == 0) {
					throw new UnityEngine.UnityException(string.Format("object not found. name = " + item.objectName));
				}

				// string.Empty, the ViewItem default, selects the view's own bundle.
				string assetBundleName = item.assetBundleName == string.Empty ? this.assetBundleName : item.assetBundleName;
				if (item.objectType == ViewAssetType.Image)
	            {
	                // Non-localized items pass an empty code, which ViewUtil treats as no suffix.
	                ViewUtil.SetImageSprite(gameObjects, assetBundleName, item.assetName, item.localization ? langStr : string.Empty);
	            }
	            else if (item.objectType == ViewAssetType.Button)
	            {
	                ViewUtil.SetButtonSprite(gameObjects, assetBundleName, item.assetName, item.localization ? langStr : string.Empty);
	            }
	            else if (item.objectType == ViewAssetType.Text)
	            {
	                // Text items use assetName as the text id and ignore both the bundle name and
	                // the localization flag.
	                ViewUtil.SetText(gameObjects, item.assetName, lang);
	            }
	        }

	        this.OnInitView(lang);
	    }


		/// <summary>
		/// 表示初期化用オーバーライドメソッド
		/// Viewが表示されるたびに実行される
		/// </summary>
		/// <param name="lang"></param>
	    public virtual void OnInitView(SystemLanguage lang)
	    {
		}


		/// <summary>
		/// 子ビューの中からオブジェクト名で検索して該当するオブジェクトを返す
		/// </summary>
		/// <param name="objectName"></param>
		/// <returns></returns>
		public GameObject Find(string objectName)
		{
			// Passes the view's scene and the name to GameObjectUtil.Find, the single-result form
			// of the lookup InitView uses.
			return GameObjectUtil.Find(this.gameObject.scene, objectName);
		}
	}
}
