/*
 * Pauses the script and asks the NovelManager singleton to show the name entry screen.
 */
namespace CalbeTia.NovelEngine.Command
{
    using CalbeTia.Object;
    public class NameInput : AbstractCommand
    {
        public override void CommandExecute()
        {
            this.isPause = true;
            SingletonMonoBehaviour<NovelManager>.Instance.ShowNameScreen();
        }

    }
}
