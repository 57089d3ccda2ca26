/*
 * Shows one localized line of dialogue in NovelManager's message box, either through a TypeWriter
 * animation or all at once. The parameters are the tag, one text per language and one trailing
 * field that is not read here. PrepareText picks the current language's column, substitutes the
 * user name and applies hyphenation. Typed text is appended after any existing box text on a new
 * line, and completion is reported only when the TypeWriter calls back. Each shown line's index
 * goes into context.messageList, and lines played in normal mode are marked read.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.NovelEngine.Data;
    using CalbeTia.NovelEngine.Util;
    using UnityEngine;
    using System;
    using CalbeTia.Text;
    using UnityEngine.UI;
    using System.Linq;

    public abstract class TextBase : AbstractCommand
    {
        private TextStatus textStatus = TextStatus.STOP;

        protected override void Initialize()
        {
            // タイプライターを完了しないと次の操作不可
            this.isPause = true;
        }

        public override void Validate()
        {
            // For example, with three languages a row needs five fields: the tag, three texts and
            // the trailing field.
            if (this.parameters.Length != (Localization.Count + 2))
            {
                throw new UnityException("invalid parameters : " + string.Join("\t", this.parameters));
            }
        }

        protected virtual void Execute(bool typeWriter, int textSpeed)
        {
            UpdateText(typeWriter, textSpeed);

            MessageListClear();
            context.messageList.Add(context.currentLine);
        }

        /// <summary>
        /// メッセージボックスに設定するテキストの作成
        /// </summary>
        /// <returns></returns>
        protected string PrepareText()
        {
            int langNo = Localization.LangToIndex(UserData.global.currentLanguage);
            // Language index 0 reads field 1, index 1 reads field 2, and so on.
            var text = this.parameters[langNo + 1];

            var namedText = TextUtil.ReplaceUserName(text);
            return Hyphenation.TextChange(NovelManager.MessageBox, namedText);
        }

        /// <summary>
        /// テキストウィンドウにタイプライターの処理を実施する。
        /// </summary>
        /// <param name="text"></param>
        protected void DoTypeWriter(string text, int textSpeed)
        {
            TypeWriter typeWriter = this.gameObject.GetComponent<TypeWriter>();
            if (typeWriter == null)
            {
                typeWriter = this.gameObject.AddComponent<TypeWriter>();
            }

            var messageBox = NovelManager.MessageBox;

            string fullText;
            // An empty box starts fresh. Otherwise the new text goes on a new line, and the
            // typewriter starts at the old text's length so existing text is not typed again.
            if (messageBox.text.Length == 0)
            {
                fullText = text;
            }
            else
            {
                fullText = messageBox.text + "\n" + text;
            }

            typeWriter.Initialize(ref messageBox, fullText, textSpeed, messageBox.text.Length, new EventHandler(this.OnTextComplete));
            this.textStatus = TextStatus.PLAY;
            typeWriter.Play();
        }

        protected void UpdateText(bool typeWriter, int textSpeed)
        {
            var messageBoxText = this.PrepareText();

            NovelManager.AdjustMessageBox(messageBoxText);

            if (typeWriter)
            {
                // autoCompleteEvent is false here so completion waits for OnTextComplete. The
                // other branch sets it true because the text is complete at once.
                this.autoCompleteEvent = false;
                DoTypeWriter(messageBoxText, textSpeed);
            }

            else
            {
                this.autoCompleteEvent = true;
                NovelManager.MessageBox.text = messageBoxText;
            }
        }

        protected void OnTextComplete(object sender, EventArgs e)
        {
            textStatus = TextStatus.STOP;
            InvokeCompleteEvent();
            return;
        }

        public bool IsPlayText
        {
            get
            {
                return this.textStatus == TextStatus.PLAY;
            }
        }

        protected virtual void MessageListClear()
        {
            context.messageList.Clear();
        }

        public override bool CommandCancel(bool force = false)
        {
            var typeWriter = this.gameObject.GetComponent<TypeWriter>();
            // Both branches return true.
            if (force == true)
            {
                // 強制停止
                // 代表してテキスト表示を見ることができないので、
                // テキストの表示が不意に再開されることのないようにする
                if (typeWriter != null)
                {
                    typeWriter.enabled = false;
                }
            }
            else
            {
                // 停止する前にテキスト表示を完了
                // 大抵はこっちが呼ばれるが、このコマンドが呼ばれた時点で一時停止している
                // ことがほとんどなので、効果なし
                if (typeWriter != null)
                {
                    typeWriter.PlayAll();
                }
            }

            return true;
        }

        // 必要に応じて個々のコマンドでoverride

        public override void CommandExecute()
        {
            Execute(true, (int)UserData.global.textSpeed);
        }

        /// <summary>
        /// オートプレイ実行
        /// 
        /// オートプレイの場合
        /// 全てのタイプライターが完了しないと、次の処理に進まない
        /// 一分大量の文章表示の場合、すごく時間がかかった場合処理がカクツク
        /// タイプライター処理上はありえないのでこれで良しとする
        /// 指定した速度で表示中に強制的に終了すると、
        /// 表示中のテキストに強制的に上書きされ、目的を成さないので回避
        /// </summary>
        public override void CommandAuto()
        {
            Execute(true, (int)UserData.global.textSpeed);
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                // Fast-forwarding with screen updates sets the text without animation. Without
                // screen updates, only the pause flag and the message list are kept in step.
                Execute(false, 0);
            }
            else
            {
                // Initialize sets isPause to true, but no typewriter runs on this path, so the
                // flag is cleared here.
                isPause = false;
                MessageListClear();
                context.messageList.Add(context.currentLine);
            }
        }

        public override void CommandRewind(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Execute(false, 0);
            }
        }

        public override void PostExecute(PlayMode mode)
        {
            if (mode == PlayMode.NORMAL)
            {
                // Only PlayMode.NORMAL adds the line to the read lines; other modes leave it
                // unmarked.
                context.AddReadLine(context.currentLine);
            }
            base.PostExecute(mode);
        }
    }
}
