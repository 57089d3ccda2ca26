namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// 背景非表示
    /// 
    /// 0:背景非表示
    /// 1:秒数
    /// </summary>
    public class BackgroundHide : ScreenImageHideBase
    {
        protected override float GetLayerId()
        {
            return Layer.BACKGROUND;
        }

        protected override LayerItem GetLayerItem()
        {
            return LayerItem.BACKGROUND;
        }

        /// <summary>
        /// Restores the stored show command. If none exists, a zero-fade hide keeps the background
        /// hidden.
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
