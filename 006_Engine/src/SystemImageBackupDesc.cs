/*
 * Describes one system image backup by kind, creation time, sizes and flags, and provides helpers
 * that build the history paths where image descriptions are kept. An entry is usually made from a
 * SystemImageBackupData, whose fields it copies. Two entries compare equal by creation time alone.
 */
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.WindowsServer;
using Obfuscated.Strings;
using System;

public class SystemImageBackupEntry : BackupItem
{
    public SystemImageBackupKinds Kind { get; set; }
    public DateTime CreateDateUTC { get; private set; }
    public string VersionPath { get; set; }
    public long CompressedSize { get; set; }
    public bool Compressed { get; set; }
    public bool Encrypted { get; set; }
    public long OriginalSize { get; set; }

    /// <summary>
    /// The base path is empty, and the label is the creation time in local time, short format.
    /// </summary>
    internal SystemImageBackupEntry(DateTime createDateUTC, SystemImageBackupCatalog catalog)
        : base(string.Empty, catalog)
    {
        CreateDateUTC = createDateUTC;
        Label = BackupConvert.FormatShortDateTime(CreateDateUTC.ToLocalTime());
    }

    /// <summary>
    /// VersionPath is taken from the data's BackupFolderName, and no catalog is passed on.
    /// </summary>
    internal SystemImageBackupEntry(SystemImageBackupData data)
        : this(data.CreateDateUTC, null)
    {
        Kind = data.Kind;
        CompressedSize = data.CompressedSize;
        Compressed = data.Compressed;
        Encrypted = data.Encrypted;
        OriginalSize = data.OriginalSize;
        VersionPath = data.BackupFolderName;
    }
    public override bool Equals(object obj)
    {
        // Any object that is not an entry, null included, is unequal.
        if (!(obj is SystemImageBackupEntry))
        {
            return false;
        }

        // Two entries with the same UTC creation time are equal even if their kind or sizes
        // differ.
        return ((SystemImageBackupEntry) obj).CreateDateUTC.Equals(CreateDateUTC);
    }

    // The console's names for the fields above; the entry records only its stored size, which is
    // also its total size.
    public SystemImageBackupKinds BackupKind { get { return Kind; } }
    public SystemImageBackupKinds GetKind() { return Kind; }
    public DateTime GetDate() { return CreateDateUTC; }
    /// <summary>
    /// GetSize returns the original size. GetCompressedSize and GetTotalSize both return the
    /// compressed size.
    /// </summary>
    public long GetSize() { return OriginalSize; }
    public long GetCompressedSize() { return CompressedSize; }
    public long GetTotalSize() { return CompressedSize; }
    /// <summary>
    /// a and A return the creation date and the kind, and B returns VersionPath.
    /// </summary>
    public new DateTime a() => CreateDateUTC;
    public new SystemImageBackupKinds A() => Kind;
    public string B() { return VersionPath; }
}

public static class SystemImagePaths
{
    static public string GetRootPath()
    {
        return StringTable.SystemImageMarker();
    }

    /// <summary>
    /// With searchInDTFolder set, the path starts with the system image folder name and a
    /// separator; descBackupPath is then appended if it is non-empty. Example: false with null
    /// gives an empty string, and true with null gives just the folder name and separator.
    /// </summary>
    static public string BuildPath(bool searchInDTFolder, string descBackupPath=null)
    {
        var path = new System.Text.StringBuilder();

        if (searchInDTFolder)
        {
            path.Append(HistoryPathHelper.SystemImageFolderName);
            path.Append(StringTable.PathSeparator());
        }

        if (!string.IsNullOrEmpty(descBackupPath))
        {
            path.Append(descBackupPath);
        }

        return path.ToString();
    }

    /// <summary>The history path of a part of a system image: BuildPath under another name.</summary>
    static public string Create(bool searchInDTFolder, string descBackupPath)
    {
        return BuildPath(searchInDTFolder, descBackupPath);
    }

    /// <summary>
    /// The marker file whose versions hold the images' descriptions (GetRootPath under another
    /// name).
    /// </summary>
    static public string CreateConfigurationSettings()
    {
        return GetRootPath();
    }
}
