/// <summary>
/// Lists the localization keys of the seven tips that DownloadView picks from at random during a
/// download.
/// </summary>
class Download
{
    const string UI = "1004-";

    public static string ID_TIPS1 = "1004-0001";
    public static string ID_TIPS2 = "1004-0002";
    public static string ID_TIPS3 = "1004-0003";
    public static string ID_TIPS4 = "1004-0004";
    public static string ID_TIPS5 = "1004-0005";
    public static string ID_TIPS6 = "1004-0006";
    public static string ID_TIPS7 = "1004-0007";
}
