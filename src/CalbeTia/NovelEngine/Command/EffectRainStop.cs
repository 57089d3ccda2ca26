/*
 * Stops rain and replaces context.current.effectRain with an empty array, which stands for "no
 * rain" in the saved state.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using System.Linq;

    /// <summary>
    /// エフェクト雨停止
    /// 
    /// 0:雨停止
    /// </summary>
    public class EffectRainStop : AbstractCommand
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
            context.current.effectRain = new string[0];
            Effect.RainStop();
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Effect.RainStop();
            }
            context.current.effectRain = new string[0];
        }

        public override string[] CreateRewindCommand()
        {
            // An empty array means no rain was recorded, and null is returned as the rewind.
            // Otherwise fields 1 and 2 of the stored rain parameters rebuild a show command; for
            // example, a stored [tag, 0.5, 2] gives [雨表示, 0.5, 2].
            if (context.current.effectRain.Length == 0)
            {
                return null;
            }

            return new string[]
            {
                "雨表示",
                context.current.effectRain[1],
                context.current.effectRain[2]
            };
        }
    }
}
