/*
 * Removes a solid colour sheet from a character-band layer through ScreenImageHideBase; this
 * Validate reads only field 1 and fixes the fade time at 0. Validate throws unless the layer
 * exists and holds a sheet. The rewind replays the stored sheet show command, but with its colour
 * replaced by the sheet's current colour.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

	/// <summary>
	/// シート非表示
	/// 
	/// 0:シート非表示
	/// 1:レイヤ番号
	/// </summary>
	public class SheetHide : ScreenImageHideBase
	{
        private int layerCode;

        protected override float GetLayerId()
        {
            return Layer.CHARACTER + this.layerCode;
        }

        protected override LayerItem GetLayerItem()
        {
            return LayerItem.SHEET;
        }

        public override void Validate()
		{
			if (this.parameters.Length != 2)
			{
				throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
			}

			this.layerCode = int.Parse(this.parameters[1]);

			// The layer id must be set before the existence check below, which looks it up.
			this.layerId = GetLayerId();
			this.fadeTime = 0;

            // Throws when the layer is absent or not a sheet.
            if (!LayerManager.Contains(this.layerId) || LayerManager.GetItem(this.layerId) != LayerItem.SHEET)
            {
                throw new UnityException("not found sheet. ");
            }
        }

        public override string[] CreateRewindCommand()
        {
            var command = LayerManager.GetData(this.layerId).Split(new char[] { '\t' });
            if (command.Length == 0)
            {
                throw new UnityException("cant create rewind command. command=" + string.Join(" ", this.parameters));
            }

            // 巻き戻し時に非表示の指示があったとしても、表示中に色変更があったとき、
            // 巻き戻しで違う色のまま表示されるのを回避
            var layer = LayerManager.Get<Image>(LayerItem.SHEET, this.layerId);
            var color = layer.GetComponent<Image>().color;
            // Field 2 of the stored show command holds the colour as r/g/b/a, the same form
            // SheetShow.Validate parses.
            command[2] = string.Format("{0}/{1}/{2}/{3}", color.r, color.g, color.b, color.a);

            return command;
        }
    }
}
