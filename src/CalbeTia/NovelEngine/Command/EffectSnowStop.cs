/*
 * Turns the snow effect off and clears context.current.effectSnow. During fast-forward the screen
 * changes only when screenUpdate is true, while the flag is cleared regardless. The rewind is the
 * single-field snow show command, since SnowStart takes no arguments.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using System.Linq;

    /// <summary>
    /// エフェクト雪停止
    /// 
    /// 0:雪停止
    /// </summary>
    public class EffectSnowStop : AbstractCommand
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
            context.current.effectSnow = false;
            Effect.SnowStop();
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Effect.SnowStop();
            }
            context.current.effectSnow = false;
        }

        public override string[] CreateRewindCommand()
        {
            return new string[]
            {
                "雪表示"
            };
        }
    }
}
