/*
 * Shakes a target object by jumping it to random positions around its starting point for a set
 * time, then restores it. Validate needs exactly seven parameters: tag, target type, layer code,
 * horizontal and vertical amplitude, duration and interval. DoTransition resolves the target,
 * records its origin and bounds, and starts a LeanTween value tween that serves only as a
 * per-frame clock. UpdateValue moves the target once per interval, measured with wall-clock time,
 * and OnCompleteTween puts the target back before signalling completion.
 */
using System;

using UnityEngine;

namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// 画面トランジション003
    /// </summary>
    public class Transition003 : AbstractCommand
    {
        Transform targetTransform;
        int targetType;
        int layerCode;
        float vertical;
        float horizon;
        double duration;
        double interval;
        double deltaTime;
        /// <summary>
        /// Wall-clock time of the previous UpdateValue call. deltaTime sums the seconds since then
        /// until interval is reached.
        /// </summary>
        DateTime latestTime;

        Vector2 maxRange;
        Vector2 minRange;
        Vector3 originPosition;

        public Transition003() : base()
        {
        }

        public override void Validate()
        {
            if(parameters.Length != 7)
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", parameters));
            }

            targetType = int.Parse(parameters[1]);
            layerCode = int.Parse(parameters[2]);
            horizon = float.Parse(parameters[3]);
            vertical = float.Parse(parameters[4]);
            duration = double.Parse(parameters[5]);
            interval = double.Parse(parameters[6]);
            deltaTime = 0;
        }

        /// <summary>
        /// トランジションを実行する
        /// </summary>
        void DoTransition(float speed = 1f)
        {
            GameObject go;
            // Target type 1 shakes the main camera and 2 the background layer. Any other value
            // selects the layer at Layer.CHARACTER plus layerCode, e.g. code 3 gives 303.
            if(targetType == 1)
            {
                go = Camera.main.gameObject;
            }
            else if(targetType == 2)
            {
                go = LayerManager.Get(Layer.BACKGROUND);
            }
            else
            {
                go = LayerManager.Get(Layer.CHARACTER + layerCode);
            }

            targetTransform = go.transform;
            // Bounds are centred on the current local position, e.g. x 10 with horizon 5 allows x
            // from 5 to 15.
            maxRange.x = targetTransform.localPosition.x + horizon;
            minRange.x = targetTransform.localPosition.x - horizon;
            maxRange.y = targetTransform.localPosition.y + vertical;
            minRange.y = targetTransform.localPosition.y - vertical;
            originPosition = targetTransform.localPosition;

            latestTime = DateTime.Now;
            // Speed shortens both the interval and the total time, e.g. duration 1 and interval
            // 0.1 at speed 2 become 0.5 and 0.05.
            interval /= speed;
            duration /= speed;

            autoCompleteEvent = false;
            // The tweened value itself is ignored. Only the tween's length matters: it sets how
            // long UpdateValue keeps being called before OnCompleteTween runs.
            tweenId = LeanTween.value(go, UpdateValue, 0f, (float)duration, (float)duration).setOnComplete(OnCompleteTween).id;
        }

        public override void CommandExecute()
        {
            DoTransition();
        }

        public override void CommandForward(bool screenUpdate)
        {
            if(screenUpdate)
            {
                DoTransition(playSpeed);
            }
        }

        public override void CommandRewind(bool screenUpdate)
        {
        }

        public override bool CommandCancel(bool force = false)
        {
            return true;
        }

        void UpdateValue(float value, float ratio)
        {
            // Frames that arrive before the interval has passed only add to the elapsed time. With
            // an interval of 0 this test fails at once, so the target moves every frame.
            if(deltaTime < interval)
            {
                var current = DateTime.Now;
                var elapsed = current - latestTime;
                deltaTime += elapsed.TotalSeconds;
                latestTime = DateTime.Now;
                return;
            }

            // Z keeps the target's original z.
            Vector3 position = new Vector3(
                UnityEngine.Random.Range(minRange.x, maxRange.x),
                UnityEngine.Random.Range(minRange.y, maxRange.y),
                originPosition.z
            );
            SetPosition(position);

            // Restarting the count after each move keeps jumps about one interval apart.
            deltaTime = 0;
        }

        void OnCompleteTween()
        {
            // Restoring the saved origin means the shake leaves no offset on the target.
            SetPosition(originPosition);
            InvokeCompleteEvent();
            tweenId = 0;
        }

        void SetPosition(Vector3 position)
        {
            // The camera branch writes both world and local position, while other targets get only
            // their local position.
            if(targetType == 1)
            {
                // カメラ
                targetTransform.position = position;
                targetTransform.localPosition = position;
            }
            else
            {
                targetTransform.localPosition = position;
            }
        }
    }
}
