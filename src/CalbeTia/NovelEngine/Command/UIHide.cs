/*
 * Hides the UI frame through the delegate set on NovelManager and records the hidden state in the
 * context. During fast-forward without a screen update, only the flag changes. Its rewind command
 * is the UI show tag.
 */
using UnityEngine;

namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// UI非表示
    /// </summary>
    public class UIHide : AbstractCommand
    {
        public UIHide() : base()
        {
        }

        public override void Validate()
        {
            // Validation fails early when no delegate is set, so CommandExecute can call it
            // without a null check.
            if(NovelManager.Instance.ShowUIFrame == null)
            {
                throw new UnityException("not set delegate function");
            }
        }
        
        public override void CommandExecute()
        {
            context.current.showUI = false;
            NovelManager.Instance.ShowUIFrame(false);
        }

        public override void CommandForward(bool screenUpdate)
        {
            if(screenUpdate)
            {
                CommandExecute();
            }
            else
            {
                // Keeping the flag current even without drawing lets later state reflect that the
                // UI is hidden.
                context.current.showUI = false;
            }
        }

        public override string[] CreateRewindCommand()
        {
            return new string[]{
                CommandTag.UISHOW
            };
        }
    }
}
