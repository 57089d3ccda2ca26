namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// カットイン非表示
    /// 
    /// 0:カットイン非表示
    /// 1:レイヤ番号
    /// 2:フェードタイム
    /// </summary>
    public class CutinHide : ScreenImageHideBase
    {
        private int layerCode;

        /// <summary>
        /// Cut-ins share the character range. Layer number n maps to CHARACTER + n.
        /// </summary>
        protected override float GetLayerId()
        {
            return Layer.CHARACTER + this.layerCode;
        }

        protected override LayerItem GetLayerItem()
        {
            return LayerItem.CUTIN;
        }

        /// <summary>
        /// Three fields, as CutinShow writes its rewind: the base class expects only two.
        /// </summary>
        public override void Validate()
        {
            if (this.parameters.Length != 3)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            this.layerCode = int.Parse(this.parameters[1]);
            this.fadeTime = float.Parse(this.parameters[2]);

            this.layerId = GetLayerId();
        }

        /// <summary>
        /// Restores the stored show command. If none exists, a zero-fade hide keeps the cut-in
        /// hidden.
        /// </summary>
        public override string[] CreateRewindCommand()
        {
            var command = LayerManager.GetData(layerId);
            if (command == string.Empty)
            {
                return new string[] { "カットイン非表示", this.layerCode.ToString(), "0" };
            }

            return command.Split('\t');
        }
    }
}
