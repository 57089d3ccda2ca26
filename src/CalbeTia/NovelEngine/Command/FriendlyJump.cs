/*
 * Branches the script on the story's friendly value. Each field after the tag is a "min/max/label"
 * range, and the first range that contains the value picks the label whose line becomes
 * context.currentLine. GetLine is static, so the lookup can run against any context and parameter
 * array.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using System;

    /// <summary>
    /// 親密度ジャンプ
    /// 
    /// 0:親密度ジャンプ
    /// 1:"n/n/label"
    /// 2:"n/n/label"
    /// 3:"n/n/label"
    /// 4:"n/n/label"
    /// (5～):"n/n/label"
    /// </summary>
    public class FriendlyJump : AbstractCommand
    {
        public override void Validate()
        {
			if (this.parameters.Length < 3)
			{
				throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
			}
		}

        public static int GetLine(Context context, string[] parameters)
        {
            int friendly = context.Story.GetFriendly();

			// Ranges are tested in order and both bounds are inclusive, so overlapping ranges
			// resolve to the earliest. For example, friendly 5 with "0/4/a" then "5/9/b" jumps to
			// b. A field that does not split into exactly three parts is logged and skipped.
			for (int i = 1; i < parameters.Length; i++)
            {
				var range = parameters[i].Split(new char[] { '/' });
                if (range.Length != 3)
                {
					Debug.logger.LogError("FriendlyJump.GetLine", string.Format("invalid parameter format. {0}", parameters[i]));
					continue;
                }
                int min = int.Parse(range[0]);
                int max = int.Parse(range[1]);

                if (min <= friendly && max >= friendly)
                {
                    return context.labelList[range[2]];
                }
            }
            // When no range matches, an exception is thrown instead of the script falling through
            // to the next line.
            throw new System.Exception(string.Format("not match friendly condition. friendly={0},parameters={1}", friendly, string.Join(" ", parameters)));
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
            return new string[] { "ジャンプ2", this.context.currentLine.ToString() };
        }
    }
}
