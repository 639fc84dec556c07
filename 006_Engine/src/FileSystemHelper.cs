using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

/// <summary>
/// Time stamps of files and the access rules of the engine's common folders.
/// </summary>
public static class FileSystemHelper
{
    /// <summary>The last write time (UTC) of a file, as the history records it.</summary>
    public static DateTime ParseTimestamp(string path)
    {
        return File.GetLastWriteTimeUtc(path);
    }

    public static DateTime ParseTimestamp(FileMetadataBase file)
    {
        return file.LastWriteTimeUtc;
    }

    /// <summary>
    /// Access rules for a folder shared by all users: built-in Users get full control, inherited
    /// by its subfolders and files.
    /// </summary>
    public static DirectorySecurity CreateDirectorySecurity()
    {
        DirectorySecurity security = new DirectorySecurity();
        SecurityIdentifier usersSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
        security.AddAccessRule(new FileSystemAccessRule(usersSid, FileSystemRights.FullControl,
            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None,
            AccessControlType.Allow));
        return security;
    }

    public static bool IsFileExists(string path) { return FileHelper.Exists(path); }
    public static void Delete(string path) { File.Delete(path); }
}
