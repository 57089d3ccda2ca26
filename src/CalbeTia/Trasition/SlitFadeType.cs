using UnityEngine;

namespace CalbeTia.Trasition {
	/// <summary>
	/// スリット遷移効果種
	/// </summary>
	public enum SlitFadeType {
		/// <summary>
		/// Transparent is 0, so an unset SlitFadeType field selects Transparent.
		/// </summary>
		Transparent = 0,	// 透過して出現
		Opaque,				// 不透過で出現
	};
}
