/*
 * Records one backup, restore or purge result as a flat entry that can be sorted and written out
 * as one line of text. Constructors fill it either from a BackupItem2, whose concrete type picks
 * the operation and how the path is found, or from explicit values. Many properties near the end
 * are alternate names over the same few fields, so writing one changes the others. Connection is
 * kept out of XML serialization, and Account and Bucket read through it.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Utils.Report;

public class BackupHistoryEntry : IComparable<BackupHistoryEntry>, IComparable
{
    private BaseConnection _connection;
    private int _status;
    private string _title;
    private OperationTypes _operation;
    private string _path;
    private long _size;
    private DateTime _startTime;
    private Guid _id;
    private DateTime _endTime;
    private int _ageSeconds;
    private int _revision;

    /// <summary>
    /// The other constructors chain here, so StartTime is the local construction moment unless set
    /// later, and Revision starts at 1.
    /// </summary>
    public BackupHistoryEntry()
    {
        Title = String.Empty;
        Status = 0;
        Revision = 1;
        Id = Guid.Empty;
        StartTime = DateTime.Now;
    }

    public BackupHistoryEntry(BackupItem2 item)
        : this(item, String.Empty)
    {
    }

    /// <summary>
    /// The type tests run in order and the first match sets Operation and Path; an item of none of
    /// these types keeps the enum's zero value and a null Path.
    /// </summary>
    public BackupHistoryEntry(BackupItem2 item, string title)
        : this()
    {
        Connection = item.Connection;
        Status = 0;
        // Compressed size is the default; a file entry replaces it with the file's own Size only
        // when that is positive, and a folder entry always stores 0.
        Size = item.CompressedSize;
        EndTime = item.ModifyDate;

        if (item is BackupVersion)
        {
            Operation = OperationTypes.Purge;
            Path = ((BackupItem)((BackupVersion)item).Date).Label;
        }
        else if (item is BackupFile2)
        {
            Operation = OperationTypes.Backup;

            if (((BackupFile2)item).Size > 0)
            {
                Size = ((BackupFile2)item).Size;
            }

            Path = ((BackupFile2)item).HistoryName;
        }
        else if (item is BackupFolder2)
        {
            Operation = OperationTypes.Backup;
            Size = 0;
            Path = HistoryPathHelper.GetLocalPathFromHistory(item.HistoryPath);
        }
        else if (item is RestorePathItem)
        {
            Operation = OperationTypes.Restore;
            Path = (item as RestorePathItem).RemotePath;
        }
        else if (item is FileVersionItem)
        {
            Operation = OperationTypes.Purge;
            // Configuration paths show the connection parent's display name when both links exist,
            // else the raw history path; Exchange paths drop the prefix plus one following
            // character, so a path exactly equal to the prefix makes Substring throw
            // ArgumentOutOfRangeException.
            if (item.HistoryPath.StartsWith(HistoryPathHelper.ConfigurationFolderName, StringComparison.OrdinalIgnoreCase))
            {
                Path = ((FileVersionItem)item).Connection != null && ((FileVersionItem)item).Connection.Parent != null
                           ? ((FileVersionItem)item).Connection.Parent.FileDisplayName
                           : item.HistoryPath;
            }
            else if (item.HistoryPath.StartsWith(HistoryPathHelper.ExchangeFolderName, StringComparison.OrdinalIgnoreCase))
            {
                Path = item.HistoryPath.Substring(HistoryPathHelper.ExchangeFolderName.Length + 1);
            }
            else
            {
                Path = HistoryPathHelper.GetLocalPathFromHistory(item.HistoryPath);
            }
        }

        // Only the first line of the title is kept, with trailing whitespace trimmed: "Access
        // denied \nat X" becomes "Access denied". Since the test is > 0, a title whose first
        // character is a newline is kept whole.
        if (title.IndexOf('\n') > 0)
        {
            title = title.Substring(0, title.IndexOf('\n')).TrimEnd();
        }

        Title = title;

        // DateTime.MaxValue marks an item with no end, giving age 0; the age is measured from
        // item.EndTime, not from the ModifyDate stored in EndTime above.
        if (item.EndTime == DateTime.MaxValue)
        {
            AgeSeconds = 0;
        }
        else
        {
            // Fractional seconds are truncated, and the checked cast throws OverflowException when
            // the age exceeds int.MaxValue seconds, about 68 years.
            AgeSeconds = checked((int)(DateTime.Now - item.EndTime).TotalSeconds);
        }

        Revision = 1;
    }

    /// <summary>
    /// StartTime is not a parameter, so it stays the construction moment set by the parameterless
    /// constructor.
    /// </summary>
    public BackupHistoryEntry(BaseConnection connection, string title, OperationTypes operation, string path, long size, Guid id,
                   DateTime endTime, int ageSeconds) : this()
    {
        Connection = connection;
        Title = title;
        Operation = operation;
        Path = path;
        Size = size;
        Id = id;
        EndTime = endTime;
        AgeSeconds = ageSeconds;
        Status = 0;
        Revision = 1;
    }

    /// <summary>
    /// XmlSerializer skips this property, so an entry read back from XML has a null Connection
    /// unless it is set by other means.
    /// </summary>
    [XmlIgnore]
    public BaseConnection Connection
    {
        get
        {
            return _connection;
        }

        private set
        {
            _connection = value;
        }
    }

    public int Status
    {
        get
        {
            return _status;
        }

        set
        {
            _status = value;
        }
    }

    /// <summary>
    /// ToString joins its fields with this character and does not escape it inside Path or Title.
    /// </summary>
    public static char Separator
    {
        get
        {
            return '|';
        }
    }

    public string Title
    {
        get
        {
            return _title;
        }

        set
        {
            _title = value;
        }
    }

    public OperationTypes Operation
    {
        get
        {
            return _operation;
        }

        set
        {
            _operation = value;
        }
    }

    public string Path
    {
        get
        {
            return _path;
        }

        set
        {
            _path = value;
        }
    }

    public long Size
    {
        get
        {
            return _size;
        }

        set
        {
            _size = value;
        }
    }

    public DateTime StartTime
    {
        get
        {
            return _startTime;
        }

        set
        {
            _startTime = value;
        }
    }

    public Guid Id
    {
        get
        {
            return _id;
        }

        set
        {
            _id = value;
        }
    }

    /// <summary>
    /// DateUtc pairs this getter with StartTimeLocal, so a UTC value written through DateUtc is
    /// stored in local time and read back in UTC.
    /// </summary>
    public DateTime StartTimeUtc
    {
        get
        {
            return StartTime.ToUniversalTime();
        }
    }

    public DateTime StartTimeLocal
    {
        set
        {
            StartTime = value.ToLocalTime();
        }
    }

    /// <summary>
    /// The no-end marker is returned unchanged instead of being converted between time zones.
    /// </summary>
    public DateTime EndTimeLocal
    {
        get
        {
            if (EndTime == DateTime.MaxValue)
            {
                return DateTime.MaxValue;
            }
            return EndTime.ToLocalTime();
        }
    }

    public DateTime EndTime
    {
        get
        {
            return _endTime;
        }

        set
        {
            _endTime = value;
        }
    }

    public int AgeSeconds
    {
        get
        {
            return _ageSeconds;
        }

        set
        {
            _ageSeconds = value;
        }
    }

    /// <summary>The plan whose run wrote the entry (HistoryQueue).</summary>
    public Guid PlanId { get; set; }

    /// <summary>The id of that run in the history database (DatabaseUtil.UpdateHistory).</summary>
    public int HistoryId { get; set; }

    private string _account;

    /// <summary>The account's name: the connection's, unless read from a stored entry.</summary>
    public string Account
    {
        // A value that was set wins, even an empty string; when it is null, the connection's
        // display name is used, or null when there is no connection.
        get { return _account ?? (Connection != null ? Connection.DisplayName : null); }
        set { _account = value; }
    }

    public int Revision
    {
        get
        {
            return _revision;
        }

        set
        {
            _revision = value;
        }
    }

    /// <summary>
    /// Fields are compared in a fixed order and the first difference decides; for example, equal
    /// titles with a smaller Operation give a negative result. Connection, Account, PlanId and
    /// HistoryId play no part, and a null other throws NullReferenceException.
    /// </summary>
    public int CompareTo(BackupHistoryEntry other)
    {
        int result;

        result = String.CompareOrdinal(Title, other.Title);
        if (result != 0)
        {
            return result;
        }

        result = Operation.CompareTo(other.Operation);
        if (result != 0)
        {
            return result;
        }

        result = String.CompareOrdinal(Path, other.Path);
        if (result != 0)
        {
            return result;
        }

        result = Size.CompareTo(other.Size);
        if (result != 0)
        {
            return result;
        }

        DateTime d = StartTime;

        result = d.CompareTo(other.StartTime);
        if (result != 0)
        {
            return result;
        }

        result = Id.CompareTo(other.Id);
        if (result != 0)
        {
            return result;
        }

        result = AgeSeconds.CompareTo(other.AgeSeconds);
        if (result != 0)
        {
            return result;
        }

        result = EndTime.CompareTo(other.EndTime);
        if (result != 0)
        {
            return result;
        }

        result = Status.CompareTo(other.Status);
        if (result != 0)
        {
            return result;
        }

        result = Revision.CompareTo(other.Revision);
        return result;
    }

    /// <summary>
    /// The fields are written in this order: Operation, Path, AgeSeconds, StartTime in UTC form,
    /// Size, EndTime, Title. Status, Id and Revision are not written.
    /// </summary>
    public override string ToString()
    {
        string[] arrToString =
                            {
                                Operation.ToString(),
                                Path,
                                AgeSeconds.ToString(),
                                BackupConvert.ToUtcString(StartTime),
                                Size.ToString(),
                                BackupConvert.FormatDateTime(EndTime),
                                Title
                            };

        return string.Join(Separator.ToString(), arrToString);
    }

    /// <summary>
    /// Any argument that is not an entry, null included, makes this entry sort first.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (!(obj is BackupHistoryEntry))
            return -1;
        return CompareTo((BackupHistoryEntry) obj);
    }

    // The worker's names (ReportEntry) for the members above.
    public OperationTypes GetOperationType() { return Operation; }
    public string GetErrorReason() { return Title; }
    public long GetSize() { return Size; }
    public string GetPath() { return Path; }
    /// <summary>
    /// Returns the same Path as GetPath.
    /// </summary>
    public string c() { return Path; }
    // The history database's and the purge list's names of the members above.
    public OperationTypes OperationType { get { return Operation; } set { Operation = value; } }

    public OperationTypes PlanType { get { return Operation; } set { Operation = value; } }

    public string PlanName { get { return Path; } set { Path = value; } }

    /// <summary>
    /// Duration and RetentionCoefficientDays both store into AgeSeconds with no unit conversion, so
    /// setting RetentionCoefficientDays to 30 makes Duration and AgeSeconds read 30.
    /// </summary>
    public int Duration { get { return AgeSeconds; } set { AgeSeconds = value; } }

    public int RetentionCoefficientDays { get { return AgeSeconds; } set { AgeSeconds = value; } }

    public DateTime Date { get { return StartTime; } set { StartTime = value; } }

    /// <summary>
    /// The getter converts StartTime to UTC; the setter converts the value to local time before
    /// storing it.
    /// </summary>
    public DateTime DateUtc { get { return StartTimeUtc; } set { StartTimeLocal = value; } }

    public DateTime ExpireDate { get { return EndTime; } set { EndTime = value; } }

    public long DataSize { get { return Size; } set { Size = value; } }

    /// <summary>
    /// FullRemotePath shares Title, which the item constructor cuts to its first line.
    /// </summary>
    public string FullRemotePath { get { return Title; } set { Title = value; } }

    /// <summary>
    /// Reads Connection directly, so it throws NullReferenceException when no connection is set,
    /// for example after XML deserialization.
    /// </summary>
    public string Bucket { get { return Connection.Bucket; } }

    public int StorageId { get { return HistoryId; } set { HistoryId = value; } }

    /// <summary>
    /// Retries shares Revision, which every constructor sets to 1.
    /// </summary>
    public int Retries { get { return Revision; } set { Revision = value; } }

    public Guid InstanceId { get { return Id; } set { Id = value; } }
}
