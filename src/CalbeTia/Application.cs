/*
 * Gives the system language, network reachability and current time through static properties. Each
 * property returns its debug override field when that field is set, and the Unity or System value
 * when it is null.
 */
using System;
using UnityEngine;

namespace CalbeTia
{
	/// <summary>
	/// Application で提供しているプロパティをデバッグ用に代替する関数を追加
	/// </summary>
	public class Application
	{
		/// <summary>
		/// システム言語を取得
		/// </summary>
		public static SystemLanguage systemLanguage { get { return debugLanguage != null ? ( SystemLanguage )debugLanguage : UnityEngine.Application.systemLanguage; } }
		public static SystemLanguage? debugLanguage = null;

		/// <summary>
		/// ネットワーク接続環境を取得
		/// </summary>
		public static NetworkReachability internetReachability { get { return debugNetwork != null ? ( NetworkReachability )debugNetwork : UnityEngine.Application.internetReachability; } }
		public static NetworkReachability? debugNetwork = null;

		/// <summary>
		/// 現在日時を取得
		/// </summary>
		public static DateTime DateTime { get { return debugDateTime != null ? (DateTime)debugDateTime : System.DateTime.Now; } }
		/// <summary>
		/// While set, debugDateTime freezes DateTime at that value; resetting it to null restores
		/// System.DateTime.Now.
		/// </summary>
		public static DateTime? debugDateTime = null;
	}
}
