/*
 * Runs a visual-novel script one command row at a time and holds the shared playback state: the
 * script context, the play mode, the command state and the UI references. Initialize must run
 * before anything else, because every static member reads that state through NovelManager.I. Each
 * row is built by CommandFactory and executed. Its completion callback, OnCommandComplete, moves
 * the line forward (or back when rewinding) and calls DoNext, so the two keep calling each other
 * until a command pauses, the script ends or a fast mode stops. Restore rebuilds the screen from
 * LayerManager's saved layer data. ScenarioInfo parses one scenario master row, which Scenario
 * loads per character and story and caches.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalbeTia.NovelEngine.Command;
using CalbeTia.NovelEngine.Util;
using CalbeTia.Text;

namespace CalbeTia.NovelEngine
{
	/// <summary>
	/// All static members go through NovelManager.I, so the instance must exist and Initialize must
	/// have run before they are used.
	/// </summary>
	public class NovelManager : CalbeTia.Object.SingletonMonoBehaviour<NovelManager> {
		/// <summary>
		/// EXECUTE while a NORMAL-mode command is still running. CommandExecute starts a new
		/// command only from IDLE and otherwise cancels the running one.
		/// </summary>
		private CommandState commandState;
		private AbstractCommand currentCommand;

		protected UnityEngine.UI.Text namePlate;
		protected UnityEngine.UI.Text messageBox;
		protected GameObject nameBackground;
		protected Image nameImage;
		protected GameObject scenarioMask;

		public Action<string, string[], string[]> ShowBranchMenu;
		public Action HideBranchMenu;
		public Action<bool> ShowUIFrame;
		public Action<int, int, int, int> SetReadLine;
		public Action ShowNameScreen;
		public Action HideNameScreen;
		public Func<string[], bool> CheckNameValidate;

		private event EventHandler OnComplete;
		private event EventHandler OnStopAutoPlay;

		/// <summary>
		/// Counts calls to CommandExecute so that a log line is written periodically.
		/// </summary>
		protected int resourceCounter;
		protected const   int RESOURCE_THRESHOLD = 10;

		public bool logging;

		public NovelManager() {
			// Default command-name-to-restore-handler table. Entries passed in
			// NovelManagerArgs.restoreMethod replace or add to these keys.
			RestoreMethod = new Dictionary<string, Action<string[]>> {
				{ "背景表示", Background.Restore },
				{ "キャラクター表示", Character.Restore},
				{ "キャラクター更新", Character.Update},
				{ "カットイン表示", Cutin.Restore},
				{ "シート表示", Sheet.Restore},
				{ "スチル表示", Steel.Restore},
			};
		}

		private enum CommandState {
			IDLE = 1,
			PAUSE,
			EXECUTE
		}

		public Context context { get; private set; }
		public static Context Context { get { return NovelManager.I.context; } }

		public PlayMode playMode { get; private set; }
		public static PlayMode PlayMode { get { return NovelManager.I.playMode; } }

		private Dictionary<string, Action<string[]>> RestoreMethod;

        public static UnityEngine.UI.Text NamePlate { 
        	get { 
	    		return NovelManager.I.namePlate; 
			}
		}
        public static UnityEngine.UI.Text MessageBox { 
        	get { 
	    		return NovelManager.I.messageBox; 
			}
		}
        public static GameObject NameBackground { 
        	get { 
	    		return NovelManager.I.nameBackground; 
			}
		}
		public static Image NameImage {
			get {
				return NovelManager.I.nameImage;
			}
		}
        public static GameObject ScenarioMask { 
        	get { 
	    		return NovelManager.I.scenarioMask; 
			}
		}

		/// <summary>
		/// Finds a scene object by name and returns its Text component. It throws a different
		/// message when the object is missing than when the object has no Text.
		/// </summary>
		private static UnityEngine.UI.Text GetTextComponent(string name) {
			GameObject obj = GameObject.Find(name);
			if(obj == null) {
				throw new UnityException("Not Found Object. " + name);
			}
			UnityEngine.UI.Text component = obj.GetComponent<UnityEngine.UI.Text>();
			if(component == null) {
				throw new UnityException("Not Found Text Component. " + name);
			}
			return component;
		}

		public delegate void PreloadCompleteHandler(object sender, PreloadCompleteEventArgs e);
		/// <summary>
		/// Coroutine that loads every BGM and SE named in the script ahead of playback. It yields
		/// once per asset so the loads are spread across frames, then passes the same dataList to
		/// the callback.
		/// </summary>
		public static IEnumerator Preload(List<string[]> dataList, PreloadCompleteHandler OnPreloadComplete) {
			List<string> bgmList = new List<string>();
			List<string> seList = new List<string>();
			DateTime total = DateTime.Now;
			yield return null;

			// 先頭一周して必要なデータを抽出する。
			DateTime start = DateTime.Now;
			// Only rows whose first column is a BGM or SE play command are collected, using column
			// 1 as the asset id. A duplicated id is added, and later loaded, once per row.
			foreach(string[] value in dataList) {
				if(value[0] == "BGM再生") {
					bgmList.Add(value[1]);
				} else if(value[0] == "SE再生") {
					seList.Add(value[1]);
				}
			}
			DebugUtil.ElapsedTime(start, "NovelManager::Preload", "fetch data");

			// BGMのプリロード
			start = DateTime.Now;
			foreach(string id in bgmList) {
				CalbeTia.Object.SingletonObject<AudioManager>.I.bgmAssetLoader.Load<AudioClip>(id);
				yield return null;
			}
			DebugUtil.ElapsedTime(start, "NovelManager::Preload", "bgm");

			// SEのプリロード
			start = DateTime.Now;
			foreach(string id in seList) {
				AudioManager.LoadSE(id);
				yield return null;
			}
			DebugUtil.ElapsedTime(start, "NovelManager::Preload", "se");

			DebugUtil.ElapsedTime(total, "NovelManager::Preload", "preload total");
			OnPreloadComplete(NovelManager.I, new PreloadCompleteEventArgs(dataList));
		}

		public static void Initialize(NovelManagerArgs args) {
			// The session starts in the main language, whatever language was selected before.
			UserData.global.currentLanguage = UserData.global.mainLanguage;

			// The context receives this character's saved game record, and the same record's
			// story, chapter and section are then overwritten so the current position is saved.
			NovelManager.I.context = new Context(args.charId, args.storyId, args.chapterId, args.sectionId, args.scenarioData, UserData.game.character[args.charId]);
			NovelManager.I.playMode = PlayMode.NORMAL;
			NovelManager.I.commandState = CommandState.IDLE;

			UserData.game.latestCharId = args.charId;
			UserData.game.character[args.charId].storyId = args.storyId;
			UserData.game.character[args.charId].chapterId = args.chapterId;
			UserData.game.character[args.charId].sectionId = args.sectionId;
			
			NovelManager.I.ShowBranchMenu    = args.showBranchMenu;
			NovelManager.I.HideBranchMenu    = args.hideBranchMenu;
			NovelManager.I.ShowUIFrame       = args.showUIFrame;
			NovelManager.I.ShowNameScreen    = args.showNameScreen;
			NovelManager.I.HideNameScreen    = args.hideNameScreen;
			NovelManager.I.CheckNameValidate = args.checkNameValidate;
			NovelManager.I.nameBackground    = args.nameBackground;
			NovelManager.I.namePlate         = args.namePlate;
			NovelManager.I.messageBox        = args.messageBox;
			// The name image is read from nameBackground, so args.nameBackground must carry an
			// Image component.
			NovelManager.I.nameImage         = NovelManager.I.nameBackground.GetComponent<Image>();
			NovelManager.I.scenarioMask      = args.scenarioMask;
			
			LayerManager.Initialize(args.parentCanvas);
			AudioManager.Initialize(null);

			NovelManager.I.OnComplete = args.onPlayComplete;
			NovelManager.I.OnStopAutoPlay = args.onStopAutoPlay;

			foreach(KeyValuePair<string, Action<string[]>> pair in args.restoreMethod) {
				NovelManager.I.RestoreMethod[pair.Key] = pair.Value;
			}

			// A placeholder NULL command gives Stop and the cancel path in CommandExecute a
			// command to act on before the first real row runs.
			NovelManager.I.currentCommand = CommandFactory.Create(NovelManager.I.context, "NULL", new string[] { "NULL" }, 
			                                                      NovelManager.I.OnCommandComplete);
			InitializeObjects();
		}

		public static void InitializeObjects() {
			// エフェクトの停止
			Effect.Stop();

			// UIフレームの表示
			if(NovelManager.I.ShowUIFrame != null)
				NovelManager.I.ShowUIFrame(true);

			// ブランチメニューの隠蔽
			if(NovelManager.I.HideBranchMenu != null)
				NovelManager.I.HideBranchMenu();

			// ネームスクリーンの非表示
			if(NovelManager.I.HideNameScreen != null)
				NovelManager.I.HideNameScreen();

			// 名前プレートのクリア
			NovelManager.I.namePlate.text = string.Empty;
			// Alpha 0 hides the name plate and its background without disabling them.
			NovelManager.I.namePlate.color = new Color(1f, 1f, 1f, 0f);
			NovelManager.I.nameImage.color = new Color(1f, 1f, 1f, 0f);

			// 音源の停止
			AudioManager.Stop();
		}

		public static void Play() {
			// Setting IDLE first makes the following CommandExecute start the current line instead
			// of cancelling a command left in EXECUTE.
			NovelManager.I.commandState = CommandState.IDLE;
			NovelManager.I.CommandExecute();
		}
		public static void Stop() {
			NovelManager.I.currentCommand.CommandCancel(true);
			AudioManager.Stop();
		}

		// 文が終わる毎に呼ばれる
		public static bool DoNext() {
			// Returns true only when a command was executed and did not pause. In that case
			// OnCommandComplete has already driven the chain onward or will do so.
			NovelManager novelManager = NovelManager.I;
			if(novelManager.context == null) {
				return false;
			}

			// 全て実行してしまったので終わり
			if(novelManager.context.isComplete) {
				novelManager.Complete();
				return false;
			}

			// 早戻し中で最初に戻ったら終了
			if(novelManager.playMode == PlayMode.REWIND && novelManager.context.currentLine < 0) {
				novelManager.Log(string.Format("NovelManager.DoNext : stop rewind play line = {0}", novelManager.context.currentLine));
				return false;
			}

			// 早送りの場合は、既読でないか、選択可能文章に達したら止める
			if(novelManager.playMode == PlayMode.FORWARD) {
				// GetNextTextCommand returns -2 at a branch menu, which is not checked here, -1 at
				// the end of the script, or otherwise the index of the next text line. Fast-forward
				// stops at the end or at a line that has not been read yet.
				int nextText = TextUtil.GetNextTextCommand(novelManager.context);
				if(nextText != -2) {
					if(nextText == -1 || !novelManager.context.IsReadLine(nextText)) {
						novelManager.Log(string.Format("NovelManager.DoNext : stop foward play line = {0}", novelManager.context.currentLine));
						RestoreAutoPlay();
						novelManager.OnStopAutoPlay(NovelManager.I, EventArgs.Empty);
						StopAutoPlay();
						return false;
					}
				}
			} else {
                // Outside fast-forward, a line pushed below zero (for example by rewinding) is
                // clamped back to the first row before execution.
                novelManager.context.currentLine = Mathf.Max(0, novelManager.context.currentLine);
            }

			novelManager.CommandExecute();
			return !novelManager.currentCommand.isPause;
		}

		public void Complete() {
			// The handler is cleared after it fires, so a later DoNext on a finished script does
			// not report completion again.
			if(OnComplete != null) {
				OnComplete(this, EventArgs.Empty);
				OnComplete = null;
			}
		}

		public void CommandExecute() {
			// A call that arrives while a command is running only cancels that command and does
			// not advance the script.
			if(this.commandState != CommandState.IDLE) {
				// 実行中なら解除する
				currentCommand.CommandCancel();
				return;
			}

			string[] command;
			// 巻き戻し再生の場合は、履歴からコマンドを抜き出す
			if(playMode != PlayMode.REWIND) {
				command = this.context.scriptData[this.context.currentLine];
			} else {
				// Each history entry stores the line number as text in element 0, followed by the
				// command row. For example, {"12", "テキスト", …} sets currentLine to 12 and executes
				// {"テキスト", …}.
				string[] pop = context.history.Pop();
				context.currentLine = int.Parse(pop[0]);
				command = new string[pop.Length - 1];
				Array.Copy(pop, 1, command, 0, pop.Length - 1);
			}

			// 一定回数ごとにログを出す
			if(resourceCounter >= RESOURCE_THRESHOLD) {
				Log("Unload Unused Assets");
				resourceCounter = 0;
			} else {
				resourceCounter++;
			}

			try {
				// コマンドを解析して実行する
	            this.currentCommand = CommandFactory.Create(this.context, command[0], command, OnCommandComplete);
	            this.currentCommand.Validate();
	            this.commandState = CommandState.EXECUTE;
	            this.currentCommand.Execute(playMode);
				// In the fast modes the state returns to IDLE at once, so the next command can
				// start even if this one has not completed.
				if(playMode != PlayMode.NORMAL) {
					commandState = CommandState.IDLE;
				}
            } catch(UnityException te) {
				DebugUtil.LogError("currentLine = " + context.currentLine + " : command = " + string.Join(" ", command));
				DebugUtil.LogError(te.Message);
				// The failing line and command are logged before the exception is rethrown to the
				// caller.
				throw;
            }
		}

		public void OnCommandComplete(object obj, EventArgs e) {
			AbstractCommand command = obj as AbstractCommand;
			// The state goes back to IDLE before the line moves, so the DoNext calls below can
			// start the next command.
			this.commandState = CommandState.IDLE;

			// 巻き戻し中でない場合は、次の行へ
			if(playMode != PlayMode.REWIND) {
				this.context.currentLine++;
			} else {
				// 巻き戻し中で、最初の行ならば終わらせる
				if(context.currentLine <= 0) {
					Log(string.Format("NovelEngine.OnCommandComplete : stop rewind play line = {0}", NovelManager.I.context.currentLine));
					InitializeObjects();
					RestoreAutoPlay();
					context.currentLine = 0;
					OnStopAutoPlay(this, EventArgs.Empty);
					StopAutoPlay();
					return;
				} else {
					context.currentLine--;
				}
			}
			
			// A command that did not pause chains straight into the next one. A paused command
			// decides what happens next according to the play mode.
			if(!command.isPause) {
				DoNext();
			} else {
				if(playMode == PlayMode.NORMAL) {
					// In normal play, every pause saves the paused command's line to save slot 0,
					// so the game can resume there.
					UserData.game.character[this.context.charId].line = command.commandLine;
					UserDataManager.SaveGame(0, UserData.game);
				} else if(playMode == PlayMode.AUTO) {
					// Auto play continues only past text commands. Any other pause needs the
					// player, so auto play ends.
					if(command.parameters[0] == "テキスト" || command.parameters[0] == "テキスト2") {
						DoNext();
					} else {
						// 文字表示以外の場合は、再開できないので自動再生を止める
						OnStopAutoPlay(this, EventArgs.Empty);
						StopAutoPlay();
					}
				} else if(playMode == PlayMode.FORWARD) {
					if(command.parameters[0] == "テキスト" || command.parameters[0] == "テキスト2") {
						// Fast-forward waits autoPlaySpeed seconds on each text line before moving
						// on. A pause on any other command restores the scene's BGM and ends
						// fast-forward.
						StartCoroutine(Wait(NovelEngineSetting.autoPlaySpeed, DoNext));
					} else {
						RestoreAutoPlay();
						OnStopAutoPlay(this, EventArgs.Empty);
						StopAutoPlay();
					}
				} else if(playMode == PlayMode.REWIND) {
					// During rewind, a pause on a non-text command starts nothing, so the rewind
					// stays where it is.
					if(command.parameters[0] == "テキスト" || command.parameters[0] == "テキスト2") {
						StartCoroutine(Wait(NovelEngineSetting.autoPlaySpeed, DoNext));
					}
				}
			}
		}

		// コルーチン
		private IEnumerator Wait(float waitTime, Func<bool> action) {
			// Waits the given number of seconds, then calls the action and ignores its return
			// value.
			yield return new WaitForSeconds(waitTime);
			action();
		}

		/// <summary>
		/// Rebuilds the message box from the lines in context.messageList, joined with newlines.
		/// Column 1 of a row holds the speaker name, so the text for a language comes from column
		/// langIndex + 1.
		/// </summary>
		public static void ChangeLanguage(SystemLanguage lang) {
			string text = string.Empty;
			int langIndex = Localization.LangToIndex(lang);
			foreach(int line in NovelManager.I.context.messageList) {
				string[] script = NovelManager.I.context.scriptData[line];
				text = text + ((text.Length > 0) ? "\n" : "") + script[langIndex + 1];

				// The name plate takes the speaker of the last listed line that has a name other
				// than 主人公. Otherwise the plate keeps its current text.
				if(script[1].Length > 0 && script[1] != "主人公") {
					NovelManager.I.namePlate.text = Name.GetText(script[1], lang);
				}
			}
			if(text.Length > 0) {
				// The #name# placeholder becomes the player's user name before hyphenation is
				// applied.
				text = text.Replace("#name#", UserData.global.userName);
				string hyphenatedText = Text.Hyphenation.TextChange(MessageBox, text);
				NovelManager.I.messageBox.text = hyphenatedText;
				AdjustMessageBox(hyphenatedText);
			}
		}

		public static void SelectBranchMenu(string branchId, int selectId, string label) {
			// ブランチの結果を保存
			NovelManager.I.context.Story.SetBranchResult(branchId, selectId, true);

			// 加算する好感度を記録
			int point = Branch.GetPoint(branchId, selectId);
			// The affection points for this choice are stored on the context and are not added
			// here.
			NovelManager.I.context.uppedFriendly = point;

            // ラベルへ飛ぶ
            Command.BranchMenu.Jump(NovelManager.I.context, label);

			// 中断しているコマンドを再開する
			NovelManager.I.commandState = CommandState.IDLE;
            // The branch command left the engine paused, so the state is forced to IDLE.
            // CommandExecute then runs the row at the label reached by the jump instead of
            // cancelling.
            NovelManager.I.CommandExecute();
		}

		/// <summary>
		/// Replays rows from the start in SKIP mode up to line, which is capped at the last row.
		/// For example, 500 on a 120-row script becomes 119.
		/// </summary>
		public static void Skip(int line) {
			if(line >= NovelManager.I.context.scriptData.Count) {
				line = NovelManager.I.context.scriptData.Count - 1;
			}
			NovelManager.I.context.currentLine = 0;
			NovelManager.I.playMode = PlayMode.SKIP;
			NovelManager.Play();
			// The loop stops early when DoNext reports a paused command or the end of the script.
			// NORMAL mode is restored on either exit.
			while(NovelManager.I.context.currentLine < line) {
				if(!DoNext()) {
					break;
				}
				NovelManager.I.context.currentLine++;
			}
			NovelManager.I.playMode = PlayMode.NORMAL;
		}

        /// <summary>
        /// Brings the BGM back in line with the scene's recorded track after fast modes. An empty
        /// id means the scene has no music, so the BGM is stopped.
        /// </summary>
        private static void RestoreAutoPlay() {
			if(NovelManager.I.context.current.bgmId != string.Empty) {
				AudioManager.PlayBGM(NovelManager.I.context.current.bgmId);
			} else {
				AudioManager.StopBGM();
			}
		}

		public static void Restore() {
			RestoreAutoPlay();
            
            // The background and still layers are restored first, from their tab-separated saved
            // command rows.
            string[] data = LayerManager.GetData(Layer.BACKGROUND).Split('\t');
			if(0 < data.Length) {
				NovelManager.I.RestoreMethod["背景表示"](data);
			}

			data = LayerManager.GetData(Layer.STEEL).Split('\t');
			if(0 < data.Length) {
				NovelManager.I.RestoreMethod["スチル表示"](data);
			}

			// Only these commands are replayed from the other layers. キャラクター更新 is applied only
			// from a layer's effect field, after the layer's own command.
			string[] timingSeq = { "キャラクター表示", "シート表示", "カットイン表示", "キャラクター更新" };
			// The loop runs over a copy of the layer dictionary, so changes made to
			// LayerManager.Layers by the restore handlers do not affect it.
			Dictionary<float, LayerInfo> layers = LayerManager.Layers.ToDictionary(pair => pair.Key, pair => pair.Value);
			foreach(KeyValuePair<float, LayerInfo> pair in layers) {
				if(pair.Value.data == string.Empty) {
					Debug.logger.LogError("NovelEngine.Restore", string.Format("character layer dont have data. layer={0}", pair.Key));
					continue;
				}
				data = pair.Value.data.Split('\t');

				// A layer whose saved command is not in timingSeq is skipped, including its effect
				// field.
				if(Array.IndexOf(timingSeq, data[0]) < 0)
					continue;

				// 最初をだす
				if(data[0] != "キャラクター更新") {
					// A command with no registered restore handler is skipped without an error.
					if(NovelManager.I.RestoreMethod.ContainsKey(data[0])) {
						NovelManager.I.RestoreMethod[data[0]](data);
					}
				}
				
				// 次をだす
				if(pair.Value.effect == string.Empty)
					continue;
				data = pair.Value.effect.Split('\t');

				if(data[0] == "キャラクター更新") {
					NovelManager.I.RestoreMethod["キャラクター更新"](data);
				}
			}

			// Sorting runs after all layers are recreated, so the draw order follows the restored
			// layers.
			LayerManager.UpdateSort();

			if(NovelManager.I.context.current.effectFire) {
				Effect.FireStart();
			}

			if(NovelManager.I.context.current.effectRain.Length > 0) {
				// Elements 1 and 2 of the saved rain command are parsed as the two float arguments
				// for RainStart.
				Effect.RainStart(float.Parse(NovelManager.I.context.current.effectRain[1]), float.Parse(NovelManager.I.context.current.effectRain[2]));
			}

			if(NovelManager.I.context.current.effectSnow) {
				Effect.SnowStart();
			}

			// The UI frame is toggled only when a handler was supplied through Initialize.
			if(NovelManager.I.ShowUIFrame != null) {
				if(NovelManager.I.context.current.showUI) {
					NovelManager.I.ShowUIFrame(true);
				} else {
					NovelManager.I.ShowUIFrame(false);
				}
			}
			// The message text is rebuilt last, in the current language.
			ChangeLanguage(UserData.global.currentLanguage);
		}

        public static void StopAutoPlay() {
			NovelManager.I.playMode = PlayMode.NORMAL;
		}

		/// <summary>
		/// Returns true when no text line is left (-1) or the next text line has already been read.
		/// </summary>
		public static bool ValidateAutoPlay() {
			int nextText = TextUtil.GetNextTextCommand(NovelManager.I.context);
			if(nextText == -1 || NovelManager.I.context.IsReadLine(nextText)) {
				return true;
			}
			return false;
		}

		public static void ForwardStart() {
            NovelManager.I.playMode = PlayMode.FORWARD;
			DoNext();
		}

		public static void RewindStart() {
			// The line is stepped back before rewinding starts. CommandExecute then takes the
			// actual rows from the history stack.
			NovelManager.I.context.currentLine--;
			NovelManager.I.playMode = PlayMode.REWIND;
			DoNext();
		}

		public static void AutoStart() {
            NovelManager.I.playMode = PlayMode.AUTO;
            DoNext();
        }

        public static void AutoStop() {
			// Only the fast modes can leave the BGM out of step with the scene, so only they
			// restore it.
			if(NovelManager.I.playMode == PlayMode.FORWARD || NovelManager.I.playMode == PlayMode.REWIND) {
				RestoreAutoPlay();
			}
			NovelManager.I.playMode = PlayMode.NORMAL;
        }

		public static void AdjustMessageBox(string str)
		{
		}

	    public static void Release()
	    {
		    // Cancels the running command and stops audio, then unloads the image singletons,
		    // resets all LeanTween tweens and tears down LayerManager.
		    Stop();

		    CalbeTia.Object.SingletonObject<CutinImpl>.I.Unload();
			CalbeTia.Object.SingletonObject<SteelImpl>.I.Unload();
			CalbeTia.Object.SingletonObject<BackgroundImpl>.I.Unload();
			CalbeTia.Object.SingletonObject<CharacterImpl>.I.Unload();
			LeanTween.reset();
		    LayerManager.Remove();
			CalbeTia.Object.SingletonMonoBehaviour<LayerManager>.Destroy(0f);
		}

	    private void Log(string message) {
	    	if(logging) {
		    	Debug.logger.Log("NovelManager", message);
		    }
	    }
	}

	// シナリオ構成クラス
	public class ScenarioInfo {
		public int no;
		public string file;
		public string[] openItems;
		public string conditions;
		public string beforeIds;
		public string[] header;
		public string[] title;
		/// <summary>
		/// Columns: 0 is the number, 1 the file, 2 the '|'-separated open items, 3 the conditions
		/// and 4 the prerequisite ids. Every later column holds one language and at least one is
		/// required.
		/// </summary>
		public ScenarioInfo(string[] data) {
			this.no = int.Parse(data[0]);
			this.file = data[1];
			this.openItems = data[2].Split('|');
			this.conditions = data[3];
			this.beforeIds = data[4];
			int len = data.Length - 5;
			if(len == 0) {
				throw new UnityException("no lang data. " + string.Join(" ", data));
			}
			this.header = new string[len];
			this.title = new string[len];
			for(int i = 0; i < len; ++i) {
				// A language cell is either "header|title" or just "title". In the second case the
				// header is empty.
				string[] parts = data[5+i].Split('|');
				if(parts.Length == 1) {
					header[i] = string.Empty;
					title[i] = parts[0];
				} else {
					header[i] = parts[0];
					title[i] = parts[1];
				}
			}
		}
		// ヘッダを返す
		public string Header(SystemLanguage lang) {
			// LangToIndex is 1-based here, so index 1 reads the first language column (data[5]).
			// Any index outside the stored languages throws.
			int langNo = Localization.LangToIndex(lang);
			if(langNo < 1 || langNo > title.Length) {
				throw new UnityException("not found lang. value=" + lang);
			}
			return header[langNo - 1];
		}

		// タイトルを返す
		public string Title(SystemLanguage lang) {
			int langNo = Localization.LangToIndex(lang);
			if(langNo < 1 || langNo > title.Length) {
				throw new UnityException("not found lang. value=" + lang);
			}
			return title[langNo - 1];
		}

		// 指定したアイテムを持っていて
		public bool IsOpen(string[] items) {
			// 指定がなければ、OKとする
			if(openItems.Length == 1 && openItems[0] == "none") {
				return true;
			}
			// Open when any item the player holds matches any required item.
			foreach(string s1 in items) {
				foreach(string s2 in openItems) {
					if(s1 == s2) {
						return true;
					}
				}
			}
			return false;
		}

		// 好感度を指定して、次のステップIDを返す。
		public int Next(int friendly) {
			// Conditions look like "min/max/nextId|…" and the first match wins. For
			// "0/49/2|50/100/3", friendly 60 returns 3. An entry of "0/0/x" matches any value, and
			// if no entry matches the method throws.
			string[] cond = this.conditions.Split('|');
			foreach(string str in cond) {
				string[] range = str.Split('/');
				int min = int.Parse(range[0]);
				int max = int.Parse(range[1]);
				int nextId = int.Parse(range[2]);
				if((min == 0 && max == 0) || (min <= friendly && friendly <= max)) {
					return nextId;
				}
			}
			throw new UnityException(
				string.Format("scenario bad condition. friendly={0},condition={1}", friendly, this.conditions));
		}

		// このシナリオの起動条件の一覧を返す
		public List<int[]> Before() {
			// Each '|'-separated "t/id/op" entry becomes an int triple {t, id, op}, kept in source
			// order.
			List<int[]> result = new List<int[]>();
			string[] conditions = this.beforeIds.Split('|');
			foreach(string str in conditions) {
				string[] data = str.Split('/');
				int t  = int.Parse(data[0]);
				int id = int.Parse(data[1]);
				int op = int.Parse(data[2]);
				int[] info = { t, id, op };
				result.Add(info);
			}
			return result;
		}
	}

	public class Scenario {

		// シナリオマスタファイル情報
		private static Dictionary<string, string[][]> master = new Dictionary<string, string[][]>();
		// コンストラクタ
		public Scenario() {}

		// シナリオマスタをロードしていなければ、読み込む
		private static string Load(int charId, int storyId) {
			// The cache key joins the character and story ids, for example "3-2", so each story
			// master is loaded only once per process.
			string key = string.Format("{0}-{1}", charId, storyId);
			if(!master.ContainsKey(key)) {
				master.Add(key, Master.LoadStory(charId, storyId));
			}
			return key;
		}

		// シナリオ情報を返す
		public static ScenarioInfo Get(int charId, int storyId, int scenarioId) {
			string key = Load(charId, storyId);

			string id = scenarioId.ToString();
			// Rows are scanned in order, and the first row whose column 0 equals the scenario id
			// as text is returned.
			for(int i = 0; i < master[key].Length; ++i) {
				if(master[key][i][0] == id) {
					return new ScenarioInfo(master[key][i]);
				}
			}
			throw new UnityException(string.Format("not found scenario. charId={0},storyId={1},scenarioId={2}", charId, storyId, scenarioId));
		}
	}

	public class SelectBranchEventArgs : EventArgs {
		public SelectBranchEventArgs(string branchId, int selectId, string label, string menu) {
			this.branchId = branchId;
			this.selectId = selectId;
			this.label    = label;
			this.menu     = menu;
		}
		public string branchId { get; private set; }
		public int    selectId { get; private set; }
		public string label    { get; private set; }
		public string menu     { get; private set; }
	}
}
