/*
 * ViewBase subclass that adds no members of its own.
 */
namespace CalbeTia {

    public class NullView : ViewBase {
    }
}
