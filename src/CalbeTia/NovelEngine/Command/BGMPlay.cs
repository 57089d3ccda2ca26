namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// BGM再生
    /// 
    /// 0:BGM再生
    /// 1:BGM ID
    /// </summary>
    public class BGMPlay : AbstractCommand
    {
        private string bgmId;

        public override void Validate()
        {
            if (this.parameters.Length != 2)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            this.bgmId = this.parameters[1];
        }

        public override void CommandExecute()
        {
            // The id is kept in the context so RestoreAutoPlay and Restore can play it again.
            this.context.current.bgmId = this.bgmId;
            AudioManager.PlayBGM(this.bgmId);
        }

        /// <summary>
        /// Fast-forward, rewind and skip only record the BGM; RestoreAutoPlay plays it when they end.
        /// </summary>
        public override void CommandForward(bool screenUpdate)
        {
            this.context.current.bgmId = this.bgmId;
        }

        /// <summary>
        /// Rewinding brings back the BGM recorded before this line, or stops it if there was none.
        /// </summary>
        public override string[] CreateRewindCommand()
        {
            if (this.context.current.bgmId == string.Empty)
            {
                return new string[] { "BGM停止" };
            }

            return new string[] { "BGM再生", this.context.current.bgmId };
        }
    }
}
