/*
 * Turns the fire effect on and sets context.current.effectFire, so the saved state follows the
 * script position. CommandExecute always starts the effect. CommandForward touches the screen only
 * when screenUpdate is true, but it sets the flag either way. Rewinding issues the single-field
 * fire hide command.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using System.Linq;

    /// <summary>
    /// エフェクト炎開始
    /// 
    /// 0:炎開始
    /// </summary>
    public class EffectFireStart : AbstractCommand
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
            context.current.effectFire = true;

            Effect.FireStart();
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Effect.FireStart();
            }
            context.current.effectFire = true;
        }

        public override string[] CreateRewindCommand()
        {
            return new string[]
            {
                "炎非表示"
            };
        }
    }
}
