/*
 * Serializable value that bundles a dialog button's label, click action and optional sprite; the
 * constructor lets the sprite be left out, giving null.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using CalbeTia.UI;
using CalbeTia.Text;

using System.Security.Cryptography;


namespace CalbeTia.UI
{
    [Serializable]
    public struct DialogButton
    {
        public string text;
        public Sprite sprite;
        public UnityAction action;

        public DialogButton(string text, UnityAction action, Sprite sprite = null)
        {
            this.text = text;
            this.action = action;
            this.sprite = sprite;
        }
    }
}
