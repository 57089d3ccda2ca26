/*
 * Like Text, but MessageListClear does nothing, so each shown line's index is appended to
 * context.messageList and earlier entries are kept.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using CalbeTia.Text;
    using UnityEngine.UI;

    public class Text2 : TextBase
    {
        protected override void MessageListClear()
        {
            // フリック時のトラブル対応でケアをしない
            // コンテキストが混乱する
        }
    }
}
