using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using Properties = TorbeRo.Backup.Engine.Properties;
using TorbeRo.Client;
using TorbeRo.Client.Command;

/// <summary>
/// Child class which encapsulate delete version command
/// </summary>
public class FileVersionItem : BackupItem2
{
    /// <summary>
    /// Backs the HistoryPath shadow and changes only through SetHistoryPlan.
    /// </summary>
    private CloudFile historyPlan;

    /// <summary>
    /// Gets the file version.
    /// </summary>
    internal new FileVersion Connection { get; private set; }

    /// <summary>
    /// This hides the base HistoryPath, so code that holds the item as its base type reads the base
    /// value, not this field.
    /// </summary>
    internal new CloudFile HistoryPath
    {
        get { return historyPlan; }
    }

    internal void SetHistoryPlan(CloudFile plan)
    {
        historyPlan = plan;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileVersionItem"/> class.
    /// Target file is history file
    /// </summary>
    /// <param name="fileVersion">The file version.</param>
    /// <param name="conn">The conn.</param>
    internal FileVersionItem(FileVersion fileVersion, BaseConnection conn)
        : this(fileVersion.HistoryPath, fileVersion.ModifyDateUTC, fileVersion.isSimple, fileVersion.CompressedSize, conn, fileVersion.IsDifferential)
    {
        // Set after the chained constructor, which gets only the plain values copied out of the
        // version.
        this.Connection = fileVersion;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileVersionItem"/> class.
    /// </summary>
    /// <param name="fileVersion">The file version.</param>
    /// <param name="conn">The conn.</param>
    internal FileVersionItem(StoredVersion fileVersion, BaseConnection conn)
        : this(fileVersion.HistoryPath, fileVersion.ModifyDateUTC, fileVersion.isSimple, fileVersion.CompressedSize, conn, fileVersion.IsDifferential)
    {
        // Connection stays null unless the version is a FileVersionNode, so GetDescription then
        // fails when it reads Connection.IsDifferential.
        if (fileVersion is FileVersionNode)
            this.Connection = ((FileVersionNode)fileVersion).Id();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileVersionItem"/> class.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="modifyDate">The modify date.</param>
    /// <param name="isSimple">if set to <c>true</c> [is simple].</param>
    /// <param name="size">The size.</param>
    /// <param name="conn">The conn.</param>
    /// <param name="isDifferential">if set to <c>true</c> [is differential].</param>
    private FileVersionItem(string path, DateTime modifyDate, bool isSimple, long size, BaseConnection conn, bool isDifferential)
        : base(path, path, conn, modifyDate, isSimple, isDifferential)
    {
        // Takes the compressed size, because that is the size of the stored version.
        CompressedSize = size;
    }

    /// <summary>
    /// Execute command
    /// </summary>
    /// <returns></returns>
    public override List<BackupCommand> GetRestoreOperations()
    {
        // base.Connection is the connection that was passed in, not the shadowing FileVersion
        // property.
        CommandEventArgs ea = base.Connection.GetDeleteCommandEventArgs(this);

        // With no delete arguments there are no operations, and callers get null, not an empty
        // list.
        if (ea == null)
            return null;

        return base.Connection.FactoryInstance.Execute(ea);
    }

    /// <summary>
    /// Gets current command info
    /// </summary>
    /// <returns></returns>
    public override string GetDescription()
    {
        // The last argument is empty for a full version; for a differential one it gives the
        // parent's modify date.
        return string.Format(Properties.Resources.DeleteVersionInfo,
                             base.HistoryPath, IsSimple, Connection.IsDifferential,
                             ModifyDate, Connection.DifferentialParent == null ? string.Empty :
                             string.Format(Properties.Resources.BaseVersionIs, Connection.DifferentialParent.ModifyDateUTC));
    }
}
