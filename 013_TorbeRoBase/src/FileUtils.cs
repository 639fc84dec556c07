using System.IO;

/// <summary>
/// File helpers of the worker and the scheduler. Global, as their caller files import no TorbeRo.Base
/// namespace.
/// </summary>
public static class FileUtils
{
    /// <summary>The files under a folder and all its subfolders that match a pattern.</summary>
    public static string[] GetFilesRecursive(string path, string searchPattern)
    {
        return Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
    }
}
