/// <summary>
/// Holds the text key of the chapter select screen's purchase prompt.
/// </summary>
class ChapterSelect
{
    const string UI = "1005-";

    public static string ID_CONFIRM = "1005-0001";
}
