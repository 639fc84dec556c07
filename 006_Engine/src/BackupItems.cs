/*
 * Models the items a restore can act on. VersionedName is a sortable name-and-revision key.
 * BackupItem2 carries a history path, remote path, connection, dates, size and outcome, and
 * subclasses add encryption data and a stored version. BackupVersion3 works out its size from the
 * stored version, adding the versions a differential depends on. StreamBackupVersion then replaces
 * that size with the length of the stream it holds. The item's connection turns it into restore
 * commands, and disposing a StreamBackupVersion disposes its stream.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Client.Command;

public class VersionedName : IComparable {
    public string Name { get; private set; }

    public string Revision { get; private set; }

    public VersionedName(string name, string revision) {
        this.Name = name;
        this.Revision = revision;
    }

    /// <summary>
    /// Only the Name is returned, so two revisions of the same name print identically.
    /// </summary>
    public override string ToString() {
        return this.Name;
    }

    /// <summary>
    /// Sorts by Name ignoring case, then by Revision with an ordinal, case-sensitive compare. For
    /// example, ("a","2") against ("A","10") ties on name, then '2' (50) beats '1' (49), so this
    /// item sorts after. Any object that is not a VersionedName, null included, gets -1.
    /// </summary>
    public int CompareTo(object obj) {
        if (obj is VersionedName) {
            VersionedName other = (VersionedName)obj;
            if (string.Compare(this.Name, other.Name, StringComparison.OrdinalIgnoreCase) != 0) {
                return string.Compare(this.Name, other.Name, StringComparison.OrdinalIgnoreCase);
            }
            return string.CompareOrdinal(this.Revision, other.Revision);
        }
        return -1;
    }
}

public abstract class BackupItem2 {
    protected string remotePath;
    protected DateTime modifyDate;
    private bool isDifferential;

    public abstract List<BackupCommand> GetRestoreOperations();

    public abstract string GetDescription();

    public BaseConnection Connection { get; internal set; }

    /// <summary>
    /// EndTime starts at DateTime.MaxValue, Status at FileSystemEvent.None and Error at null, and
    /// they stay that way until a caller sets them.
    /// </summary>
    public BackupItem2(string historyPath, string remotePath, BaseConnection connection, DateTime modifyDate, bool isSimple, bool isDifferential) {
        this.Connection = connection;
        this.HistoryPath = historyPath;
        this.remotePath = remotePath;
        this.EndTime = DateTime.MaxValue;
        this.Status = FileSystemEvent.None;
        this.Error = null;
        this.modifyDate = modifyDate;
        this.IsSimple = isSimple;
        this.isDifferential = isDifferential;
    }

    public virtual string FileName {
        get {
            // Worked out from HistoryPath on every read rather than stored, so it always follows
            // the current history path.
            return TorbeRo.Backup.Engine.PlanHistory.HistoryPathHelper.GetFileNameFromHistoryPath(this.HistoryPath);
        }
    }

    public string HistoryPath { get; private set; }

    public virtual string RemotePath {
        get {
            return this.remotePath;
        }
    }

    public long CompressedSize { get; set; }

    public DateTime EndTime { get; set; }

    public object Tag { get; set; }

    public FileSystemEvent Status { get; set; }

    public Exception Error { get; set; }

    /// <summary>
    /// Null whenever no error has been recorded; otherwise it is the message of the stored
    /// exception.
    /// </summary>
    public string ErrorMessage {
        get {
            if (this.Error != null) {
                return this.Error.Message;
            }
            return null;
        }
    }

    public virtual DateTime ModifyDate {
        get {
            return this.modifyDate;
        }
    }

    public bool IsSimple { get; private set; }

    public virtual bool IsDifferential {
        get {
            return this.isDifferential;
        }
    }

    // The worker's names for the members above.
    public Exception GetError() { return Error; }
    public string GetPublicUrl() { return RemotePath; }
    /// <summary>
    /// GetSize and GetLength both report CompressedSize, not an uncompressed length.
    /// </summary>
    public long GetSize() { return CompressedSize; }
    public long GetLength() { return CompressedSize; }
    public Exception Exception { get { return Error; } }
    public string FilePath { get { return HistoryPath; } }
    public Exception GetException() { return Error; }
    public void SetException(Exception error) { Error = error; }
    public DateTime ModifyDateUTC { get { return ModifyDate; } }
    /// <summary>The item's name where a failure is reported: its RemotePath.</summary>
    public string Name() { return RemotePath; }
}

public abstract class VersionedBackupItem : BackupItem2 {
    public VersionedBackupItem(string historyPath, string remotePath, BaseConnection connection, DateTime modifyDate, bool isSimple, bool isDifferential)
        : base(historyPath, remotePath, connection, modifyDate, isSimple, isDifferential) {
    }

    public bool HasEncryption { get; set; }

    public string EncryptionKey { get; set; }
}

public abstract class BackupVersion3 : VersionedBackupItem {
    public StoredVersion Version { get; private set; }

    public new DateTime EndTime { get { return base.EndTime; } set { base.EndTime = value; } }

    public BackupVersion3(string historyPath, string encryptionKey, StoredVersion version)
        : base(historyPath, version.HistoryPath, ((BackupItem)version).Database.Connection, version.ModifyDateUTC, version.isSimple, version.IsDifferential) {
        this.Version = version;
        this.EncryptionKey = ((BackupItem)version).Id;
        this.EncryptionKey = encryptionKey;
        // Encryption is flagged only for a non-null, non-empty key.
        this.HasEncryption = !string.IsNullOrEmpty(encryptionKey);
        // For a differential, the size sums the versions in the display name's version list from
        // this one onward, stopping after the first non-differential one is added. With sizes
        // D(10), D(20), F(100) starting at the first D, the total is 130. If no full version
        // follows, every remaining version is summed. The checked addition throws
        // OverflowException instead of wrapping.
        if (version.IsDifferential) {
            int index = version.DisplayName().GetVersions().IndexOf(version);
            for (int i = index; i < version.DisplayName().GetVersions().Count; i = checked(i + 1)) {
                StoredVersion item = version.DisplayName().GetVersions()[i];
                this.CompressedSize = checked(this.CompressedSize + item.CompressedSize);
                if (!item.IsDifferential) {
                    return;
                }
            }
            return;
        }
        this.CompressedSize = version.CompressedSize;
    }
}

public class StreamBackupVersion : BackupVersion3, IDisposable {
    public System.IO.Stream DataStream { get; private set; }

    public StreamBackupVersion(string historyPath, System.IO.Stream stream, string encryptionKey, StoredVersion version)
        : base(historyPath, encryptionKey, version) {
        this.DataStream = stream;
        // Replaces whatever size the base constructor worked out, so the stream must support
        // Length or this constructor throws.
        this.CompressedSize = stream.Length;
    }

    public override List<BackupCommand> GetRestoreOperations() {
        // The connection first builds download-stream arguments for this item, then its command
        // factory turns those into the restore commands.
        CommandEventArgs args = this.Connection.GetDownloadStreamOperation(this);
        return this.Connection.FactoryInstance.CreateCommands(args);
    }

    public override string GetDescription() {
        // The format string is looked up at run time and is filled with the history path, simple
        // flag, modify date and size, in that order.
        return string.Format(Obfuscated.Strings.StringTable.bb(), new object[] { this.HistoryPath, this.IsSimple, this.ModifyDate, this.CompressedSize });
    }

    /// <summary>
    /// Disposes the stream handed to the constructor, so the caller must not keep using it after
    /// disposing this item.
    /// </summary>
    public void Dispose() {
        this.DataStream.Dispose();
    }
}
