namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// 分岐
    /// 
    /// 0:分岐
    /// 1:分岐ID
    /// 2:ジャンプ先ラベル値
    /// 3:選択肢の文字列
    /// (4～):ラベル値と選択肢の文字列の組
    /// 
    /// Choice n (1-based) is the pair at fields 2n and 2n+1; at least one choice is required.
    /// </summary>
    public class BranchMenu : AbstractCommand
    {
        private string branchId;
        private string[] jumpLabels;
        private string[] menuStrings;

        public override void Validate()
        {
            if (this.parameters.Length < 4 || this.parameters.Length % 2 != 0)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            this.branchId = this.parameters[1];
            int count = (this.parameters.Length - 2) / 2;
            this.jumpLabels = new string[count];
            this.menuStrings = new string[count];
            for (int i = 0; i < count; i++)
            {
                this.jumpLabels[i] = this.parameters[2 + i * 2];
                this.menuStrings[i] = this.parameters[3 + i * 2];

                // The labels are checked here so a typo fails at load time, not after the choice.
                if (!this.context.labelList.ContainsKey(this.jumpLabels[i]))
                {
                    throw new UnityException("not found label. value=" + this.jumpLabels[i]);
                }
            }
        }

        /// <summary>
        /// Playback pauses until the choice comes back through NovelManager.SelectBranchMenu; a tap
        /// meanwhile finds the command still running and passes nothing.
        /// </summary>
        public override void CommandExecute()
        {
            this.isPause = true;
            this.autoCompleteEvent = false;
            NovelManager.I.ShowBranchMenu(this.branchId, this.jumpLabels, this.menuStrings);
        }

        /// <summary>
        /// Fast-forward stops at the menu. Skip follows the choice stored in save data, and
        /// rewind passes over the menu.
        /// </summary>
        public override void CommandForward(bool screenUpdate)
        {
            if (this.playMode == PlayMode.FORWARD)
            {
                CommandExecute();
            }
            else if (this.playMode == PlayMode.SKIP)
            {
                int result = this.context.Story.GetBranchResult(this.branchId);
                if (0 < result && result <= this.jumpLabels.Length)
                {
                    Jump(this.context, this.jumpLabels[result - 1]);
                }
            }
        }

        /// <summary>
        /// Moves to the label row itself. The label command does nothing, so execution continues
        /// after it.
        /// </summary>
        public static void Jump(Context context, string label)
        {
            context.currentLine = context.labelList[label];
        }
    }
}
