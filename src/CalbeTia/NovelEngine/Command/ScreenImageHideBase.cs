/*
 * Fades out and removes an image layer that a subclass selects through GetLayerId and
 * GetLayerItem. Validate reads a two-field command whose second field is the fade time and fixes
 * layerId. CommandExecute then tweens the layer's alpha to 0, and when the tween completes or is
 * cancelled, OnCompleteTween removes the layer from LayerManager and fires the complete event.
 * Fast-forwarding skips the fade and removes the layer at once.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    /// <summary>
    /// スクリーンに表示されている画像を非表示にする。
    /// </summary>
    public abstract class ScreenImageHideBase : AbstractCommand
    {
        protected GameObject layer;
        protected float layerId;
        protected float fadeTime;

        /// <summary>
        /// LayerManagerに管理されているレイヤーID
        /// </summary>
        /// <returns></returns>
        protected abstract float GetLayerId();

        /// <summary>
        /// レイヤー種別
        /// </summary>
        /// <returns></returns>
        protected abstract LayerItem GetLayerItem();

        public override void Validate()
        {
            if (this.parameters.Length != 2)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            this.layerId = GetLayerId();
            this.fadeTime = float.Parse(this.parameters[1]);
        }

        public override void CommandExecute()
        {
            if (!LayerManager.Contains(this.layerId))
            {
                return;
            }

            this.layer = LayerManager.Get<Image>(GetLayerItem(), this.layerId);
            // With autoCompleteEvent cleared, completion is left to OnCompleteTween, which calls
            // InvokeCompleteEvent only after the layer is removed.
            this.autoCompleteEvent = false;
            this.tweenId = LeanTween.alpha(this.layer.GetComponent<RectTransform>(), 0, this.fadeTime).setOnComplete(OnCompleteTween).id;
        }

        public override void CommandForward(bool screenUpdate)
        {
            LayerManager.Remove(this.layerId);
        }

        public override bool CommandCancel(bool force = false)
        {
            // Cancelling stops the running tween, sets alpha to 0 and takes the same completion
            // path, so the layer is removed whether or not the fade had finished.
            if (this.tweenId != 0)
            {
                LeanTween.cancel(this.tweenId);
                this.tweenId = 0;
            }

            var color = this.layer.GetComponent<Image>().color;
            color.a = 0;
            this.layer.GetComponent<Image>().color = color;

            OnCompleteTween();

            return false;
        }

        void OnCompleteTween()
        {
            LayerManager.Remove(this.layerId);
            InvokeCompleteEvent();
        }

    }
}
