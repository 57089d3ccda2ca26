namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// 分岐キャンセル
    /// 
    /// 0:分岐キャンセル
    /// 1:分岐ID
    /// 
    /// A cancelled branch counts as no choice and adds no affection points.
    /// </summary>
    public class BranchCancel : AbstractCommand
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
            this.context.Story.SetBranchStatus(this.parameters[1], false);
        }

        /// <summary>
        /// The cancel is kept while skipping, so later branch jumps read the same result.
        /// </summary>
        public override void CommandForward(bool screenUpdate)
        {
            CommandExecute();
        }

        /// <summary>
        /// The cancel stays in save data, so rewinding has nothing to undo.
        /// </summary>
        public override string[] CreateRewindCommand()
        {
            return null;
        }
    }
}
