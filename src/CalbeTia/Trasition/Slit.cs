/*
 * Runs a slit-style screen transition through a material loaded from an asset bundle. Initialize
 * creates a UI Image with a 1x1 white sprite and a private copy of the material, and sets its
 * split count, fade type and direction. Start tweens the material's _AnimTime with LeanTween, from
 * 0 to 1, or from 1 to 0 with the fade type flipped when reversed. Stop cancels the tween, can
 * jump to the end value, and calls the completion callback. Initialize must run before Start or
 * Stop, which use the material it creates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.Trasition
{
    public class Slit
    {
        #region Fields

        private string assetBundle;
        private string assetName;
        public GameObject gameObject { get; private set; }
        private int tweenId = 0;
        private Action OnComplete;
        private Material material;
        private SlitFadeType fadeType;
        private float fromValue;
        private float toValue;

        #endregion

        #region Public Methods

        public Slit(string assetBundle = "", string assetName = "")
        {
            // Empty names fall back to the transition bundle and the slit asset; any other value,
            // null included, is kept.
            this.assetBundle = assetBundle == string.Empty ? "transition" : assetBundle;
            this.assetName = assetName == string.Empty ? "slit" : assetName;
        }
        #endregion

        #region Private Methods

        protected GameObject CreateGameObject(Transform parent, string name, Vector3 position, Vector2 size)
        {
            // create GameObjcet.
            GameObject obj = new GameObject(name,
                typeof(RectTransform),
                typeof(Image));

            RectTransform rt = obj.GetComponent<RectTransform>();
            // With no parent, the object stays at the scene root; the position is applied as a
            // local position after parenting.
            if (parent != null)
            {
                rt.SetParent(parent);
            }
            rt.localPosition = position;
            rt.sizeDelta = size;
            rt.localScale = Vector3.one;

            return obj;
        }

        protected void CreateMaterial(GameObject obj, float splitCount, SlitFadeType fadeType, SlitDirection fadeDirection, Color color)
        {
            // create Texture.
            Texture2D texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, Color.white);
            texture.Apply();
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            // create Material.
            Material mat = AssetBundleManager.LoadAsset<Material>(assetBundle, assetName);
            // Copying the loaded material keeps property changes on this slit from altering the
            // shared asset and other slits.
            material = new Material(mat);
            // Shader properties are set as floats, so the enum values are passed through their
            // numeric casts.
            material.SetFloat("_Split", splitCount);
            material.SetFloat("_FadeType", (float)fadeType);
            material.SetFloat("_Reverse", (float)fadeDirection);
            obj.GetComponent<Image>().material = material;
            obj.GetComponent<Image>().sprite = sprite;
            obj.GetComponent<Image>().color = color;
        }

        #endregion

        #region Public Methods

        public GameObject Initialize(Transform parent, float splitCount, SlitFadeType fadeType, SlitDirection fadeDirection, Color color, Vector3 position, Vector2 size)
        {
            this.fadeType = fadeType;
            gameObject = CreateGameObject(parent, string.Empty, position, size);
            CreateMaterial(gameObject, splitCount, fadeType, fadeDirection, color);
            return gameObject;
        }
        public void Start(float fadeTime, Action onComplete, bool reverse = false)
        {
            if (reverse)
            {
                fromValue = 1.0f;
                toValue = 0.0f;
                // For reverse the fade type flips: Transparent becomes 1 (Opaque) and Opaque becomes 0.
                material.SetFloat("_FadeType", fadeType == SlitFadeType.Transparent ? 1 : 0);
            }
            else
            {
                fromValue = 0.0f;
                toValue = 1.0f;
                material.SetFloat("_FadeType", (float)fadeType);
            }
            OnComplete = onComplete;
            // The tween id is kept so that Stop can cancel the tween; each tween step writes the
            // current value to the material.
            tweenId = LeanTween.value(gameObject, UpdateValue, fromValue, toValue, fadeTime)
                .setOnComplete(OnComplete).id;
        }
        /// <summary>
        /// Jumps to the end value when update is true, and calls the completion callback, if one was
        /// given, even when no tween was running.
        /// </summary>
        public void Stop(bool update = true)
        {
            // A zero id means no tween has been recorded since construction or since the last
            // Stop.
            if (tweenId != 0)
            {
                LeanTween.cancel(tweenId);
                tweenId = 0;
            }
            if (update)
                UpdateValue(toValue, 1f);

            if (OnComplete != null)
                OnComplete();
        }
        #endregion
        #region LeanTween Action
        private void UpdateValue(float value, float ratio)
        {
            material.SetFloat("_AnimTime", value);
        }
        #endregion
    }
}
