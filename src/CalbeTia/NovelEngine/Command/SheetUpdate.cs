/*
 * Tweens an existing sheet's colour to a new one over a fade time, and removes the sheet
 * afterwards when field 4 is 1. Validate parses the fields and throws unless the target layer
 * holds a sheet. CommandExecute records the current colour, then LeanTween.value drives
 * UpdateValue, which lerps from that colour to the target.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    /// <summary>
    /// シート色更新
    /// 
    /// 0:シート色更新
    /// 1:レイヤ番号
    /// 2:色
    /// 3:フェードタイム
    /// (4):削除フラグ 	付けなければ無指定(非表示フラグは付いてなかった)
    /// 					1=非表示
    /// 					0=無指定
    /// </summary>
    public class SheetUpdate : AbstractCommand
    {
        private float layerId;
        private Color color;
        private float fadeTime;
        private int deleteFlag;

        /// <summary>
        /// image and fromColor are set in CommandExecute and read by UpdateValue on every tween
        /// step.
        /// </summary>
        private Image image;
        private Color fromColor;

        public override void Validate()
        {
            if (this.parameters.Length != 4 && this.parameters.Length != 5)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            this.layerId = Layer.CHARACTER + int.Parse(this.parameters[1]);
            var rgba = this.parameters[2].Split('/');
            this.color = new Color(float.Parse(rgba[0]), float.Parse(rgba[1]), float.Parse(rgba[2]), float.Parse(rgba[3]));
            this.fadeTime = float.Parse(this.parameters[3]);
            // A missing fifth field counts as 0, so the sheet stays. Only the exact value 1
            // removes it.
            this.deleteFlag = this.parameters.Length >= 5 ? int.Parse(this.parameters[4]) : 0;

            // Throws when the layer is absent or not a sheet.
            if (!LayerManager.Contains(this.layerId) || LayerManager.GetItem(this.layerId) != LayerItem.SHEET)
            {
                throw new UnityException("not found sheet. ");
            }
        }

        public override void CommandExecute()
        {
            var layer = LayerManager.Get<Image>(LayerItem.SHEET, this.layerId);
            image = layer.GetComponentInChildren<Image>();
            this.autoCompleteEvent = false;
            this.fromColor = image.color;
            this.tweenId = LeanTween.value(layer, UpdateValue, 0, 1, this.fadeTime).setOnComplete(OnCompleteTween).id;
        }

        public override void CommandForward(bool screenUpdate)
        {
            // The new colour is kept as the sheet's show data, which Restore rebuilds it from.
            LayerManager.SetData(this.layerId, string.Join("\t", new string[] { CommandTag.SHEETSHOW, this.parameters[1], this.parameters[2] }));
            if (screenUpdate)
            {
                // Dividing by playSpeed shortens the fade during fast-forward; for example, a 2
                // second fade at speed 4 runs for 0.5 seconds.
                this.fadeTime /= playSpeed;
                CommandExecute();
            }
            else if (this.deleteFlag == 1)
            {
                // Without a screen update no tween runs OnCompleteTween, so a sheet flagged for
                // deletion is removed here directly.
                LayerManager.Remove(this.layerId);
                LayerManager.UpdateSort();
            }
        }

        public override bool CommandCancel(bool force = false)
        {
			return true;
		}

        public override string[] CreateRewindCommand()
        {
            // Instead of returning a command, this method pushes its rewind steps onto
            // context.history and returns null; it also returns null when the sheet is gone. The
            // first pushed step restores the sheet's colour as read at call time, using the
            // original fade time and no delete flag.
            if (!LayerManager.Contains(layerId))
            {
                return null;
            }

            var layer = LayerManager.Get<Image>(LayerItem.SHEET, this.layerId);
            var image = layer.GetComponent<Image>();
            string color = string.Format("{0}/{1}/{2}/{3}", image.color.r, image.color.g, image.color.b, image.color.a);
            string[] command;
            command = new string[] { "シート更新", this.parameters[1], color, this.parameters[3], "0" };
            context.history.Push(context.currentLine, command);

            // 更新中に削除されていた場合、Updateを削除タグ無しで追加
            if (this.deleteFlag == 1)
            {
                command = new string[] { "シート表示", this.parameters[1], this.parameters[2] };
                context.history.Push(context.currentLine, command);
            }

            return null;
        }

        void OnCompleteTween()
        {
            if (this.deleteFlag == 1)
            {
                // PostExecuteでForwardが呼ばれるので、レイヤーを削除しておく
                LayerManager.Remove(this.layerId);
                LayerManager.UpdateSort();
            }

            InvokeCompleteEvent();
        }

        void UpdateValue(float value, float ratio)
        {
            // ratio runs from 0 to 1 across the tween, so at ratio 0.5 the sheet shows the
            // midpoint between fromColor and the target colour.
            image.color = Color.Lerp(fromColor, color, ratio);
        }
    }
}
