using System;
using System.IO;

/// <summary>
/// The facts of a file or folder on this machine, read from disk on each call.
/// </summary>
public abstract class FileMetadataBase
{
    protected FileMetadataBase(string path)
    {
        FullName = path;
    }

    public string FullName { get; private set; }

    public FileAttributes Attributes
    {
        get { return File.GetAttributes(FullName); }
        set { File.SetAttributes(FullName, value); }
    }

    public long Length
    {
        get { return new FileInfo(FullName).Length; }
    }

    public DateTime LastWriteTimeUtc
    {
        get { return File.GetLastWriteTimeUtc(FullName); }
    }

    /// <summary>Whether the path is the root folder of a mounted volume.</summary>
    public bool IsMountPoint
    {
        get
        {
            string path = FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string root = drive.RootDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                if (root.Length > 0 && string.Equals(root, path, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>The drive of a path that starts with a drive letter ("C:"), else null.</summary>
    public PathRoot Drive
    {
        get
        {
            if (FullName != null && FullName.Length >= 2 && FullName[1] == ':' && char.IsLetter(FullName[0]))
            {
                return new PathRoot(FullName.Substring(0, 2) + "\\");
            }
            return null;
        }
    }

    /// <summary>The share of a network path (\\server\share\...), else null.</summary>
    public PathRoot Share
    {
        get
        {
            if (FullName == null || !FullName.StartsWith("\\\\"))
            {
                return null;
            }
            string[] parts = FullName.Substring(2).Split('\\');
            if (parts.Length < 2 || parts[0].Length == 0 || parts[1].Length == 0)
            {
                return null;
            }
            return new PathRoot("\\\\" + parts[0] + "\\" + parts[1]);
        }
    }

    /// <summary>Reads the facts of the path again; throws when they can't be read.</summary>
    public void Refresh()
    {
        File.GetAttributes(FullName);
    }

    public DateTime GetCreationTime()
    {
        return File.GetCreationTime(FullName);
    }

    public void SetCreationTime(DateTime creationTime)
    {
        File.SetCreationTime(FullName, creationTime);
    }

    public DateTime GetLastWriteTime()
    {
        return File.GetLastWriteTime(FullName);
    }

    public override string ToString()
    {
        return FullName;
    }

    /// <summary>A drive or share root; Share gives the root itself, so both read as X.Share.Address.</summary>
    public class PathRoot
    {
        public PathRoot(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }

        public PathRoot Share
        {
            get { return this; }
        }
    }
}
