using System;
using System.Collections.Generic;

/// <summary>
/// A file inside a backup folder whose versions are loaded lazily from the folder's source.
/// </summary>
public class BackupFileNode : BackupItem
{
    List<BackupFileVersion> _Versions;

    #region Public properties
    public BackupFolder3 Folder { get; private set; }
    public string Name { get; set; }
    public FolderNode CloudItem { get; set; }
    #endregion

    #region Constructors
    internal BackupFileNode(BackupFolder3 folder, string name, BackupRoot2 root)
        : base(BackupPaths2.BuildFilePath(false, folder.Label, name, null), root)
    {
        Folder = folder;
        Name = name;
        Label = Name;
    }
    #endregion

    #region Public methods
    public List<BackupFileVersion> Versions
    {
        get
        {
            if(_Versions == null)
            {
                _Versions = new List<BackupFileVersion>(Folder.Source.EnumerateEntries(this));
            }

            return _Versions;
        }
    }

    /// <summary>
    /// Clears the cached versions so the next Versions access loads them again.
    /// </summary>
    public override void Load()
    {
        _Versions = null;
    }

    /// <summary>
    /// Returns the newest version created at or before date, or null if every version is later.
    /// </summary>
    public BackupFileVersion FindVersionAt(DateTime date)
    {
        var sorted = new List<BackupFileVersion>(Versions);
        // Sorts newest first; the copy leaves the cached list order unchanged.
        sorted.Sort((x, y) => -1 * x.CreateDateUTC.CompareTo(y.CreateDateUTC));

        foreach(var version in sorted)
        {
            if (version.CreateDateUTC <= date)
            {
                return version;
            }
        }

        return null;
    }
    #endregion

    public BackupFolder3 GetParent() => Folder;
}
