/*
 * A text command that uses TextBase unchanged, which clears the message list before adding its own
 * line.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using CalbeTia.Text;
    using UnityEngine.UI;

    public class Text : TextBase
    {
	}
}
