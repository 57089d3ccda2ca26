/*
 * Shows the UI frame through the delegate set on NovelManager and records the shown state in the
 * context. During fast-forward without a screen update, only the flag changes. Its rewind command
 * is the UI hide tag.
 */
using UnityEngine;

namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// UI表示
    /// </summary>
    public class UIShow : AbstractCommand
    {
        public UIShow() : base()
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
            context.current.showUI = true;
            NovelManager.Instance.ShowUIFrame(true);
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
                // UI is shown.
                context.current.showUI = true;
            }
        }

        public override string[] CreateRewindCommand()
        {
            return new string[]{
                CommandTag.UIHIDE
            };
        }
    }
}
