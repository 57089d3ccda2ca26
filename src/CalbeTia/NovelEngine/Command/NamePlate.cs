namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// ネームプレート
    /// 
    /// 0:ネームプレート
    /// 1:名前ID (空で指定なし)
    /// 
    /// The name is only recorded in Context.nextNamePlate; the plate itself follows the speaker
    /// of each text line (CalbeTia.NamePlate.FadeEffect).
    /// </summary>
    public class NamePlate : AbstractCommand
    {
        public override void Validate()
        {
            if (this.parameters.Length != 2)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }
        }

        public override void CommandExecute()
        {
            this.context.nextNamePlate = this.parameters[1];
        }

        public override void CommandForward(bool screenUpdate)
        {
            CommandExecute();
        }

        /// <summary>
        /// Rewinding puts back the name recorded before this line.
        /// </summary>
        public override string[] CreateRewindCommand()
        {
            return new string[] { "ネームプレート", this.context.nextNamePlate };
        }
    }
}
