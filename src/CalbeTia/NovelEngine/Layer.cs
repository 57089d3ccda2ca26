/*
 * Defines the numeric layer codes that order display layers. Also defines LayerInfo, which pairs a
 * layer's game object with its item kind and optional data and effect strings.
 */
using UnityEngine;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// Layer
    /// </summary>
    public class Layer
    {
        public static float MIN = 0;
        public static float MAX = 10000;

        public static float BACKGROUND = 1;
        public static float WAIT = 2;

        /// <summary>
        /// Character layers are addressed as CHARACTER plus a code, e.g. 3 gives 303. TRANSITION at
        /// 901 lies just past CHARACTER_END.
        /// </summary>
        public static float CHARACTER = 300;
        public static float CHARACTER_END = 900;

        public static float STEEL = 501;

        public static float TRANSITION = 901;
    }

    /// <summary>
    /// LayerInfo
    /// </summary>
    public class LayerInfo
    {
        public GameObject obj;
        public LayerItem item;
        public string data;
        public string effect;
        /// <summary>
        /// data and effect default to empty strings when only the object and item are supplied.
        /// </summary>
        public LayerInfo(GameObject obj, LayerItem item, string data = "", string effect = "")
        {
            this.obj = obj;
            this.item = item;
            this.data = data;
            this.effect = effect;
        }
    }
}
