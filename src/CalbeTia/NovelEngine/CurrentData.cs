/*
 * Tracks the current BGM id, effect states and UI visibility. Reset returns them to no BGM, no
 * effects and the UI shown.
 */
using UnityEngine;

namespace CalbeTia.NovelEngine
{
	public class CurrentData
	{
		public string bgmId;
		public string[] effectRain;
		public bool effectFire;
		public bool effectSnow;
		public bool showUI;

		public CurrentData()
		{
			Reset();
		}

		public void Reset()
		{
			bgmId = string.Empty;
			effectRain = new string[]{};
			effectFire = false;
			effectSnow = false;
			showUI = true;
		}
	}
}
