/*
 * Pauses script playback for a parsed number of seconds while an Image sits on the wait layer. A
 * LeanTween value tween with an empty update callback serves as the timer. Its completion removes
 * the wait layer and fires the command's completion event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// Wait入力待ち
    /// </summary>
    public class Wait : AbstractCommand
    {
        float waitTime;

        public Wait() : base()
        {
        }

        public override void Validate()
        {
            if(parameters.Length != 2)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", parameters));
            }

            // Invariant culture keeps the period as the decimal separator whatever the device
            // locale.
            waitTime = float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
        }

        public override void CommandExecute()
        {
            GameObject go = LayerManager.Get<Image>(LayerItem.WAIT, Layer.WAIT);

            autoCompleteEvent = false;
            tweenId = LeanTween.value(go, UpdateValue, 0, 1, waitTime).setOnComplete(OnCompleteTween).id;
        }

        public override void CommandForward(bool screenUpdate)
        {
            if(screenUpdate)
            {
                // Fast-forward shortens the wait by playSpeed, e.g. 2 s at speed 4 waits 0.5 s.
                // Without a screen update nothing runs.
                waitTime /= playSpeed;
                CommandExecute();
            }
        }

        void OnCompleteTween()
        {
            LayerManager.Remove(Layer.WAIT);
            InvokeCompleteEvent();
        }

        void UpdateValue(float value, float ratio)
        {
        }
    }
}
