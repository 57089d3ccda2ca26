/*
 * Shows an image on a LayerManager layer with an alpha fade; subclasses choose the layer id, the
 * layer kind and how the image is built. A subclass Validate must set layerId, fadeTime and
 * fromAlpha before CommandExecute. The tab-joined parameters are stored as the layer's data, so
 * rewinds can replay the command. When IsOverlap is true, an existing image is moved to layerId -
 * 1 and removed only after the new image finishes fading in, which gives a crossfade.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    /// <summary>
    /// 指定レイヤーに背景、キャラクター、スチル等を表示する。
    /// Execute処理とForward処理は<see cref="ScreenImageShowBase.OnCompleteTween"/>の処理だけ違うが、共通化していない。
    /// </summary>
    public abstract class ScreenImageShowBase : AbstractCommand
    {
        protected GameObject oldLayer;
        protected GameObject layer;
        protected float layerId;
        protected float fadeTime;
        protected float fromAlpha;
        protected float toAlpha;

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

        /// <summary>
        /// レイヤー生成
        /// </summary>
        /// <returns></returns>
        protected abstract GameObject LoadLayer(float alpha);

        protected virtual bool IsOverlap()
        {
            return true;
        }

        /// <summary>
        /// The defaults are a fade from alpha 0 to 1 with no old layer; subclasses may change
        /// fromAlpha and toAlpha in their Validate.
        /// </summary>
        protected override void Initialize()
        {
            oldLayer = null;
            layer = null;
            layerId = 0;
            fadeTime = 0;
            fromAlpha = 0;
            toAlpha = 1;
        }

        public override void CommandExecute()
        {
            if (IsOverlap() && LayerManager.Contains(this.layerId))
            {
                // The old image moves down one id, for example from 10 to 9, so the new image can
                // take id 10 while the old one stays on screen until OnCompleteTween removes id 9.
                this.oldLayer = LayerManager.Move(this.layerId, this.layerId - 1);
            }

            this.layer = LoadLayer(this.fromAlpha);
            LayerManager.SetData(this.layerId, string.Join("\t", this.parameters));
            LayerManager.UpdateSort();

            this.autoCompleteEvent = false;
            this.tweenId = LeanTween.alpha(this.layer.GetComponent<RectTransform>(), this.toAlpha, this.fadeTime).setOnComplete(OnCompleteTween).id;
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                // With screen updates, the image is loaded fully opaque and no tween runs. Without
                // them, only the layer data is stored.
                LoadLayer(1);
                LayerManager.UpdateSort();
            }

            LayerManager.Get<Image>(GetLayerItem(), this.layerId);
            LayerManager.SetData(this.layerId, string.Join("\t", this.parameters));
        }

        public override bool CommandCancel(bool force = false)
        {
            if (this.tweenId != 0)
            {
                LeanTween.cancel(this.tweenId);
                this.tweenId = 0;
            }

            var color = this.layer.GetComponent<Image>().color;
            color.a = this.toAlpha;
            this.layer.GetComponent<Image>().color = color;

            OnCompleteTween();

            return false;
        }

        void OnCompleteTween()
        {
            // oldLayer is set only when an overlap move happened, so a non-overlapping show never
            // removes layerId - 1.
            if (this.oldLayer != null)
            {
                LayerManager.Remove(this.layerId - 1);
            }

            InvokeCompleteEvent();
        }
    }
}
