using System;
using System.IO;

/// <summary>
/// A file (or folder) on this machine as the engine reads and stamps it: the history database,
/// a file being backed up or restored.
/// </summary>
public class DatabaseFile : FileMetadataBase
{
    public DatabaseFile(string path)
        : base(path)
    {
    }

    public long GetLength()
    {
        return Length;
    }

    public long GetSize()
    {
        return Length;
    }

    public long GetDatabaseSize()
    {
        return Length;
    }

    public FileAttributes GetAttributes()
    {
        return Attributes;
    }

    public void SetLastWriteTime(DateTime time)
    {
        File.SetLastWriteTime(FullName, time);
    }
}
