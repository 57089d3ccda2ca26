/*
 * Static Background methods load sprites through BackgroundImpl's AssetLoader behaviour. They
 * place a sprite as a centred image on the background layer, or restore that layer from a history
 * record.
 */
using UnityEngine;
using CalbeTia.Object;
namespace CalbeTia.NovelEngine {
	public class BackgroundImpl : AssetLoader {
	}
	public class Background :  SingletonObject<BackgroundImpl> {
		public static GameObject LoadLayer(string id, float alpha) {
			Sprite sprite = I.Load<Sprite>(id);
			GameObject obj = LayerManager.Get<UnityEngine.UI.Image>(LayerItem.BACKGROUND, Layer.BACKGROUND);
			var rt = obj.GetComponent<RectTransform> ();
			obj.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
			// Sizes the image to the sprite's own pixel size; if Load returns null, this line
			// throws.
			rt.sizeDelta = new Vector2 (sprite.rect.width, sprite.rect.height);
			rt.anchoredPosition = Vector2.zero;
			rt.anchoredPosition3D = Vector3.zero;
			rt.anchorMax = new Vector2 (0.5f, 0.5f);
			rt.anchorMin = new Vector2 (0.5f, 0.5f);
			obj.GetComponent<UnityEngine.UI.Image>().color = new Color (1, 1, 1, alpha);
			return obj;
		}

		public static Sprite LoadImage(string id) {
			return I.Load<Sprite>(id);
		}

		public static void Restore (string[] data) {
			// A record whose first element matches this tag redraws the background at full alpha;
			// any other record clears the layer.
			if (data[0] == "背景表示") {
				LoadLayer (data [1], 1);
			} else {
				LayerManager.Remove (Layer.BACKGROUND);
			}
			LayerManager.UpdateSort ();
		}
	}
}
