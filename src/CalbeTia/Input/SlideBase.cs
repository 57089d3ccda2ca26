/*
 * Holds the handlers and the four- or eight-way direction mode for one kind of slide gesture.
 * Enabled is true while any handler is attached, and Invoke calls the handlers directly, so
 * callers check Enabled first.
 */
using System;
using UnityEngine;

namespace CalbeTia.Input
{
    public class SlideBase
    {
        public SlideTouchWay Way = SlideTouchWay.WAY_4;
        public event EventHandler<SlideEventArgs> Handler;

        public bool Enabled
        {
            get
            {
                return Handler != null;
            }
        }

        public void Reset()
        {
            Handler = null;
        }

        public void Invoke(System.Object sender, SlideEventArgs e)
        {
            Handler(sender, e);
        }
    }

}
