/*
 * Fades out and removes the still image layer through ScreenImageHideBase, using field 1 as the
 * fade time. Rewinding replays the stored still show command, or, when none is stored, a still
 * hide with a 0 fade.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

	/// <summary>
	/// スチル非表示
	/// 
	/// 0:スチル非表示
	/// 1:秒数
	/// </summary>
	public class SteelHide : ScreenImageHideBase
	{
        protected override float GetLayerId()
        {
            return Layer.STEEL;
        }

        protected override LayerItem GetLayerItem()
        {
            return LayerItem.STEEL;
        }

        public override string[] CreateRewindCommand()
        {
            var command = LayerManager.GetData(layerId);
            if (command == string.Empty)
            {
                return new string[] { "スチル非表示", "0" };
            }

            return command.Split('\t');
        }
    }
}
