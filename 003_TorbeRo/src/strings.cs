/// <summary>
/// Account-page links of the Scality, Seeweb and Tiscali options pages. Their resource file is
/// not in the tree, so each string holds its own key (as a missing .resx does here).
/// </summary>
internal static class strings
{
    internal static string WEBLINK_SCALITY_FOR_MYACCOUNT
    {
        get { return "WEBLINK_SCALITY_FOR_MYACCOUNT"; }
    }

    internal static string WEBLINK_SEEWEB_FOR_MYACCOUNT
    {
        get { return "WEBLINK_SEEWEB_FOR_MYACCOUNT"; }
    }

    internal static string WEBLINK_TISCALI_FOR_MYACCOUNT
    {
        get { return "WEBLINK_TISCALI_FOR_MYACCOUNT"; }
    }
}
