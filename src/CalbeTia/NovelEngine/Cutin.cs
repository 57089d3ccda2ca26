/*
 * Loads cut-in sprites through a singleton AssetLoader and places them as UI Images on a given
 * layer. LoadLayer replaces any object already at that layer code, sizes the image to the sprite's
 * pixel rectangle, and applies position and alpha. Restore rebuilds a cut-in from a saved command
 * line and stores that line as the layer's data.
 */
using System;

using UnityEngine;
using CalbeTia.Object;
using CalbeTia.NovelEngine;

namespace CalbeTia.NovelEngine.Util
{
    public class CutinImpl : AssetLoader
    {
        public CutinImpl() : base()
        {
        }
    }

    public class Cutin : SingletonObject<CutinImpl>
    {
        public Cutin():base()
        {
        }

        public static GameObject LoadLayer(float layerCode, string imgCode, Vector3 position, float alpha)
        {
            Sprite sprite = SingletonObject<CutinImpl>.I.Load<Sprite>(imgCode);

            if(LayerManager.Contains(layerCode))
            {
                LayerManager.Remove(layerCode);
            }

            GameObject go = LayerManager.Get<UnityEngine.UI.Image>(LayerItem.CUTIN, layerCode);
            RectTransform rect = go.GetComponent<RectTransform>();

            // Size follows the sprite's own rect, so the cut-in appears at its source pixel size
            // once scale is reset to 1.
            rect.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);

            go.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
            go.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, alpha);

            rect.anchoredPosition = position;
            rect.localScale = new Vector3(1, 1, 1);

            return go;
        }

        public static Sprite LoadImage(string id)
        {
            return SingletonObject<CutinImpl>.I.Load<Sprite>(id);
        }

        public static void Restore(string[] command)
        {
            // command[1] is an offset from Layer.CHARACTER, e.g. "2" gives layer 302. Positions
            // are parsed as integers, so a value like "12.5" throws.
            float layerCode = Layer.CHARACTER + int.Parse(command[1]);
            string imgCode = command[2];
            float posX = int.Parse(command[3]);
            float posY = int.Parse(command[4]);

            // Restored cut-ins are fully opaque, with z fixed at 1.
            LoadLayer(layerCode, imgCode, new Vector3(posX, posY, 1), 1.0f);

            // The tab-joined command is stored on the layer so the same line can be read back
            // later.
            LayerManager.SetData(layerCode, string.Join("\t", command));
        }
    }
}
