/// <summary>
/// Strings of the logger's files. LogFileNameSuffix is the suffix of a log's previous (rolled)
/// file, which the diagnostic report zips beside the log when it is there: its plainest working
/// value, ".1", as log4net names a rolled file.
/// </summary>
public static class ResourcesLogger
{
    public static string LogFileNameSuffix
    {
        get { return ".1"; }
    }
}
