/*
 * Runs a slit-style screen transition on the transition layer as a script command. Validate parses
 * the fade time and an optional split count, fade type and direction. CommandExecute or
 * CommandForward then either builds and starts a Trasition.Slit, or, when the fade time is zero,
 * removes whatever sits on the transition layer. Completion is reported from the slit's callback
 * rather than automatically. CreateRewindCommand rebuilds the same command line from the parsed
 * fields.
 */
using UnityEngine;

namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// 画面トランジション002
    /// </summary>
    public class Transition002 : AbstractCommand
    {
        Trasition.Slit slit;
        Material material;

        float fadeTime;
        int splitCount;
        Trasition.SlitFadeType fadeType;
        Trasition.SlitDirection fadeDirection;

        public Transition002() : base()
        {
        }

        public override void Validate()
        {
            // parameters[0] holds the command tag, so a single entry means no fade time was given.
            if(parameters.Length == 1)
            {
                //　引数エラー
                throw new UnityException("invalid parameters : " + string.Join("\t", parameters));
            }

            fadeTime = float.Parse(parameters[1]);
            // Missing optional arguments fall back to 10 strips, fade type 0 and direction 0. For
            // example, a four-entry line uses its own fade type but direction 0.
            splitCount = parameters.Length < 3 ? 10 : int.Parse(parameters[2]);
            fadeType = (Trasition.SlitFadeType)(parameters.Length < 4 ? 0 : int.Parse(parameters[3]));
            fadeDirection = (Trasition.SlitDirection)(parameters.Length < 5 ? 0 : int.Parse(parameters[4]));
        }

        /// <summary>
        /// トランジションを実行する
        /// </summary>
        void DoTransition(float speed = 1f)
        {
            Vector3 pos = new Vector3(0f, 0f, -100f);
            Vector2 size = new Vector2(Screen.width, Screen.height);
            Color color = new Color(1, 0, 0, 1);

            slit = new Trasition.Slit("transition", "SlitMaterial001");

            // The slit is parented under the transition canvas and registered at Layer.TRANSITION,
            // so a later zero-time command can remove it through LayerManager.
            var obj = slit.Initialize(LayerManager.GetCanvas(Layer.TRANSITION).transform, splitCount, fadeType, fadeDirection, color, pos, size);
            LayerManager.Set(Layer.TRANSITION, LayerItem.TRANSITION, obj);
            LayerManager.UpdateSort();

            // With auto completion off, the engine waits for OnCompleteTween. Dividing by speed
            // shortens the fade during fast-forward: 2 s at speed 4 runs for 0.5 s.
            autoCompleteEvent = false;
            slit.Start(fadeTime / speed, OnCompleteTween, false);
        }

        public override void CommandExecute()
        {
            // A zero fade time acts as a clear command and drops the transition layer instead of
            // animating.
            if(fadeTime != 0)
            {
                DoTransition();
            }
            else
            {
                LayerManager.Remove(Layer.TRANSITION);
            }
        }

        public override void CommandForward(bool screenUpdate)
        {
            // Without a screen update the command does nothing at all.
            if(screenUpdate && fadeTime != 0)
            {
                DoTransition(playSpeed);
            }
            else if(screenUpdate)
            {
                LayerManager.Remove(Layer.TRANSITION);
            }
        }

        public override void CommandRewind(bool screenUpdate)
        {
        }

        public override bool CommandCancel(bool force = false)
        {
            return true;
        }

        public override string[] CreateRewindCommand()
        {
            // Each enum is collapsed to 0 or 1: Opaque and Left map to 0, and any other value maps
            // to 1.
            int type = (fadeType == Trasition.SlitFadeType.Opaque) ? 0 : 1;
            int direction = (fadeDirection == Trasition.SlitDirection.Left) ? 0 : 1;
            return new string[]{
                CommandTag.TRANSITION002,
                fadeTime.ToString(),
                splitCount.ToString(),
                type.ToString(),
                direction.ToString(),
            };
        }

        void OnCompleteTween()
        {
            // The completion event fires first, then tweenId is reset to 0.
            InvokeCompleteEvent();
            tweenId = 0;
        }
    }
}
