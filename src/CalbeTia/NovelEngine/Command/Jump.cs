/*
 * Jumps to a named label by setting context.currentLine to the line index held for that name in
 * context.labelList. Validate checks that the label exists, so the dictionary lookup in
 * CommandExecute finds it as long as the list is unchanged. The rewind is a ジャンプ2 command carrying
 * context.currentLine as it stands when the rewind is built.
 */
namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;

    /// <summary>
    /// ラベルジャンプ
    /// 
    /// 0:ラベルジャンプ
    /// 1:ジャンプ先ラベル値
    /// </summary>
    public class Jump : AbstractCommand
    {
        public override void Validate()
        {
            if (this.parameters.Length != 2)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            if (!this.context.labelList.ContainsKey(this.parameters[1]))
            {
                throw new UnityException("not found label. value=" + this.parameters[1]);
            }
        }

        public override void CommandExecute()
        {
            this.context.currentLine = this.context.labelList[this.parameters[1]];
        }


        public override void CommandForward(bool screenUpdate)
        {
            CommandExecute();
        }

        public override string[] CreateRewindCommand()
        {
            return new string[] { "ジャンプ2", this.context.currentLine.ToString() };
        }
    }
}
