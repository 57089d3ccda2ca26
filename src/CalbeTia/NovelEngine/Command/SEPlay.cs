/*
 * Plays the sound effect named by field 1. Repeat is passed as true only when field 2 is exactly
 * "1"; any other value passes false.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using System.Linq;
    using UnityEngine;

    public class SEPlay : AbstractCommand
    {
        private string seId;
        private bool repeat;
        public override void Validate()
        {
            // Field 2 is read below, so fewer than three fields are refused.
            if (this.parameters.Length < 3)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            this.seId = this.parameters[1];
            this.repeat = this.parameters[2] == "1";
        }

        public override void CommandExecute()
        {
            AudioManager.PlaySE(this.seId, this.repeat);
        }
    }
}
