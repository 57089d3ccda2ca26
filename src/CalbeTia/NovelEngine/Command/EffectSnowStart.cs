/*
 * Turns the snow effect on and sets context.current.effectSnow. CommandExecute always starts the
 * effect. CommandForward calls Effect.SnowStart only when screenUpdate is true, but it sets the
 * flag in both cases. Rewinding issues the single-field snow hide command.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using System.Linq;

    /// <summary>
    /// エフェクト雪開始
    /// 
    /// 0:雪開始
    /// </summary>
    public class EffectSnowStart : AbstractCommand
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
            context.current.effectSnow = true;

            Effect.SnowStart();
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Effect.SnowStart();
            }
            context.current.effectSnow = true;
        }

        public override string[] CreateRewindCommand()
        {
            return new string[]
            {
                "雪非表示"
            };
        }
    }
}
