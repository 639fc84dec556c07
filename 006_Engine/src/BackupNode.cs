/*
 * Wraps one backup file record from history as a leaf under a DateNode. It copies the type,
 * creation time, size, cloud status, ids, resume data and flags out of the SQLBackup it is built
 * from. The inherited path comes from PathBuilder, using the parent date node, the type and the
 * creation time, and the inherited text label is set to a label for the backup type. Nodes sort by
 * creation time through IComparable. Several inherited members are hidden with new and return
 * other types, so code that needs the inherited string label casts to BackupItem.
 */
using System;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Utils;

public class BackupNode : BackupItem, IComparable, IComparable<BackupNode>
{
    private DateNode _date;
    private BackupType _backupType;
    private DateTime _created;
    private MSSQLBackupFileStatus _status;
    private long _size;
    private int _id;
    private string _uploadId;
    private byte[] _encryptionIv;
    private string _cloudPath;
    private bool? _isEncrypted;
    private bool? _isCompressed;

    /// <summary>
    /// Hides the inherited Id so that it returns the parent DateNode; PathBuilder and
    /// RetentionManager reach the set through it.
    /// </summary>
    public new DateNode Id
    {
        get { return _date; }
        private set { _date = value; }
    }

    public new BackupType Label
    {
        get { return _backupType; }
        private set { _backupType = value; }
    }

    public new DateTime DisplayName
    {
        get { return _created; }
        private set { _created = value; }
    }

    /// <summary>
    /// Holds the status copied from backup.IsInCloud; RetentionManager compares it with InCloud to
    /// decide whether a date starts with a full backup in the cloud.
    /// </summary>
    public new MSSQLBackupFileStatus Database
    {
        get { return _status; }
        private set { _status = value; }
    }

    public long GetSize()
    {
        return _size;
    }

    public int GetId()
    {
        return _id;
    }

    public string GetUploadId()
    {
        return _uploadId;
    }

    public byte[] GetEncryptionIv()
    {
        return _encryptionIv;
    }

    public string GetCloudPath()
    {
        return _cloudPath;
    }

    public void SetCloudPath(string cloudPath)
    {
        _cloudPath = cloudPath;
    }

    public bool? GetIsEncrypted()
    {
        return _isEncrypted;
    }

    public void SetIsEncrypted(bool? value)
    {
        _isEncrypted = value;
    }

    public bool? GetIsCompressed()
    {
        return _isCompressed;
    }

    public void SetIsCompressed(bool? value)
    {
        _isCompressed = value;
    }

    internal BackupNode(DateNode date, SQLBackup backup, BackupTree tree)
        : base(PathBuilder.BuildBackupPath(date, backup.BackupType, backup.DateCreatedUTC), tree)
    {
        Id = date;
        Label = backup.BackupType;
        DisplayName = backup.DateCreatedUTC;
        _size = backup.Size;
        Database = backup.IsInCloud;
        _id = backup.ID;
        _uploadId = backup.UploadID;
        _encryptionIv = backup.EncryptionIV;
        SetCloudPath(backup.CloudPath);
        SetIsCompressed(backup.IsCompressed);
        SetIsEncrypted(backup.IsEncrypted);
        // Set last because it reads the Label assigned above; writing through base reaches the
        // inherited string label, which the hiding Label property would otherwise shadow.
        base.Label = BackupConvert.GetBackupTypeLabel(Label);
    }

    public int CompareTo(BackupNode other)
    {
        // Orders only by creation time, so two nodes created at the same instant compare equal
        // whatever their type.
        return DisplayName.CompareTo(other.DisplayName);
    }

    public int CompareTo(object obj)
    {
        // Anything that is not a BackupNode, null included, returns -1, so this node sorts before
        // it.
        if (obj is BackupNode)
            return CompareTo((BackupNode)obj);
        return -1;
    }

    // The worker's names for the members above.
    public BackupType Type { get { return Label; } }
    public DateTime Date { get { return DisplayName; } }
    public long Size { get { return GetSize(); } }
    public string RelativePath { get { return GetCloudPath(); } }
    public DateNode BackupSet { get { return Id; } }
    public MSSQLBackupFileStatus GetStatus() { return Database; }
    public DateTime GetDate() { return DisplayName; }
    public BackupType GetBackupType() { return Label; }
    public DateNode GetBackupSet() { return Id; }
    public string GetResumeState() { return GetUploadId(); }
    public byte[] GetResumeData() { return GetEncryptionIv(); }
}
