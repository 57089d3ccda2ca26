/*
 * Handler slot that SlideTouch fires for slides between its minimum and swipe distances.
 */
using UnityEngine;

namespace CalbeTia.Input
{
    public class Flick : SlideBase 
    {
        public Flick() : base()
        {
        }
    }
}
