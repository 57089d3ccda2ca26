/*
 * Turns the fire effect off and clears context.current.effectFire. While fast-forwarding,
 * Effect.FireStop runs only when screenUpdate is true, yet the flag is cleared regardless so the
 * saved state matches the script position. The rewind is the single-field fire show command, which
 * needs no parameters.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using System.Linq;

    /// <summary>
    /// エフェクト炎停止
    /// 
    /// 0:炎停止
    /// </summary>
    public class EffectFireStop : AbstractCommand
    {
        public override void Validate()
        {
            if (this.parameters.Length != 1)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }
        }

        public override void CommandExecute()
        {
            context.current.effectFire = false;

            Effect.FireStop();
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Effect.FireStop();
            }
            context.current.effectFire = false;
        }

        public override string[] CreateRewindCommand()
        {
            return new string[]
            {
                "炎表示"
            };
        }
    }
}
