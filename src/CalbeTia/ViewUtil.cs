/*
 * Static helpers that apply loaded assets and localized text to groups of UI objects. The sprite
 * setters build a language suffix, load sprites through AssetBundleManager, and assign them to
 * every given object, throwing when one lacks the needed component. SetText does the same with a
 * string from Localization. InitRectTransform resets a rect to a centered element at its parent's
 * center.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia
{
	/// <summary>
	/// View関係のユーティリティ
	/// </summary>
	public class ViewUtil {

	    /// <summary>
	    /// Imageスプライトを画像に設定する
	    /// #note 別言語にも対応
	    /// </summary>
	    /// <param name="gameObjects"></param>
	    /// <param name="assetBundleName"></param>
	    /// <param name="lang">オプション たとえば __jp とかそういう国コードが入る</param>
	    /// <exception cref="System.Exception">Imageが見つからない場合</exception>
	    public static void SetImageSprite(GameObject[] gameObjects, string assetBundleName, string assetName, string lang = "")
	    {
			// A code such as jp becomes the suffix _jp, which is appended to both the bundle and
			// the asset name: bundle ui/title with asset logo loads logo_jp from ui/title_jp. An
			// empty code adds nothing.
			lang = lang != string.Empty ? "_" + lang : string.Empty;

	        // 各言語のスプライトは指定が違うだけでアセットバンドルは共通のため指定用文字列は別に持つ
	        assetBundleName += lang;
	        // The sprite is loaded once and shared by every object. If an object lacks an Image,
	        // the exception leaves the objects before it already updated.
	        Sprite sprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, assetName + lang);
	        foreach (var gameObject in gameObjects) {

	            Image image = gameObject.GetComponent<Image>();
	            if (image == null)
	            {
					throw new System.Exception(
						string.Format("not found Image component in {0}. assetBundleName={1},assetName={2},lang={3}", 
							gameObject.name, assetBundleName, assetName, lang));
	            }

	            image.sprite = sprite;
	        }
	    }

	    #region SetButtonSprite
	    /// <summary>
	    /// Buttonスプライトを画像に設定する
	    /// </summary>
	    /// <param name="gameObjects"></param>
	    /// <param name="assetBundleName"></param>
	    /// <param name="assetName"></param>
	    public static void SetButtonSprite(GameObject[] gameObjects, string assetBundleName, string assetName, string lang = "")
	    {
			// Same suffix rule as SetImageSprite.
			lang = lang != string.Empty ? "_" + lang : string.Empty;
			// 各言語のスプライトは指定が違うだけでアセットバンドルは共通のため指定用文字列は別に持つ
			assetBundleName += lang;

			string key;
			Sprite normalSprite = null;
			Sprite disableSprite = null;
			Sprite highlightSprite = null;
			Sprite pressSprite = null;

			// Optional state sprites are named assetName plus _disable, _highlight or _press, then
			// the language suffix, for example btn_press_jp. Each is loaded only if the bundle
			// contains it; otherwise that state stays null.
			key = assetName + "_disable" + lang;
			if (AssetBundleManager.Contains(assetBundleName, key))
			{
				disableSprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, key);
			}

			key = assetName + "_highlight" + lang;
			if (AssetBundleManager.Contains(assetBundleName, key)) {
				highlightSprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, key);
			}

			key = assetName + "_press" + lang;
			if (AssetBundleManager.Contains(assetBundleName, key)) {
				pressSprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, key);
			}

			//select未定義

			foreach (var gameObject in gameObjects) {
	            Button button = gameObject.GetComponent<Button>();
	            Image image = gameObject.GetComponent<Image>();
	            if (button == null || image == null) {
					throw new System.Exception(
						string.Format("not found Button or Image component in {0}. assetBundleName={1},assetName={2},lang={3}", 
							gameObject.name, assetBundleName, assetName, lang));
				}

				// The normal sprite, named assetName plus the suffix with no state part, is loaded
				// inside the loop, once per object, without a Contains check.
				image.sprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, assetName + lang);

				SpriteState spriteState;
				// A fresh SpriteState replaces the button's whole state set, so any state not
				// loaded above is left empty on the button.
				spriteState = new SpriteState();
				spriteState.disabledSprite = disableSprite;
				spriteState.highlightedSprite = highlightSprite;
				spriteState.pressedSprite = pressSprite;
				button.spriteState = spriteState;
	        }
	    }
	    #endregion


	    /// <summary>
	    /// Textに文字列を設定する
	    /// </summary>
	    /// <param name="gameObjects"></param>
	    /// <param name="textId"></param>
	    /// <param name="lang"></param>
	    public static void SetText(GameObject[] gameObjects, string textId, SystemLanguage lang)
	    {
			// The text is looked up once and written to every object. A missing Text component
			// throws after the earlier objects have already been set.
			string text = Localization.GetText(textId, lang);
	        foreach (var gameObject in gameObjects) {
	            UnityEngine.UI.Text textComponent = gameObject.GetComponent<UnityEngine.UI.Text>();
	            if (textComponent == null) {
					throw new System.Exception(string.Format("not found Text component in {0}. textId={1},lang={2}", 
						gameObject.name, textId, lang));
				}

				textComponent.text = text;
	        }
	    }

	    /// <summary>
	    /// RectTransform上で使われる最も基本的処理の初期化
	    /// </summary>
	    public static void InitRectTransform(RectTransform transform) {
	        // Resets scale, rotation, anchors, position and pivot to a centered default; sizeDelta
	        // is left as it was.
	        transform.localScale = Vector3.one;
	        transform.localEulerAngles = Vector3.zero;
	        transform.anchoredPosition = Vector2.zero;
	        transform.anchorMin = new Vector2(0.5f, 0.5f);
	        transform.anchorMax = new Vector2(0.5f, 0.5f);
	        // The local position is set after the world position, so the element sits at its
	        // parent's centre wherever the parent is.
	        transform.position = Vector3.zero;
	        transform.localPosition = Vector3.zero;
	        transform.pivot = new Vector2(0.5f, 0.5f);
	    }
	}
}
