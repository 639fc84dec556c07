using System;
using System.IO;

/// <summary>
/// Checks a file-system account's destination folder: a folder encrypted by the file system
/// (EFS) can be read only by the user who encrypted it, not by the backup service, so such a path
/// is replaced by its nearest parent folder that is not encrypted.
/// </summary>
public static class PathMigrationHelper
{
    /// <summary>True when the folder exists and is encrypted by the file system.</summary>
    public static bool IsEncryptedPath(string path)
    {
        try
        {
            return !String.IsNullOrEmpty(path) && Directory.Exists(path)
                   && (File.GetAttributes(path) & FileAttributes.Encrypted) == FileAttributes.Encrypted;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>The nearest parent folder of path that is not encrypted (the root when all are).</summary>
    public static string GetInvalidPathReplacement(string path)
    {
        DirectoryInfo folder = new DirectoryInfo(path.TrimEnd('\\', '/'));
        while (folder.Parent != null && IsEncryptedPath(folder.FullName))
        {
            folder = folder.Parent;
        }
        return folder.FullName;
    }
}
