/*
 * Stops sound effects by calling AudioManager.StopSE with -1. Any fields after the tag are
 * accepted and ignored.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using System.Linq;
    using UnityEngine;

    public class SEStop : AbstractCommand
    {
        public override void Validate()
        {
			if (this.parameters.Length < 1)
			{
				throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
			}
		}

        public override void CommandExecute()
        {
            AudioManager.StopSE(-1);
        }
    }
}
