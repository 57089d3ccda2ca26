/*
 * Reveals a message one character at a time, one step per interval of real-time milliseconds,
 * while the component is enabled. Initialize leaves it disabled and Play starts it. Finishing
 * disables the component and raises onComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CalbeTia.Text
{
	public class TypeWriter:MonoBehaviour
	{
		private UnityEngine.UI.Text text;
		private string msg = string.Empty;

		private int textPos;
        private int curTime;
		private int interval;

		private bool isFinish;
		public event EventHandler onComplete;

		/// <summary>
		/// initPos is the number of characters shown first; handler replaces any earlier onComplete
		/// subscribers.
		/// </summary>
		public void Initialize(ref UnityEngine.UI.Text tobj, string msg, int time, int initPos, EventHandler handler = null)
		{
			text = tobj;
			this.msg = msg;
			interval = time;
			curTime = 0;
			textPos = initPos;
			onComplete = handler;
			enabled = false;
		}

		public void Write()
		{
			// Real time in milliseconds ignores Time.timeScale. curTime starts at 0, so the first
			// Write usually shows text at once.
			int time = (int)(Time.realtimeSinceStartup * 1000);
			int elapsed = time - curTime;
			if (elapsed >= interval)
			{
				curTime = time;
				// textPos may equal msg.Length, so the whole message is shown before the next step
				// flags completion.
				if (textPos <= msg.Length)
				{
					text.text = msg.Substring(0, textPos);
				}
				else
				{
					isFinish = true;
					return;
				}
				textPos += 1;
			}
		}

		public void Update()
		{
			Write();
			if (isFinish)
			{
				this.enabled = false;
				if (onComplete != null)
					onComplete(this, EventArgs.Empty);
			}
		}

		public void Play()
		{
			if (isFinish)
			{
				Initialize(ref text, msg, interval, textPos, onComplete);
				isFinish = false;
			}
			this.enabled = true;
			Write();
		}

		public void Pause()
		{
			this.enabled = false;
		}

		public void Resume()
		{
			this.enabled = true;
		}

        public void PlayAll()
        {
            text.text = msg;

            isFinish = true;
            this.enabled = false;
            if (onComplete != null)
                onComplete(this, EventArgs.Empty);
        }
	}
}
