/*
 * Creates full-screen color layers. LoadLayer builds a one-pixel white sprite, removes any layer
 * already at that id, then stretches an Image over its parent and tints it with the given color.
 * Restore rebuilds such a layer from a split command and stores the tab-joined command with
 * LayerManager.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine.Util {

    public class Sheet {

        public Sheet() {
        }

        public static GameObject LoadLayer(float layerId, Color color) {

            // The sprite is white, so the Image color alone decides what shows.
            var texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, Color.white);
            texture.Apply();
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            if (LayerManager.Contains(layerId)) {
                LayerManager.Remove(layerId);
            }

            var go = LayerManager.Get<Image>(LayerItem.SHEET, layerId);
            var rect = go.GetComponent<RectTransform>();
            rect.localPosition = Vector3.zero;
            // Zero size with anchors at 0 and 1 makes the rect fill its parent exactly.
            rect.sizeDelta = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.anchorMin = Vector2.zero;
            go.GetComponent<Image>().sprite = sprite;
            go.GetComponent<Image>().color = color;

            return go;
        }

        public static void Restore(string[] command) {
            var color = command[2].Split('/');
            // command[2] holds four slash-separated floats in red/green/blue/alpha order. They are
            // parsed with the invariant culture so a period is always the decimal mark; for
            // example, 0/0/0/0.5 gives half-transparent black.
            var c = new Color(float.Parse(color[0], CultureInfo.InvariantCulture), float.Parse(color[1], CultureInfo.InvariantCulture), float.Parse(color[2], CultureInfo.InvariantCulture), float.Parse(color[3], CultureInfo.InvariantCulture));
            // The layer id is Layer.CHARACTER offset by the integer in command[1].
            float layer = Layer.CHARACTER + int.Parse(command[1]);
            Sheet.LoadLayer(layer, c);
            LayerManager.SetData(layer, string.Join("\t", command));
        }
    }
}
