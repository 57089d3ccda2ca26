/*
 * Marks a jump target, and executing it does nothing. Collect scans the parsed script rows once
 * and maps each trimmed label name to the index of its row, so jumps can turn names into lines.
 */
namespace CalbeTia.NovelEngine.Command
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// ラベル
    /// 
    /// 0:ラベル
    /// 1:ラベル文字列
    /// </summary>
    public class Label : AbstractCommand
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
        }

        public static Dictionary<string, int> Collect(List<string[]> data)
        {
            Dictionary<string, int> labelList = new Dictionary<string, int>();

            // A row counts only when its first field is exactly ラベル, and the stored value is the
            // row index i; for example, a label on row 12 maps to 12. Names that differ only in
            // surrounding whitespace collide and throw.
            for (int i = 0, iMax = data.Count; i < iMax; i++)
            {
                if (data[i][0] != "ラベル")
                {
                    continue;
                }

                // The duplicate check uses the trimmed key, as the key is stored trimmed.
                if (labelList.ContainsKey(data[i][1].Trim()))
                {
                    throw new UnityException(string.Format("duplicate label. line={0},value={1}", i, data[i][1]));
                }
                labelList.Add(data[i][1].Trim(), i);
            }

            return labelList;
        }
    }
}
