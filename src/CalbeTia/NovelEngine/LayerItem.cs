/*
 * Numbers layer kinds from BACKGROUND 1 to WAIT 7; NONE is -1 and ANY is 0.
 */
using UnityEngine;

namespace CalbeTia.NovelEngine {
	/// <summary>
	/// レイヤー列挙型
	/// </summary>
	public enum LayerItem {
		NONE		= -1,
		ANY			= 0,
		BACKGROUND	= 1,
		CHARACTER	= 2,
		CUTIN		= 3,
		SHEET		= 4,
		TRANSITION	= 5,
		STEEL		= 6,
		WAIT		= 7,
	}
}
