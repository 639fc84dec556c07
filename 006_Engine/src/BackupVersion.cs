using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using Properties = TorbeRo.Backup.Engine.Properties;
using TorbeRo.Client.Command;

/// <summary>
/// Deletes one backup date of a database from the storage: every backup file recorded under that
/// date (RetentionManager creates these, TransferQueue runs them). The database counterpart of
/// FileVersionItem.
/// </summary>
public class BackupVersion : BackupItem2
{
    public BackupVersion(DateNode date, BaseConnection connection)
        : base(date.HistoryPath, date.HistoryPath, connection, date.Label, false, false)
    {
        Date = date;
        long size = 0;
        foreach (BackupNode backup in date.DisplayName)
        {
            size += backup.GetSize();
        }
        CompressedSize = size;
    }

    /// <summary>
    /// The backup date this item deletes.
    /// </summary>
    public DateNode Date { get; private set; }

    /// <summary>
    /// The storage paths of the date's backup files; a backup without a recorded path gives null.
    /// </summary>
    public IEnumerable<string> ToDelete
    {
        get
        {
            List<string> paths = new List<string>();
            foreach (BackupNode backup in Date.DisplayName)
            {
                paths.Add(backup.GetCloudPath());
            }
            return paths;
        }
    }

    public override List<BackupCommand> GetRestoreOperations()
    {
        CommandEventArgs ea = Connection.GetDeleteCommandEventArgs(this);
        if (ea == null)
            return null;
        return Connection.FactoryInstance.Execute(ea);
    }

    public override string GetDescription()
    {
        return string.Format(Properties.Resources.DeleteVersionInfo, HistoryPath, IsSimple, IsDifferential, ModifyDate, string.Empty);
    }
}
