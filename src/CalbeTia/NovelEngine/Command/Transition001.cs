/*
 * Plays a black bar transition in which two copies of a transition sprite, one rotated 180
 * degrees, slide vertically under a LeanTween.value drive. Field 1 picks the direction, field 2
 * gives the duration in seconds, and field 3 set to 1 removes the bar layer when the tween ends.
 * The bar layer sits at Layer.TRANSITION + 1 and is reused if it is already present. Rewinding
 * swaps the direction and the keep-or-remove flag, so the bars move back the way they came.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    /// <summary>
    /// トランジション
    /// 
    /// 0:トランジション001
    /// 1:トランジション番号
    /// 2:フェードタイム
    /// 3:持続(1=付けたら非表示,0=消さない)
    /// </summary>
    public class Transition001 : AbstractCommand
    {
        /// <summary>
        /// topTransform and bottomTransform are assigned when the bars are built and are moved by
        /// UpdateValue. baseValue and changeValue fix the start offset and the direction for the
        /// transition type.
        /// </summary>
        private RectTransform topTransform;
        private RectTransform bottomTransform;
        private float baseValue;
        private float changeValue;

        public override void Validate()
        {
            if (this.parameters.Length != 4)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }
        }

        /// <summary>
        /// 黒幕生成
        /// </summary>
        /// <returns></returns>
        private void DoTransition(float speed = 1)
        {
            float id = Layer.TRANSITION + 1;
            var type = int.Parse(parameters[1]);
            var sec = float.Parse(parameters[2]);

            GameObject layer;
            float height;

            if (LayerManager.Contains(id))
            {
                // 使い回しはアスペクト比を変えられない
                layer = LayerManager.Get<Image>(LayerItem.TRANSITION, id);
                Image top = layer.GetComponentInChildren<Image>();
                height = top.sprite.rect.height;
            }
            else
            {
                layer = new GameObject(string.Empty, typeof(RectTransform));
                var layerTransform = layer.GetComponent<RectTransform>();
                layerTransform.SetParent(LayerManager.GetCanvas(id).transform);
                layerTransform.anchorMin = new Vector2(0.5f, 0.5f);
                layerTransform.anchorMax = new Vector2(0.5f, 0.5f);
                // The container is screen-sized and centred, while each bar keeps the sprite's own
                // size.
                layerTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
                layerTransform.localPosition = Vector3.zero;
                layerTransform.localScale = Vector3.one;

                var topLayer = new GameObject("top", typeof(RectTransform), typeof(Image));
                topTransform = topLayer.GetComponent<RectTransform>();
                var top = topLayer.GetComponent<Image>();
                var sprite = AssetBundleManager.LoadAsset<Sprite>("transition", "transition_001");
                top.color = Color.black;
                topTransform.SetParent(layerTransform);
                topTransform.anchorMin = new Vector2(0.5f, 0.5f);
                topTransform.anchorMax = new Vector2(0.5f, 0.5f);
                topTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
                // Both bars start 1.5 sprite heights from the centre; UpdateValue(0, 0) then moves
                // them to the type's baseValue.
                topTransform.localPosition = new Vector3(0, sprite.rect.height * 1.5f);
                topTransform.localScale = Vector3.one;
                top.sprite = sprite;

                var bottomLayer = UnityEngine.Object.Instantiate<GameObject>(topLayer, layerTransform);
                bottomLayer.name = "bottom";
                bottomTransform = bottomLayer.GetComponent<RectTransform>();
                bottomTransform.localPosition = new Vector3(0, sprite.rect.height * -1.5f);
                bottomTransform.Rotate(new Vector3(0, 0, 1), 180);

                LayerManager.Set(id, LayerItem.TRANSITION, layer);

                height = sprite.rect.height;
            }

            // トランジションタイプ固有
            if (type == 1)
            {
                // For sprite height h, type 1 starts each bar at 1.44h from the centre and moves
                // it inward by h to 0.44h, and any other type starts at 0.44h and moves outward to
                // 1.44h. With h = 100, that is 144 to 44 for type 1, or 44 to 144 otherwise, so
                // the two types mirror each other.
                baseValue = height * 2 * 0.72f;
                changeValue = 1;
            }
            else
            {
                baseValue = height * 2 * 0.22f;
                changeValue = -1;
            }

            UpdateValue(0, 0);

            LayerManager.UpdateSort();
            this.autoCompleteEvent = false;
            // value runs from 0 to the sprite height over sec / speed seconds; for example, 2
            // seconds at play speed 4 takes 0.5 seconds.
            this.tweenId = LeanTween.value(layer, UpdateValue, 0, height, sec / speed).setOnComplete(OnCompleteTween).id;

        }

        public override void CommandExecute()
        {
            DoTransition();
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                DoTransition(playSpeed);
            }
        }

        public override void CommandRewind(bool screenUpdate)
        {
        }

        public override bool CommandCancel(bool force = false)
        {
            return true;
        }

        public override string[] CreateRewindCommand()
        {
            // トランジション番号切り替え
            string transitionId = parameters[1] == "1" ? "2" : "1";
            // 非表示→表示、表示→非表示に切り替え
            string show = parameters[3] == "0" ? "1" : "0";

            return new string[]
            {
                "トランジション001",
                transitionId,
                parameters[2],
                show
            };
        }

        void UpdateValue(float value, float ratio)
        {
            var pos = topTransform.localPosition;
            // The bars mirror each other. With type 1, base 144 and value 40, the top bar sits at
            // 104 and the bottom bar at -104.
            pos.y = baseValue - value * changeValue;
            topTransform.localPosition = pos;

            pos = bottomTransform.localPosition;
            pos.y = baseValue * -1 + value * changeValue;
            bottomTransform.localPosition = pos;
        }

        void OnCompleteTween()
        {
            float id = Layer.TRANSITION + 1;
            // A field 3 of 1 removes the bar layer. A 0 leaves it in place for a later transition
            // to reuse.
            int delete = parameters.Length >= 4 ? int.Parse(parameters[3]) : 0;
            if (delete == 1)
            {
                LayerManager.Remove(id);
            }

            InvokeCompleteEvent();

            this.tweenId = 0;
        }
    }
}
