/// <summary>
/// Captions the system image steps log their errors under: each one is its own name.
/// </summary>
internal static class GlobalStrings
{
    public static string strInfoTitle
    {
        get { return "strInfoTitle"; }
    }

    public static string strInformation
    {
        get { return "strInformation"; }
    }
}
