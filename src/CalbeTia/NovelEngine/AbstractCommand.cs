/*
 * Base class for script commands. Initialize binds a command to its context and completion
 * handler. Execute then runs one step in a play mode: it records rewind data in the context
 * history, clears the message box, calls the mode's hook and raises completion. Subclasses
 * override the hooks, and Initialize must come before Execute.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using CalbeTia.Object;
namespace CalbeTia.NovelEngine {
	public abstract class AbstractCommand : MonoBehaviour {
		public string[] parameters{get; protected set;}
		public int commandLine{get; protected set;}
		protected Context context;
		protected string historyTag;
		protected int tweenId;
		protected float playSpeed;
		public virtual event EventHandler onComplete;

		public PlayMode playMode{get; protected set;}

		protected bool autoCompleteEvent = true;

		public bool isPause {get; protected set;}

		public void Initialize(Context context, string[] data, string historyTag, EventHandler handler) {
			this.context = context;
			parameters = data;
			autoCompleteEvent = true;
			// Assignment replaces any handler left from an earlier use of this command.
			this.onComplete = handler;

			isPause = false;

			this.historyTag = historyTag;
			tweenId = 0;
			// Captured at initialization, so it keeps the script line this command came from even
			// after the context moves on.
			commandLine = context.currentLine;
			Initialize();
		}

		protected virtual void Initialize() {
		}
		public virtual void Validate() {
		}

		public virtual void CommandAuto() {
			CommandExecute();
		}
		public virtual void CommandForward(bool screenUpdate) {
		}

		public virtual void CommandRewind(bool screenUpdate) {
		}

		public abstract void CommandExecute();
		
		public virtual void PreExecute(PlayMode mode) {
		}

		public virtual void PostExecute(PlayMode mode) {
			// Skipped commands, and commands that set autoCompleteEvent to false, raise no
			// completion here; the latter must call InvokeCompleteEvent themselves.
			if (mode != PlayMode.SKIP && autoCompleteEvent) {
				InvokeCompleteEvent ();
			}
		}

		protected void InvokeCompleteEvent(EventArgs e) {
			if (onComplete != null) {
				// The handler receives EventArgs.Empty whatever e is passed.
				onComplete(this, EventArgs.Empty);
			}
		}

		protected void InvokeCompleteEvent() {
			InvokeCompleteEvent(EventArgs.Empty);
		}

		public bool Execute(PlayMode mode) {
			this.playMode = mode;

			if (mode == PlayMode.FORWARD || mode == PlayMode.REWIND) {
				playSpeed = NovelEngineSetting.autoAnimationRate;
			} else {
				playSpeed = 1;
			}

			PreExecute (mode);
			// Rewinding pushes no history, so stepping back adds no new entries; a null from
			// CreateRewindCommand also skips the push.
			if (mode != PlayMode.REWIND) {
				string[] rewindData = CreateRewindCommand ();
				if (rewindData != null) {
					context.history.Push (context.currentLine, rewindData);
				}
			}

			// A "テキスト2" line joins the text on screen, so the box is kept for it.
			if (parameters[0] != CommandTag.TEXT2) {
				NovelManager.MessageBox.text = string.Empty;
			}

			NamePlate.FadeEffect (mode, context);

			if (mode == PlayMode.NORMAL) {
				CommandExecute ();
			} else if (mode == PlayMode.AUTO) {
				CommandAuto();
			} else if (mode == PlayMode.FORWARD) {
				CommandForward(true);
			} else if (mode == PlayMode.REWIND) {
				// REWIND goes through CommandForward just as FORWARD does; SKIP uses it without
				// screen updates.
				CommandForward(true);
			} else if (mode == PlayMode.SKIP) {
				CommandForward(false);
			}
			PostExecute (mode);
			// Reports isPause, which CommandCancel sets during the step.
			return isPause;
		}

		public virtual bool CommandCancel(bool force = false) {
			isPause = true;
			return false;
		}

		/// <summary>
		/// By default the history record is this command's own parameters.
		/// </summary>
		public virtual string[] CreateRewindCommand() {
			return parameters;
		}

		public void DumpParameters() {
			for (var i = 0; i < parameters.Length; i++) {
				Debug.LogFormat ("index = {0} : value = {1}", i, parameters [i]);
			}
		}
    }
}
