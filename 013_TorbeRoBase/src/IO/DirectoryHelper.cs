using System.IO;

/// <summary>
/// Folder checks of the console and command line. Global, as most callers import no TorbeRo.Base
/// namespace. GetFiles lists the files of a folder that match a pattern (none when the folder is
/// missing).
/// </summary>
public static class DirectoryHelper
{
    public static bool Exists(string path)
    {
        return !string.IsNullOrEmpty(path) && Directory.Exists(path);
    }

    public static string[] GetFiles(string path, string searchPattern)
    {
        if (!Exists(path))
            return new string[0];
        return Directory.GetFiles(path, searchPattern);
    }
}
