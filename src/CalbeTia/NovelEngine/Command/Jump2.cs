/*
 * Jumps to an absolute line number that Validate parses and range-checks; CommandExecute stores
 * one less than that number.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;

    /// <summary>
    /// 行ジャンプ
    /// 
    /// 0:行ジャンプ
    /// 1:行番号
    /// </summary>
    public class Jump2 : AbstractCommand
    {
        private int line;

        public override void Validate()
        {
            if (this.parameters.Length != 2)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            this.line = int.Parse(this.parameters[1]);

            // Both bounds are inclusive. With totalLine 100, values 0 through 100 pass while -1
            // and 101 throw. Executing a target of 10 sets currentLine to 9.
            if (this.line < 0 || this.line > this.context.totalLine)
            {
                throw new UnityException("invalid line. value=" + this.parameters[1]);
            }
        }

        public override void CommandExecute()
        {
            // ジャンプ先-1にジャンプする、呼び出し元で＋１されるため
            this.context.currentLine = this.line - 1;
        }

        public override void CommandForward(bool screenUpdate)
        {
            CommandExecute();
        }
    }
}
