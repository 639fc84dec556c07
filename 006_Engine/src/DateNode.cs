/*
 * Represents one backup set date under a DatabaseNode, labelled with that date in local short
 * form, and holds the BackupNode files that belong to it.
 */
using System;
using System.Collections.Generic;

public class DateNode : BackupItem
{
    private DatabaseNode _database;
    private DateTime _date;
    /// <summary>
    /// Starts as an empty list that AddBackup fills, so the reader fallback in DisplayName runs
    /// only after Load has set it to null.
    /// </summary>
    private List<BackupNode> _backups = new List<BackupNode>();

    public new DatabaseNode Id
    {
        get { return _database; }
        private set { _database = value; }
    }

    public new DateTime Label
    {
        get { return _date; }
        private set { _date = value; }
    }

    internal DateNode(DatabaseNode database, DateTime date, BackupTree tree)
        : base(PathBuilder.BuildDatePath(database, date), tree)
    {
        Id = database;
        Label = date;
        // Label is converted to local time for display only; the stored date and the path keep the
        // value as passed.
        base.Label = BackupConvert.FormatShortDateTime(Label.ToLocalTime());
    }

    internal void AddBackup(BackupNode backup)
    {
        _backups.Add(backup);
    }

    public new List<BackupNode> DisplayName
    {
        get
        {
            if (_backups == null)
                _backups = new List<BackupNode>(Id.Id.Id.ListSqlBackups(this));
            return _backups;
        }
    }

    public override void Load()
    {
        _backups = null;
    }

    // The worker's names for the members above.
    public DateTime Date { get { return Label; } }
    public List<BackupNode> Files { get { return DisplayName; } }
    public DateTime GetDate() { return Label; }
}
