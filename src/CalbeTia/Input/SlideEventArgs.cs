/*
 * Immutable record of one slide gesture: the press and release positions, their times, and the
 * direction worked out from them.
 */
using System;
using UnityEngine;

namespace CalbeTia.Input
{
    public class SlideEventArgs : EventArgs
    {
        public SlideEventArgs(Vector3 startPos, Vector3 endPos, DateTime startTime, DateTime endTime, SlideDirection direction)
        {
            this.startPos = startPos;
            this.endPos = endPos;
            this.startTime = startTime;
            this.endTime = endTime;
            this.direction = direction;
        }

        public Vector3 startPos { get; private set; }
        public Vector3 endPos { get; private set; }
        public DateTime startTime { get; private set; }
        public DateTime endTime { get; private set; }
        public SlideDirection direction { get; private set; }
    }
}
