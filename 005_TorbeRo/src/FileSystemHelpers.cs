using System.IO;

/// <summary>
/// Whether a file is there and may be opened for reading (the scheduler's log, whose last write
/// time tells when the service last ran).
/// </summary>
internal static class FileSystemLock
{
    public static bool TryCreate(string path)
    {
        try
        {
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                return true;
            }
        }
        catch (IOException)
        {
            return false;
        }
        catch (System.UnauthorizedAccessException)
        {
            return false;
        }
    }
}

/// <summary>
/// Change notices of the history kept for the consoles. Nothing in this program writes or reads
/// such notices, so there is none to clear at start-up.
/// </summary>
internal static class FileSystemUtils
{
    public static void ClearUndeliveredChanges()
    {
    }
}

/// <summary>
/// See FileSystemUtils: the service's start is a change of history for the consoles; nothing in
/// this program reads such a notice, so none is recorded.
/// </summary>
internal static class HistoryChangesHelper
{
    public static void RegisterChange()
    {
    }

    public static string GetSettingsFolder() { return SettingsManager.GetSettingsFolder(); }
}
