/*
 * Owns one KeyInput and one SlideTouch and polls them from Update. Initialize must run before the
 * static events and properties are used, because they reach slideTouch and keyInput through
 * Instance. Subscribing to SwipeEvent or FlickEvent turns slide polling on. Removing a handler
 * turns it off once neither gesture has handlers left, and Reset always turns it off.
 */
using System;
using UnityEngine;
using CalbeTia.Input;

namespace CalbeTia
{
    // 入力関連の機能を提供する
    public class InputManager : CalbeTia.Object.SingletonMonoBehaviour<InputManager> 
    {
        private bool Initialized = false;
        /// <summary>
        /// Gates SlideTouch.Detection in Update, so the mouse is not tracked for slides while no
        /// slide handler exists.
        /// </summary>
        private bool slideEvent = false;

        public SlideTouch slideTouch;
        public KeyInput keyInput;

        //---------------------------------------------------
        public static event EventHandler<SlideEventArgs> SwipeEvent
        {
            add
            {
                // Subscribing before Initialize throws, because slideTouch is still null.
                InputManager.Instance.slideTouch.Swipe.Handler += value;
                InputManager.Instance.slideEvent = true;
            }
            remove
            {
                InputManager.Instance.slideTouch.Swipe.Handler -= value;
                // UpdateStatus checks whether Swipe or Flick still has handlers, so removing a
                // swipe handler keeps polling while flick handlers remain.
                InputManager.Instance.slideEvent = InputManager.Instance.slideTouch.UpdateStatus();

            }
        }
        public static event EventHandler<SlideEventArgs> FlickEvent
        {
            add
            {
                InputManager.Instance.slideTouch.Flick.Handler += value;
                InputManager.Instance.slideEvent = true;
            }
            remove
            {
                InputManager.Instance.slideTouch.Flick.Handler -= value;
                InputManager.Instance.slideEvent = InputManager.Instance.slideTouch.UpdateStatus();
            }
        }

        public static SlideTouch SlideTouch
        {
            get
            {
                return InputManager.Instance.slideTouch;
            }
        }

        public static Swipe Swipe
        {
            get
            {
                return InputManager.Instance.slideTouch.Swipe;
            }
        }

        public static KeyInput KeyInput
        {
            get
            {
                return InputManager.Instance.keyInput;
            }
        }

        //----------------------------------------------------
        public static void Initialize()
        {
            if(InputManager.Instance.Initialized)
            {
                return;
            }

            // Setting name on a component renames its GameObject.
            InputManager.Instance.name = "InputManager";

            // スワイプタッチを使う場合はインスタンシエートしておく
            InputManager.Instance.slideTouch = new SlideTouch();

            // キー入力は標準で有効
            InputManager.Instance.keyInput = new KeyInput();

            InputManager.Instance.Initialized = true;
        }

        /// <summary>
        /// Drops every swipe and flick handler, including those added through the static events,
        /// and stops slide polling; key handlers stay.
        /// </summary>
        public static void Reset()
        {
            InputManager.Instance.slideTouch.Swipe.Reset();
            InputManager.Instance.slideTouch.Flick.Reset();
            InputManager.Instance.slideEvent = false;

        }

        // 登録したイベントを検知して呼び出す
        private void Update()
        {
            // Key polling starts once Initialize has created keyInput; slide polling runs only
            // while slideEvent is set.
            if(this.keyInput!= null)
            {
                this.keyInput.Detect();
            }

            if (this.slideEvent)
            {
                this.slideTouch.Detection();
            }
        }
        
    }

}
