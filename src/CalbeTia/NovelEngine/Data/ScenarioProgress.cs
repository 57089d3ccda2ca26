using UnityEngine;

namespace CalbeTia.NovelEngine.Data {
	/// <summary>
	/// シナリオ進行状況
	/// </summary>
	public enum ScenarioProgress {
		/// <summary>
		/// 未開放
		/// </summary>
		CLOSE	= 1,
	
		/// <summary>
		/// 全開放
		/// </summary>
		OPEN,
	
		/// <summary>
		/// 既読
		/// </summary>
		COMPLETE,
	}
}
