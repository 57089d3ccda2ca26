/*
 * Re-wraps a string for a given UI Text so that Japanese line-breaking rules hold. It lays the
 * text out with a TextGenerator at the component's width and then makes three passes: characters
 * that may not start a line, characters that may not end a line, and doubled separators split
 * across a break. Each pass inserts or moves a newline, lays the text out again and rescans from
 * the top, until a full scan changes nothing. The final layout is then rebuilt so that every
 * visual line ends in an explicit newline.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

namespace CalbeTia.Text
{
    public class Hyphenation
    {
        //分割 : 行末禁則文字
        private static readonly char[] hyphenation_e = "([｛〔〈《「『【〘〖〝‘“\"｟«（".ToCharArray();
        //分割 : 行頭禁則文字
        private static readonly char[] hyphenation_h = (",，)）]}｝、〕〉》」』】〙〗〟’”｠»" +
                                                        //繰り返し符号
                                                        "ゝゞーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇷ゚ㇺㇻㇼㇽㇾㇿ々〻‐゠–" + "〜～" +
                                                        "?？!！‼⁇⁈⁉・:;/。\".").ToCharArray();
        //禁則無し:分割
        private static readonly char[] hyphenation_separate = "-…‥".ToCharArray();

        //文の改行位置を調整
        public static string TextChange(UnityEngine.UI.Text txt, string str)
        {
            //テキストジェネレーターオブジェクトを生成
            TextGenerator textGen = new TextGenerator();


            bool changeCheck = true;

            // テキストコンポーネントのサイズからRectを生成
            float width = txt.GetComponent<RectTransform>().sizeDelta.x;
            float height = textGen.GetPreferredHeight(str, txt.GetGenerationSettings(txt.GetComponent<RectTransform>().sizeDelta));

            Vector2 rec = new Vector2(width, height);
            // Layout height is the preferred height of the input, but at least 96, so a short text
            // still gets a 96-unit area.
            rec.y = height > 96 ? height : 96;

            /*--------------------------------------整理--------------------------------------*/
            #region
            //1.行頭禁則文字の調整
            while (changeCheck)//空白があった場合もう一度しらべる
            {
                changeCheck = false;//行頭禁則がすべてなければ終了
                textGen.Populate(str, txt.GetGenerationSettings(rec));//生成
                var lines = textGen.lines;

                // The first line is skipped because it has no preceding break to move.
                for (var i = 1; i < lines.Count; i++)//一行目はしらべない
                {
                    //行頭禁則文字に入っているかを調べる
                    if (hyphenation_h.Contains(str[lines[i].startCharIdx]))//(調べる文字数が0でなく、行頭禁則にふくまれている時)
                    {
                        // When the forbidden starter already follows a newline, that newline moves
                        // one character earlier: in "ab\n。" the break is removed and reinserted
                        // before b, giving "a\nb。".
                        if (str[lines[i].startCharIdx - 1].ToString() == "\n")     {
                            str = str.Remove(lines[i].startCharIdx - 1, 1);
                            str = str.Insert(lines[i].startCharIdx - 2, "\n");
                            changeCheck = true;
                            break;
                        }
                        // Otherwise a newline goes before the last character of the previous line,
                        // carrying that character down with the forbidden starter.
                        str = str.Insert(lines[i].startCharIdx - 1, "\n");       //改行を入れ直す
                        changeCheck = true;
                        break;
                    }
                }
            }


            //2.行末調整済かどうかの確認
            changeCheck = true;
            while (changeCheck)//行模索禁則があった場合もう一度しらべる
            {
                changeCheck = false;//行末禁則がすべてなければ終了
                textGen.Populate(str, txt.GetGenerationSettings(rec));//生成
                var lines = textGen.lines;

                for (var i = 1; i < lines.Count; i++)//一行目はしらべない
                {
                    //行末禁則文字に入っているかを調べる
                    if (hyphenation_e.Contains(str[lines[i].startCharIdx - 1]))
                    {
                        // An opening bracket left at the end of a line gets a newline before it,
                        // so it starts the next line instead.
                        str = str.Insert(lines[i].startCharIdx - 1, "\n");       //改行を入れ直す
                        changeCheck = true;
                        break;
                    }
                }
            }


            //3.分割禁則調整済確認
            changeCheck = true;
            while (changeCheck)//空白があった場合もう一度しらべる
            {
                changeCheck = false;//完了確認
                textGen.Populate(str, txt.GetGenerationSettings(rec));//生成
                var lines = textGen.lines;

                for (var i = 1; i < lines.Count; i++)//一行目はしらべない
                {
                    //分割文字に入っているかを調べる
                    char lastChar = str[lines[i].startCharIdx - 1];
                    int lastCharIndex = lines[i].startCharIdx - 1;
                    bool atNewline = false;

                    // A newline inserted by an earlier pass sits just before the line start, so
                    // the real last character is one position further back.
                    if (lastChar == '\n')
                    {
                        atNewline = true;
                        lastChar = str[lines[i].startCharIdx - 2];
                        lastCharIndex--;
                    }


                    if (hyphenation_separate.Contains(lastChar))
                    {
                        // Acts only when the same separator also begins the next line, as with a
                        // "……" pair split in two. The newline then moves before the first of the
                        // pair. Any old newline is removed first, and since it lies after that
                        // index, the insert position does not shift.
                        if (lastChar == str[lines[i].startCharIdx])
                        {
                            str = atNewline ? str.Remove(lines[i].startCharIdx - 1, 1) : str;
                            str = str.Insert(lastCharIndex, "\n");
                            changeCheck = true;
                            break;
                        }
                    }
                }
            }
            #endregion
            /*--------------------------------------整理--------------------------------------*/

            //保存用データ取得
            List<string> stringList = new List<string>();
            textGen.Populate(str, txt.GetGenerationSettings(rec));//生成
            var linesList = textGen.lines;

            for (var i = 0; i < linesList.Count; i++)
            {
                // Each visual line is cut from its start index up to the next line's start, and
                // the last line runs to the end of the string. Trailing newlines are trimmed so
                // the join adds one break between lines: "abcde\nfg" with starts 0 and 6 gives
                // "abcde" and "fg".
                string line = (i + 1 >= linesList.Count) ? str.Substring(linesList[i].startCharIdx) : str.Substring(linesList[i].startCharIdx, linesList[i + 1].startCharIdx - linesList[i].startCharIdx);
                line = line.TrimEnd('\n');
                stringList.Add(line);
            }

            return (string.Join("\n", stringList.ToArray()));
        }
    }
}
