/*
 * Polls keys each time Detect is called and fires the handlers registered per KeyCode. Three
 * public dictionaries hold handlers for a key held down, pressed this frame and released this
 * frame. Callers add entries directly, and Detect checks the dictionaries in that order.
 * KeyInputEventArgs carries the key that caused the call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia.Input
{
    public class KeyInputEventArgs : EventArgs
    {
        public KeyCode keyCode;

        public KeyInputEventArgs(KeyCode keyCode)
        {
            this.keyCode = keyCode;
        }
    }

    public class KeyInput
    {
        /// <summary>
        /// One delegate per key; several handlers for the same key have to be combined into that
        /// delegate.
        /// </summary>
        public Dictionary<KeyCode, EventHandler<KeyInputEventArgs>> keyEventList;
        public Dictionary<KeyCode, EventHandler<KeyInputEventArgs>> downEventList;
        public Dictionary<KeyCode, EventHandler<KeyInputEventArgs>> upEventList;

        public KeyInput()
        {
            keyEventList = new Dictionary<KeyCode, EventHandler<KeyInputEventArgs>>();
            downEventList = new Dictionary<KeyCode, EventHandler<KeyInputEventArgs>>();
            upEventList = new Dictionary<KeyCode, EventHandler<KeyInputEventArgs>>();
        }

        /// <summary>
        /// Meant to run once per frame, because GetKeyDown and GetKeyUp report only the frame of
        /// the change. A handler that adds or removes entries in the dictionary being scanned makes
        /// the enumeration throw.
        /// </summary>
        public void Detect()
        {
            if(this.keyEventList.Count > 0)
            {
                foreach(var ev in keyEventList)
                {
                    if(UnityEngine.Input.GetKey(ev.Key))
                    {
                        ev.Value(this, new KeyInputEventArgs(ev.Key));
                    }
                }
            }

            if(this.downEventList.Count > 0)
            {
                foreach (var ev in downEventList)
                {
                    if (UnityEngine.Input.GetKeyDown(ev.Key))
                    {
                        ev.Value(this, new KeyInputEventArgs(ev.Key));
                    }
                }
            }

            if (this.upEventList.Count > 0)
            {
                foreach (var ev in upEventList)
                {
                    if (UnityEngine.Input.GetKeyUp(ev.Key))
                    {
                        ev.Value(this, new KeyInputEventArgs(ev.Key));
                    }
                }
            }
        }
    }
}
