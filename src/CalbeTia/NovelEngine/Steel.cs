/*
 * Shows a character's still image on the single STEEL layer. The sprite is loaded through the
 * SteelImpl loader singleton by character id and steel id, and the layer is sized to the sprite's
 * pixel size. Restore reloads the image at full opacity for the display command and removes the
 * layer for any other command, then sorts the layers again.
 */
using UnityEngine;
using UnityEngine.UI;
using CalbeTia.Object;

namespace CalbeTia.NovelEngine.Util {

    public class SteelImpl : AssetLoader {
    }

    public class Steel : SingletonObject<SteelImpl> {

        public Steel() {
        }

        public static GameObject LoadLayer(int charId, string steelId, float alpha) {
            var sprite = I.Load<Sprite>(charId.ToString(), steelId);
            var go = LayerManager.Get<Image>(LayerItem.STEEL, Layer.STEEL);

            go.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            go.GetComponent<Image>().sprite = sprite;
            // Only alpha varies; white leaves the sprite's own colors unchanged.
            go.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, alpha);

            return go;
        }

        public static void Restore(string[] data) {
            if (data[0] == "スチル表示") {
                LoadLayer(int.Parse(data[1]), data[2], 1.0f);

            } else {
                LayerManager.Remove(Layer.STEEL);
            }

            LayerManager.UpdateSort();
        }
    }
}
