namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// 背景表示
    /// 
    /// 0:背景表示
    /// 1:背景ID
    /// 2:フェードタイム
    /// </summary>
    public class BackgroundShow : ScreenImageShowBase
    {
        private string backgroundId;

        protected override float GetLayerId()
        {
            return Layer.BACKGROUND;
        }

        protected override LayerItem GetLayerItem()
        {
            return LayerItem.BACKGROUND;
        }

        protected override GameObject LoadLayer(float alpha)
        {
            return Background.LoadLayer(this.backgroundId, alpha);
        }

        public override void Validate()
        {
            if (this.parameters.Length != 3)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            this.backgroundId = this.parameters[1];
            this.fadeTime = float.Parse(this.parameters[2]);
            // A zero fade starts the background opaque; otherwise it fades in from transparent.
            this.fromAlpha = this.fadeTime == 0 ? 1 : 0;

            this.layerId = GetLayerId();
        }

        /// <summary>
        /// Restores the stored show command. If none exists, a zero-fade hide removes the
        /// background again.
        /// </summary>
        public override string[] CreateRewindCommand()
        {
            var command = LayerManager.GetData(layerId);
            if (command == string.Empty)
            {
                return new string[] { "背景非表示", "0" };
            }

            return command.Split('\t');
        }
    }
}
