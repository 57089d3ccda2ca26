/*
 * Text helpers for the script runner. ReplaceUserName puts the player's names into placeholders.
 * GetNextTextCommand scans forward from the current line for the next text command and follows
 * jumps along the way.
 */
using System;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.Command;
using CalbeTia.NovelEngine;

namespace CalbeTia.NovelEngine {

    public class TextUtil {

        public TextUtil() {
        }

        public static string ReplaceUserName(string s) {
            var result = s.Replace("#name#", UserData.global.userName);
            result = result.Replace("#surname#", UserData.global.surName);
            result = result.Replace("#nickname#", UserData.global.nickName);

            return result;
        }

        /// <summary>
        /// Returns the index of the next text line, -2 on reaching a branch command, or -1 after
        /// passing the last line. Each jump target is assigned to i and then the loop's i++ runs,
        /// so scanning resumes one line after the target.
        /// </summary>
        public static int GetNextTextCommand(Context context) {
            for (int i = context.currentLine; i < context.totalLine; i++) {
                var line = context.scriptData[i];

                if (line[0] == "ジャンプ") {
                    i = context.labelList[line[1]];

                } else if (line[0] == "ジャンプ2") {
                    i = Int32.Parse(line[1]);

                } else if (line[0] == "親密度ジャンプ") {
                    i = FriendlyJump.GetLine(context, line);

                } else if (line[0] == "テキスト") {
                    return i;

                } else if (line[0] == "分岐") {
                    return -2;

                } else if (line[0] == "分岐ジャンプ") {
                    i = BranchJump.GetLine(context, line);

                } else {
                    // その他のコマンドは処理しない
                }
            }

            return -1;
        }
    }
}
