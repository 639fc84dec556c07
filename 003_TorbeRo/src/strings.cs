/// <summary>
/// Account-page links of the Scality, Seeweb and Tiscali options pages: each string holds its own key.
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
