/*
 * Each slide direction takes its own bit, clockwise from Upper, so several directions can be OR-ed
 * into one mask; NONE is no bits.
 */
using UnityEngine;

namespace CalbeTia.Input{
	/// <summary>
	/// スライドの方向
	/// 時計方向に定義
	/// </summary>
	public enum SlideDirection {
		NONE		= 0,
		Upper		= 1 << 0,
		UpperRight	= 1 << 1,
		Right		= 1 << 2,
		DownRight	= 1 << 3,
		Down		= 1 << 4,
		DownLeft	= 1 << 5,
		Left		= 1 << 6,
		UpperLeft	= 1 << 7,
	}
}
