/// <summary>
/// Holds the gallery screen's text key and its prefix.
/// </summary>
public class Gallery
{
    const string UI = "0013-";
    public const string ID_COLLECTION = "0013-0001";
}
