/*
 * Sets the alpha of each Image's color and keeps its RGB. Because Color is a struct, each color is
 * copied, changed and assigned back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine {
    public class Utility {
        public Utility() {
        }

        public static void SetImageAlpha(Image[] images, float alpha) {
            for (int i = 0; i < images.Length; i++) {
                var c = images[i].color;
                c.a = alpha;
                images[i].color = c;
            }
        }
    }
}
