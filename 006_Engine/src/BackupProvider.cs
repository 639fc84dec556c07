/*
 * Abstract base for a provider that enumerates backup items, converts subjects and runs a backup;
 * subclasses supply the enumeration, conversion, backup and release steps. Enumerated items are
 * cached under a lock on first request. The included list, excluded list and summed free space are
 * all built from that cache, so ClearCachedItems must be called before fresh results can be seen.
 * Subclasses raise OnOutputReceived to pass output to handlers added through AddOutputReceived,
 * and Dispose does nothing but call ReleaseResources.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;
using TorbeRo.Base.StreamImpl;

public abstract class BackupProvider : IDisposable
{
    #region Local variables

    /// <summary>
    /// Null until the first GetCachedItems call, and set back to null by ClearCachedItems.
    /// </summary>
    private IEnumerable<BackupItem3> _backupSubjects;
    /// <summary>
    /// Guards every read and write of _backupSubjects.
    /// </summary>
    private object lockTarget = new object();
    /// <summary>
    /// Private event: handlers can be added only through AddOutputReceived or
    /// AddPreprocessedHandler.
    /// </summary>
    private event EventHandler<RetryEventArgs> outputReceived;
    private BackupSubjectFactory factory;

    #endregion

    #region Public methods & properties

    public abstract void StartBackup(List<BackupSubjectBase> backupSubjects, WindowsBackupTargets backupTarget,
        string diskDriveNumber,
        string backupPath,
        string backupName,
        ICancelable cancelArgs);

    public abstract List<BackupSubjectBase> ConvertSubjects(List<BackupSubjectBase> backupSubscriptions);

    public abstract void ReleaseResources();

    public abstract void PrepareBackup();

    public abstract IEnumerable<BackupItem3> EnumerateItems(ICancelable cancelArgs);

    public abstract void WaitForCancellation(ICancelable cancelArgs);

    public void AddOutputReceived(EventHandler<RetryEventArgs> handler)
    {
        outputReceived += handler;
    }

    public void RemoveOutputReceived(EventHandler<RetryEventArgs> handler)
    {
        outputReceived -= handler;
    }

    protected void OnOutputReceived(object sender, RetryEventArgs e)
    {
        if (outputReceived != null)
        {
            // The sender argument is ignored; handlers always receive the provider itself as
            // sender.
            outputReceived(this, e);
        }
    }

    /// <summary>
    /// Initializes object that monitors Windows backup subjects
    /// </summary>
    public static BackupProvider CreateDefault()
    {
        // Uses a releasable whose Release does nothing, so disposing this provider frees nothing.
        return new ProcessBackupProvider(new EmptyReleasable());
    }

    public BackupSubjectFactory GetSubjectFactory()
    {
        return factory;
    }

    /// <summary>
    /// Sets new Factory
    /// </summary>
    protected void SetSubjectFactory(BackupSubjectFactory factory)
    {
        this.factory = factory;
    }

    /// <summary>
    /// Lists available backup target devices
    /// </summary>
    /// <param name="cancelArgs">Cancel args</param>
    /// <returns>Available storage device list</returns>
    public IEnumerable<BackupItem3> GetCachedItems(ICancelable cancelArgs)
    {
        lock (lockTarget)
        {
            if (_backupSubjects == null)
            {
                // The enumerable is stored as returned and not materialized. With an iterator
                // method such as ProcessBackupProvider.EnumerateItems, each enumeration of the
                // cached value reruns the query. The cancelArgs seen by that query is the one
                // passed by the first caller.
                _backupSubjects = EnumerateItems(cancelArgs);
            }

            return _backupSubjects;
        }
    }

    public virtual IEnumerable<BackupItem3> GetIncludedItems(ICancelable cancel)
    {
        // ToList snapshots the filtered items, so the returned list does not change when the cache
        // is cleared later.
        return GetCachedItems(cancel).Where(t => t.IsIncluded()).ToList();
    }

    public IEnumerable<BackupItem3> GetExcludedItems(List<BackupSubjectBase> backupSubscriptions)
    {
        // Lazy, unlike GetIncludedItems: IsIncluded is evaluated again each time the result is
        // enumerated.
        return GetCachedItems(null).Where(info => !info.IsIncluded());
    }

    public long GetTotalAvailableSize(List<BackupSubjectBase> backupSubscriptions)
    {
        // Sums GetAvailableSize over the included items; for example, items with 10 and 5
        // available give 15. Enumerable.Sum over long is checked, so an overflowing total throws
        // OverflowException.
        return GetIncludedItems(null).Sum(target => target.GetAvailableSize());
    }

    public void ClearCachedItems()
    {
        lock (lockTarget)
        {
            // Cleared under the same lock, so a concurrent GetCachedItems sees either the old
            // cache or a fresh enumeration.
            _backupSubjects = null;
        }
    }

    public void Dispose()
    {
        ReleaseResources();
    }

    #endregion

    // The worker's names (BackupSubjectEnumerator) for the members above.
    public static BackupProvider Create() { return CreateDefault(); }
    public void AddPreprocessedHandler(EventHandler<RetryEventArgs> handler) { AddOutputReceived(handler); }
    public List<BackupSubjectBase> GetFilteredSubjects(List<BackupSubjectBase> backupSubscriptions) { return ConvertSubjects(backupSubscriptions); }
    public void StartNewBackup(List<BackupSubjectBase> backupSubjects, WindowsBackupTargets backupTarget, string diskDriveNumber, string backupPath, string backupName, ICancelable cancelArgs) { StartBackup(backupSubjects, backupTarget, diskDriveNumber, backupPath, backupName, cancelArgs); }
}
