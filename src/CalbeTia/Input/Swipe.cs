/*
 * Handler slot that SlideTouch fires for slides longer than its SlideDistance.
 */
using UnityEngine;

namespace CalbeTia.Input
{
    //---------------------------------------
    // sliding
    // スワイプ(押した距離がしきい値よりも長い場合)
    public class Swipe : SlideBase
    {
        public Swipe() : base()
        {
        }
    }
}
