using System.IO;

/// <summary>
/// Folder operations of the engine (global, as its callers import no TorbeRo.Base namespace).
/// </summary>
public static class FileSystemHelper2
{
    public static bool DirectoryExists(string path)
    {
        return !string.IsNullOrEmpty(path) && Directory.Exists(path);
    }

    public static bool Exists(string path)
    {
        return DirectoryExists(path);
    }

    /// <summary>
    /// Removes a folder that holds nothing any more (a storage folder emptied by a purge); a
    /// folder that still holds files or folders stays.
    /// </summary>
    public static void Delete(string path)
    {
        if (DirectoryExists(path) && Directory.GetFileSystemEntries(path).Length == 0)
        {
            Directory.Delete(path, false);
        }
    }

    /// <summary>
    /// Whether a storage path names a folder that is there on disk, so emptied parent folders
    /// can be walked and removed.
    /// </summary>
    public static bool IsSpecialPath(string path)
    {
        return DirectoryExists(path);
    }

    /// <summary>The files of a folder that match a pattern; none when the folder is missing.</summary>
    public static string[] ListFiles(string path, string searchPattern)
    {
        if (!DirectoryExists(path))
        {
            return new string[0];
        }
        return Directory.GetFiles(path, searchPattern);
    }

    // The worker's names (RemoteFolders) for the folder checks above.
    public static string[] GetFilesIfDirExists(string path, string searchPattern) { return ListFiles(path, searchPattern); }
    public static bool VerifyAccessToPath(string path) { return DirectoryExists(path); }
    public static string[] GetMatchedFolders(string path, string suffix) { return Directory.GetDirectories(path, "*" + suffix); }
}
