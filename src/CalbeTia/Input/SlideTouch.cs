/*
 * Turns a left mouse button press and release into swipe or flick events. Detection records the
 * press position and time, then on release measures the straight-line distance. Below MinDistance
 * the gesture is ignored, above SlideDistance it goes to Swipe, and anything in between goes to
 * Flick, each only when that handler has subscribers. The direction is sorted into four or eight
 * ways according to the receiving handler's Way.
 */
using System;
using UnityEngine;

namespace CalbeTia.Input
{
    public class SlideTouch
    {
        public double ThresholdTime = 400;
        /// <summary>
        /// Distances are in screen pixels, as Input.mousePosition reports them.
        /// </summary>
        public float SlideDistance = 250.0f;
        public float MinDistance = 40.0f;

        /// <summary>
        /// Static, so all SlideTouch instances share the press and release data, and a press seen
        /// by one overwrites what another recorded.
        /// </summary>
        static Vector3 startPos;
        static Vector3 endPos;
        static DateTime startTime;
        static DateTime endTime;

        /// <summary>
        /// Result cached by UpdateStatus: true while Swipe or Flick has a handler.
        /// </summary>
        public bool Status = false;
        public Swipe Swipe { get; private set; }
        public Flick Flick { get; private set; } 

        public SlideTouch()
        {
            this.Swipe = new Swipe();
            this.Flick = new Flick();
        }

        public bool UpdateStatus()
        {
            Status = Swipe.Enabled || Flick.Enabled;

            return Status;
        }

        //-------------------------------------------------
        public void Detection()
        {
            // press
            if(UnityEngine.Input.GetKeyDown(KeyCode.Mouse0))
            {
                // mousePosition has its origin at the bottom left, so a larger y is higher on
                // screen; the Upper and Down results below rely on this.
                startPos = new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, UnityEngine.Input.mousePosition.z);
                startTime = DateTime.Now;
            }

            // release
            if (UnityEngine.Input.GetKeyUp(KeyCode.Mouse0))
            {
                endPos = new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, UnityEngine.Input.mousePosition.z);
                endTime = DateTime.Now;

                // 押された距離を算出
                float dist = Vector3.Distance(startPos, endPos);
                // A short movement, such as 30 pixels, counts as a tap and raises nothing.
                if(dist < MinDistance)
                {
                    // 無視
                    return;
                }

                SlideDirection direction = SlideDirection.NONE;
                // Example: press at (100,100) and release at (300,120) gives a distance of about
                // 201, which passes the 40 minimum and, being no more than 250, goes to Flick.
                if(SlideDistance < dist)
                {
                    // 押した距離がThresholdより長かったらswipeイベントとして処理する
                    if(this.Swipe.Enabled)
                    {
                        direction = (this.Swipe.Way == SlideTouchWay.WAY_4) ? GetDirection4Way(startPos,endPos) : GetDirection8Way(startPos, endPos);
                        this.Swipe.Invoke(this, new SlideEventArgs(startPos, endPos, startTime, endTime, direction));
                    }
                }
                else
                {
                    if(this.Flick.Enabled)
                    {
                        direction = (this.Flick.Way == SlideTouchWay.WAY_4) ? GetDirection4Way(startPos, endPos) : GetDirection8Way(startPos, endPos);
                        this.Flick.Invoke(this, new SlideEventArgs(startPos, endPos, startTime, endTime, direction));
                    }
                }
            }
        }

        //--------------------------------
        // 4方向スワイプの解析
        public static SlideDirection GetDirection4Way(Vector3 start, Vector3 end)
        {
            // The axis with the larger movement decides; e.g. a move of (200,20) gives Right.
            // Equal movement on both axes, as (50,-50), gives NONE.
            float xDiff = end.x - start.x;
            float yDiff = end.y - start.y;
            if (Mathf.Abs(yDiff) < Mathf.Abs(xDiff))
            {
                if (0 < xDiff)
                {
                    return SlideDirection.Right;
                }
                else
                {
                    return SlideDirection.Left;
                }
            }
            else if (Mathf.Abs(xDiff) < Mathf.Abs(yDiff))
            {
                if (0 < yDiff)
                {
                    return SlideDirection.Upper;
                }
                else
                {
                    return SlideDirection.Down;
                }
            }
            else
            {
                return SlideDirection.NONE;
            }
        }

        //--------------------------------
        // 8方向スワイプ
        public static SlideDirection GetDirection8Way(Vector3 start, Vector3 end)
        {
            float xDiff = end.x - start.x;
            float yDiff = end.y - start.y;
            // Atan2 gives -180 to 180 degrees, with 0 pointing right and angles rising
            // counter-clockwise; the step below shifts this to 0 to 360.
            float rad = Mathf.Atan2(yDiff, xDiff);
            float degree = rad * Mathf.Rad2Deg;

            if (degree < 0.0f)
            {
                degree += 360.0f;
            }

            SlideDirection direction;
            // Each direction owns a 45-degree sector centred on a multiple of 45; 360−337.5 is
            // 22.5, so Right covers up to 22.5 and above 337.5. Example: a move of (100,100) is 45
            // degrees, inside (22.5,67.5], so UpperRight.
            if (degree <= 360.0f - 337.5f || 337.5f < degree)
            {
                direction = SlideDirection.Right;
            }
            else if (360.0f - 337.5f < degree && degree <= 360.0f - 292.5f)
            {
                direction = SlideDirection.UpperRight;
            }
            else if (360.0f - 292.5f < degree && degree <= 360.0f - 247.5f)
            {
                direction = SlideDirection.Upper;
            }
            else if (360.0f - 247.5f < degree && degree <= 360.0f - 202.5f)
            {
                direction = SlideDirection.UpperLeft;
            }
            else if (360.0f - 202.5f < degree && degree <= 360.0f - 157.5f)
            {
                direction = SlideDirection.Left;
            }
            else if (360.0f - 157.5f < degree && degree <= 360.0f - 112.5f)
            {
                direction = SlideDirection.DownLeft;
            }
            else if (360.0f - 112.5f < degree && degree <= 360.0f - 67.5f)
            {
                direction = SlideDirection.Down;
            }
            else
            {
                direction = SlideDirection.DownRight;
            }

            return direction;
        }
    }
}
