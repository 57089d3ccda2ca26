/*
 * A command that does nothing when executed.
 */
namespace CalbeTia.NovelEngine.Command
{
    public class Null : AbstractCommand
    {
        public override void CommandExecute()
        {
        }
    }
}
