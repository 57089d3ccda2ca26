namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// BGM停止
    /// 
    /// 0:BGM停止
    /// </summary>
    public class BGMStop : AbstractCommand
    {
        public override void Validate()
        {
            // The command name alone is enough; any further fields are ignored.
            if (this.parameters.Length < 1)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }
        }

        public override void CommandExecute()
        {
            // An empty id tells RestoreAutoPlay that no BGM is playing.
            this.context.current.bgmId = string.Empty;
            AudioManager.StopBGM();
        }

        /// <summary>
        /// Fast-forward, rewind and skip only record the stop; RestoreAutoPlay stops the BGM when
        /// they end.
        /// </summary>
        public override void CommandForward(bool screenUpdate)
        {
            this.context.current.bgmId = string.Empty;
        }

        /// <summary>
        /// Rewinding plays again the BGM recorded before this line, if any.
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
