/*
 * Starts rain with an emission rate and a speed that Validate parses. Validate must run first,
 * since CommandExecute and CommandForward read those parsed fields. The whole parameter array, tag
 * included, is kept in context.current.effectRain, so EffectRainStop can later rebuild a show
 * command from fields 1 and 2.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using System.Linq;

    /// <summary>
    /// エフェクト雨開始
    /// 
    /// 0:雨開始
    /// 1:発生率
    /// 2:発生スピード
    /// </summary>
    public class EffectRainStart : AbstractCommand
    {
        private float emission;
        private float speed;
        public override void Validate()
        {
            if (this.parameters.Length != 3)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }

            // float.Parse throws on a non-numeric field, so a bad rate or speed fails in
            // validation rather than during playback.
            emission = float.Parse(this.parameters[1]);
            speed = float.Parse(this.parameters[2]);
        }

        public override void CommandExecute()
        {
            context.current.effectRain = parameters;
            Effect.RainStart(emission, speed);
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Effect.RainStart(emission, speed);
            }
            context.current.effectRain = parameters;
        }

        public override string[] CreateRewindCommand()
        {
            return new string[]
            {
                "雨非表示"
            };
        }
    }
}
