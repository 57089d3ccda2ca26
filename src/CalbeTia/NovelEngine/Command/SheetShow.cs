/*
 * Shows a solid colour sheet on a character-band layer through ScreenImageShowBase. Field 2 is a
 * colour written as r/g/b/a floats. Its alpha becomes both fromAlpha and toAlpha, so the base
 * tween holds that alpha instead of fading in. IsOverlap is false, so no crossfade with an
 * existing layer takes place.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

	/// <summary>
	/// シート表示
	/// 
	/// 0:シート表示
	/// 1:レイヤ番号
	/// 2:色
	/// </summary>
	public class SheetShow : ScreenImageShowBase
	{
		private int layerCode;
		private Color color;

        protected override bool IsOverlap()
        {
            return false;
        }

        protected override float GetLayerId()
        {
            return Layer.CHARACTER + this.layerCode;
        }

        protected override LayerItem GetLayerItem()
        {
            return LayerItem.SHEET;
        }

        protected override GameObject LoadLayer(float alpha)
        {
            return CalbeTia.NovelEngine.Util.Sheet.LoadLayer(this.layerId, this.color);
        }

		public override void Validate()
		{
			if (this.parameters.Length != 3)
			{
				throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
			}

			this.layerCode = int.Parse(this.parameters[1]);
			// Fewer than four slash-separated parts makes the rgba indexing throw. For example,
			// 0/0/0/0.8 is black at alpha 0.8.
			var rgba = this.parameters[2].Split('/');
			this.color = new Color(float.Parse(rgba[0]), float.Parse(rgba[1]), float.Parse(rgba[2]), float.Parse(rgba[3]));
            this.fromAlpha = this.color.a;
            this.toAlpha = this.color.a;

			this.layerId = GetLayerId();
		}

        public override string[] CreateRewindCommand()
        {
            return new string[]
            {
                "シート非表示",
                this.layerCode.ToString()
            };
        }
    }
}
