/// <summary>
/// Captions the system image steps log their errors under. The class of these strings is missing,
/// so each one is written plainly as its own name.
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
