/*
 * Models one stored version of a backed-up file and the lists that produce such versions.
 * StoredVersion holds the version's sizes, dates and flags, and points back to its owning
 * BackupVersionList. A differential version also points to the full version it builds on.
 * FileEntryVersion ties a version to the cloud package file it was read from and reports
 * brokenness from that file. SingleFileEntry is the list for a plain cloud file: it exposes one
 * simple version built from the file's own length and modify date, and rebuilds it under a lock
 * when Load is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using Obfuscated.Strings;
using TorbeRo.Client;

/// <summary>
/// File version
/// </summary>
public class StoredVersion : BackupItem, IComparable<StoredVersion>, IFileVersion
{
    /// <summary>
    /// The owning file list; DisplayName returns it, and Label() searches it for related
    /// differential versions.
    /// </summary>
    private BackupVersionList m_FileVersion;

    public string CloudPath { get; set; }

    public DateTime ModifyDateUTC { get; set; }

    /// <summary>
    /// Hides the base Id and converts the stored UTC modify time to local time.
    /// </summary>
    public new DateTime Id()
    {
        return this.ModifyDateUTC.ToLocalTime();
    }

    /// <summary>
    /// Null until a loader sets it; Database() treats null as missing data.
    /// </summary>
    public long? OriginalSize { get; set; }

    public long CompressedSize { get; set; }

    public bool IsDifferential { get; set; }

    public IFileVersion DifferentialParent { get; private set; }

    public void SetDifferentialParent(IFileVersion parent)
    {
        DifferentialParent = parent;
    }

    public bool? IsEncrypted { get; set; }

    public bool isSimple { get; set; }

    public bool? IsCompressed { get; set; }

    public FileAttributes? Attributes { get; set; }

    public virtual bool IsBroken { get; set; }

    public new BackupVersionList DisplayName()
    {
        return m_FileVersion;
    }

    public void SetFolder(BackupVersionList folder)
    {
        m_FileVersion = folder;
    }

    /// <summary>
    /// Lists the differential versions that come after this one on the same base. A full version
    /// uses itself as the base and a differential uses its parent. For example, a full F at 10:00
    /// with differentials D1 at 11:00 and D2 at 12:00 on F gives [D1, D2] for F and [D2] for D1.
    /// Parents are compared by reference, and a simple version returns an empty array.
    /// </summary>
    public StoredVersion[] Label()
    {
        if (isSimple)
        {
            return new StoredVersion[0];
        }

        DateTime date = ModifyDateUTC;
        IFileVersion parent;
        if (IsDifferential) parent = DifferentialParent;
        else parent = this;
        List<StoredVersion> ret = new List<StoredVersion>();
        foreach (StoredVersion subVersion in DisplayName().GetVersions())
        {
            if (subVersion.IsDifferential && subVersion.DifferentialParent == parent && subVersion.ModifyDateUTC > date)
                ret.Add(subVersion);
        }
        return ret.ToArray();
    }

    public StoredVersion(BackupVersionList version, string name, string simpleName, DateTime modifyDateUTC, long compressedSize, DatabaseBase database)
        : base(name, simpleName, database)
    {
        // A null list leaves the base Label unchanged; the second constructor below reads
        // version.Id, so it needs a non-null list.
        if (version != null)
        {
            base.Label = ((BackupItem)version).Label;
        }
        OriginalSize = null;
        CompressedSize = compressedSize;
        ModifyDateUTC = modifyDateUTC;
        SetFolder(version);
    }

    public StoredVersion(BackupVersionList version, string name, DateTime modifyDateUTC, long compressedSize, DatabaseBase database) :
        this(version, name, ((BackupItem)version).Id, modifyDateUTC, compressedSize, database)
    {
    }

    /// <summary>
    /// Delegates to FileVersion.DescComparision; List.Sort in the folder loaders relies on this
    /// order.
    /// </summary>
    public int CompareTo(StoredVersion other)
    {
        //desc comparision
        return FileVersion.DescComparision(this, other);
    }
    public override string ToString()
    {
        return string.Format(StringTable.q(), DisplayName(), Id());
    }

    /// <summary>
    /// Returns true when any of compression, encryption or original size is still unknown.
    /// </summary>
    public new bool Database()
    {
        if (!IsCompressed.HasValue || !IsEncrypted.HasValue || !OriginalSize.HasValue)
        {
            return true;
        }
        return false;
    }

    // The console's names: the local modify time (Id) and the file (DisplayName).
    public DateTime GetDate() { return Id(); }
    public DateTime A() { return Id(); }
    public DateTime ModificationDate { get { return Id(); } }
    public BackupVersionList GetItem() { return DisplayName(); }
    public BackupVersionList GetEntity() => DisplayName();
    public DateTime GetBackupDate() => ModifyDateUTC;

    /// <summary>Reads the version's data again where the version can (FileVersionNode).</summary>
    public virtual void UpdateData() { }
}

internal class FileEntryVersion : StoredVersion
{
    private readonly CloudFile2 m_packageFile;
    public FileEntryVersion(BackupVersionList version, string name, DateTime modifyDateUTC,
        CloudFile2 packageFile, long compressedSize, CloudHistoryDatabase database)
        : base(version, name, modifyDateUTC, compressedSize, database)
    {
        m_packageFile = packageFile;
    }
    /// <summary>
    /// Read from the package file on each access, so it follows the file's current incomplete state
    /// rather than a stored flag.
    /// </summary>
    public override bool IsBroken
    {
        get
        {
            return m_packageFile.IsIncomplete();
        }
    }
    public override CloudFile GetRootNode()
    {
        return m_packageFile;
    }
}

internal class SingleFileEntry : BackupVersionList
{
    readonly CloudFile2 m_mdbFile;
    readonly BaseConnection m_connection;

    /// <summary>
    /// Loads lazily: an empty list triggers LoadVersion, without the lock that Load takes.
    /// </summary>
    public override List<StoredVersion> GetVersions()
    {
        if (versions.Count == 0)
            LoadVersion();
        return versions;
    }

    /// <summary>
    /// Always reported as loaded, since the single version comes from the file itself and there is
    /// no folder to list.
    /// </summary>
    public override bool IsLoaded
    {
        get
        {
            return true;
        }
    }

    internal SingleFileEntry(BaseConnection connection, CloudFile2 file, string name, CloudHistoryDatabase database)
        : base(connection.GetHistoryPath(file), name, database)
    {
        m_connection = connection;
        m_mdbFile = file;
    }
    /// <summary>
    /// Builds the single version, taking the history path and modify date from the file and its
    /// data length as the compressed size. Setting isSimple makes its Label() return no
    /// differentials.
    /// </summary>
    private void LoadVersion()
    {
        versions.Clear();
        long compressedSize = m_mdbFile.GetDataLength();
        FileEntryVersion versionHistory = new FileEntryVersion(this, m_connection.GetHistoryPath(m_mdbFile),
            m_mdbFile.ModifyDate, m_mdbFile, compressedSize, (CloudHistoryDatabase)Database);
        versionHistory.CompressedSize = compressedSize;
        versionHistory.IsBroken = m_mdbFile.IsIncomplete();
        versionHistory.isSimple = true;
        versions.Add(versionHistory);
    }
    /// <summary>
    /// Locks on this instance so concurrent Load calls cannot interleave; the file is reloaded
    /// before the version is rebuilt from it.
    /// </summary>
    public override void Load()
    {
        bool lockTaken = false;
        try
        {
            Monitor.Enter(this, ref lockTaken);
            m_mdbFile.Reload(); //reload folder
            LoadVersion();
        }
        finally
        {
            if (lockTaken)
                Monitor.Exit(this);
        }
    }
    public override CloudFile GetRootNode()
    {
        return m_mdbFile;
    }
}
