namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// 分岐ジャンプ
    /// 
    /// 0:分岐ジャンプ
    /// 1:分岐ID
    /// 2:未選択 (またはキャンセル) の時のジャンプ先ラベル値
    /// 3:選択肢1の時のジャンプ先ラベル値
    /// (4～):選択肢nの時のジャンプ先ラベル値
    /// 
    /// The label is picked by the stored result: result r (0 = none) uses field 2 + r.
    /// </summary>
    public class BranchJump : AbstractCommand
    {
        public override void Validate()
        {
            // The branch id, the label for no choice and at least one choice label are required.
            if (this.parameters.Length < 4)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }
        }

        /// <summary>
        /// Returns the label line for the stored result of the branch.
        /// </summary>
        public static int GetLine(Context context, string[] parameters)
        {
            int result = context.Story.GetBranchResult(parameters[1]);
            if (2 + result >= parameters.Length)
            {
                throw new UnityException(string.Format("not match branch result. result={0},parameters={1}", result, string.Join(" ", parameters)));
            }

            // An unknown label throws KeyNotFoundException.
            return context.labelList[parameters[2 + result]];
        }

        public override void CommandExecute()
        {
            this.context.currentLine = GetLine(this.context, this.parameters);
        }

        public override void CommandForward(bool screenUpdate)
        {
            CommandExecute();
        }

        public override string[] CreateRewindCommand()
        {
            // This runs while currentLine still holds the jump's own line, so the rewind returns
            // here.
            return new string[] { "ジャンプ2", this.context.currentLine.ToString() };
        }
    }
}
