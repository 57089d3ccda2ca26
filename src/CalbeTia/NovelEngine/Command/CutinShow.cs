/*
 * Shows a cut-in image on a character-band layer, handing the loading and the fade to
 * ScreenImageShowBase. Validate parses the six tab-separated fields and must run before
 * CommandExecute, because it sets layerId, fadeTime and fromAlpha, which the base reads. IsOverlap
 * returns false, so a cut-in already on the layer is not moved aside for a crossfade.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Linq;

    /// <summary>
    /// カットイン表示
    /// 
    /// 0:カットイン表示
    /// 1:レイヤ番号
    /// 2:テクスチャ番号
    /// 3:表示X座標
    /// 4:表示Y座標
    /// 5:フェードタイム
    /// </summary>
    public class CutinShow : ScreenImageShowBase
    {
        private int layerCode;
        private string imgCode;
        private int posx;
        private int posy;
        
        protected override bool IsOverlap()
        {
            return false;
        }

        protected override float GetLayerId()
        {
            // The scripted layer number is added to Layer.CHARACTER; for example, layer number 3
            // gives Layer.CHARACTER + 3, the same id SheetShow computes for sheet layer 3.
            return Layer.CHARACTER + layerCode;
        }

        protected override LayerItem GetLayerItem()
        {
            return LayerItem.CUTIN;
        }

        protected override GameObject LoadLayer(float alpha)
        {
            return CalbeTia.NovelEngine.Util.Cutin.LoadLayer(this.layerId, this.imgCode, new Vector3(this.posx, this.posy, 1), alpha);
        }

		public override void Validate()
		{
			if (this.parameters.Length != 6)
			{
				throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
			}

			this.layerCode = int.Parse(this.parameters[1]);
			this.imgCode = this.parameters[2];
			this.posx = int.Parse(this.parameters[3]);
			this.posy = int.Parse(this.parameters[4]);
			this.fadeTime = float.Parse(this.parameters[5]);

			// A zero fade time starts the image fully opaque. Any other value starts it at alpha
			// 0, and the base tweens it up to toAlpha.
			this.fromAlpha = this.fadeTime == 0 ? 1 : 0;
			this.layerId = GetLayerId();
		}

        public override string[] CreateRewindCommand()
        {
            // If data is already stored for this layer, the rewind replays that saved tab-joined
            // command. Otherwise the rewind hides the layer with a 0 fade.
            if (LayerManager.Contains(layerId))
            {
                var command = LayerManager.GetData(layerId);
                if (command == string.Empty)
                {
                    throw new UnityException("cant create rewind command. command=" + string.Join(" ", this.parameters));
                }
                return command.Split('\t');
            }

            return new string[]
            {
                "カットイン非表示",
                this.layerCode.ToString(),
                "0"
            };
        }
	}
}
