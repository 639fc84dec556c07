using System.IO;

/// <summary>
/// Folder checks of the console and command line. Global, as most callers import no TorbeRo.Base
/// namespace. B and A are Exists and Create under their other names; a lists the files of a
/// folder that match a pattern (none when the folder is missing).
/// </summary>
public static class DirectoryHelper
{
    public static bool Exists(string path)
    {
        return !string.IsNullOrEmpty(path) && Directory.Exists(path);
    }

    public static DirectoryInfo Create(string path)
    {
        return Directory.CreateDirectory(path);
    }

    public static bool B(string path)
    {
        return Exists(path);
    }

    public static DirectoryInfo A(string path)
    {
        return Create(path);
    }

    public static string[] a(string path, string searchPattern)
    {
        if (!Exists(path))
            return new string[0];
        return Directory.GetFiles(path, searchPattern);
    }
}
