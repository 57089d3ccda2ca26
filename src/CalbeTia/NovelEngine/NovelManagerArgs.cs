using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine {
	using Data;

	/// <summary>
	/// ノベルマネージャーのパラメータ群
	/// </summary>
	public struct NovelManagerArgs {
		/// <summary>
		/// 操作対象キャラクター
		/// </summary>
		public int		charId;

		/// <summary>
		/// 操作対象ストーリー
		/// </summary>
		public int		storyId;

		/// <summary>
		/// 操作対象のチャプター
		/// </summary>
		public int		chapterId;

		/// <summary>
		/// 操作対象のセクション
		/// </summary>
		public int		sectionId;

		/// <summary>
		/// シナリオデータ
		/// </summary>
		public List<string[]>	scenarioData;

		/// <summary>
		/// シナリオ再生後の通知を受け取るイベント
		/// </summary>
		public System.EventHandler	onPlayComplete;

		/// <summary>
		/// 自動再生停止イベント
		/// </summary>
		public System.EventHandler	onStopAutoPlay;

		/// <summary>
		/// ブランチメニュー表示メソッド
		/// </summary>
		public System.Action<string, string[], string[]>	showBranchMenu;

		/// <summary>
		/// ブランチメニュー非表示メソッド
		/// </summary>
		public System.Action	hideBranchMenu;

		/// <summary>
		/// UIFrame表示メソッド
		/// </summary>
		public System.Action<bool>	showUIFrame;
			
		/// <summary>
		/// キャラクター情報エディット画面表示メソッド
		/// </summary>
		public System.Action		showNameScreen;

		/// <summary>
		/// キャラ名のバリデートチェック
		/// </summary>
		public System.Func<string[], bool>	checkNameValidate;
		
		/// <summary>
		/// キャラクター情報エディット画面非表示メソッド
		/// </summary>
		public System.Action		hideNameScreen;

		/// <summary>
		/// ユーザーデータ
		/// </summary>
		public CharacterSlotData	userData;

		/// <summary>
		/// 親キャンバス
		/// </summary>
		public GameObject[]			parentCanvas;

		/// <summary>
		/// 会話ボックス背景
		/// </summary>
		public GameObject			nameBackground;

		/// <summary>
		/// メッセージテキスト用マスク
		/// </summary>
		public GameObject			scenarioMask;

		/// <summary>
		/// 名前テキスト
		/// </summary>
		public UnityEngine.UI.Text					namePlate;

		/// <summary>
		/// メッセージテキスト
		/// </summary>
		public UnityEngine.UI.Text					messageBox;

		/// <summary>
		/// 未定義命令に対応するデリゲード
		/// </summary>
		public Dictionary<string, System.Action<string[]>>	restoreMethod;
	}
	
}
