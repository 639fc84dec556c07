/*
 * Manages one VSS snapshot set for a group of volumes. CreateSnapshots initializes the backup
 * components, disables the writers picked by IsSupportedWriter and adds every volume. It then
 * prepares, takes the snapshot and stores each volume's device path and time. CompleteBackup later
 * signals completion, and Dispose deletes the set. A single IVssBackupComponents, created lazily
 * under the caller's lock, serves all these steps. Subclasses adjust behaviour through
 * CreateWriterSelector, IsSupportedWriter, IsCopyOnlyBackup, OnBeforeSnapshot and
 * CheckWriterStatus.
 */
using System;
using System.Collections.Generic;
using Alphaleonis.Win32.Vss;
using TorbeRo.Backup.Engine.Utils.VSS;
using TorbeRo.Base.StreamImpl;
using Obfuscated.Strings;

internal class VssBackupSession : IDisposable
{
    protected const string ExchangeWriterName = "Microsoft Exchange Writer";
    protected const string SqlWriterName = "SqlServerWriter";

    /// <summary>
    /// Set once DoSnapshotSet returns; it is only reported in the error log written by Dispose.
    /// </summary>
    private bool snapshotCreated;
    /// <summary>
    /// Supplied by the caller and possibly shared with others; it guards lazy creation of the
    /// components.
    /// </summary>
    private object syncRoot;
    private IVssBackupComponents backupComponents;
    protected IVssImplementation vssImplementation;
    private VssWriterSelector writerSelector;
    private string joinedVolumes;
    /// <summary>
    /// Guid.Empty means there is no snapshot set for Dispose to delete.
    /// </summary>
    private Guid snapshotSetId;
    private bool isFullBackup;
    private List<VolumeSnapshotState> volumes = new List<VolumeSnapshotState>();

    public event EventHandler<RetryEventArgs> Status;

    /// <summary>
    /// The volumes list is kept as given, and the volume roots are joined once for log messages.
    /// </summary>
    public VssBackupSession(List<VolumeSnapshotState> volumes, bool isFullBackup, object syncRoot)
    {
        snapshotSetId = Guid.Empty;
        this.syncRoot = syncRoot;
        this.volumes = volumes;
        this.isFullBackup = isFullBackup;
        string[] roots = new string[volumes.Count];
        for (int i = 0; i < volumes.Count; i++)
        {
            roots[i] = volumes[i].GetVolumeRoot();
        }
        joinedVolumes = string.Join(StringTable.bk(), roots);
    }

    public string GetJoinedVolumes()
    {
        return joinedVolumes;
    }

    public bool IsFullBackup
    {
        get { return isFullBackup; }
    }

    protected virtual bool IsCopyOnlyBackup
    {
        get { return false; }
    }

    /// <summary>
    /// Creates the components on the first call and also loads vssImplementation.
    /// DisableExcludedWriters needs vssImplementation, so this must run before it.
    /// </summary>
    protected IVssBackupComponents GetBackupComponents()
    {
        lock (syncRoot)
        {
            if (backupComponents == null)
            {
                Log2.Debug3(StringTable.bL());
                vssImplementation = VssUtils.LoadImplementation();
                backupComponents = vssImplementation.CreateVssBackupComponents();
            }
            return backupComponents;
        }
    }

    /// <summary>
    /// Deletion errors are logged, not thrown. The id is cleared in finally so that a second
    /// Dispose does not retry, and the components are disposed afterwards either way.
    /// </summary>
    public void Dispose()
    {
        try
        {
            try
            {
                if (snapshotSetId != Guid.Empty)
                {
                    Log2.InfoFormat3(StringTable.bl(), snapshotSetId, GetJoinedVolumes());
                    // The true argument forces deletion.
                    GetBackupComponents().DeleteSnapshotSet(snapshotSetId, true);
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(string.Format(StringTable.bM(), snapshotCreated), ex);
            }
        }
        finally
        {
            snapshotSetId = Guid.Empty;
        }
        if (backupComponents != null)
        {
            backupComponents.Dispose();
            backupComponents = null;
        }
    }

    protected virtual void OnBeforeSnapshot()
    {
    }

    /// <summary>
    /// The base selector returns null for every list; override this to return a subclass such as
    /// DefaultVssWriterSelector.
    /// </summary>
    protected virtual VssWriterSelector CreateWriterSelector()
    {
        return new VssWriterSelector();
    }

    protected VssWriterSelector WriterSelector
    {
        get
        {
            if (writerSelector == null)
            {
                writerSelector = CreateWriterSelector();
            }
            return writerSelector;
        }
    }

    /// <summary>
    /// The backup type is Full when IsFullBackup is set, otherwise Copy. IsCopyOnlyBackup fills the
    /// first argument, and the remaining flags are false.
    /// </summary>
    protected void ConfigureBackupState(IVssBackupComponents components)
    {
        components.SetBackupState(IsCopyOnlyBackup, false, IsFullBackup ? VssBackupType.Full : VssBackupType.Copy, false);
    }

    /// <summary>
    /// Matches the writer name against two StringTable texts.
    /// </summary>
    protected virtual bool IsSupportedWriter(IVssExamineWriterMetadata writer)
    {
        return writer.WriterName == StringTable.bm() || writer.WriterName == StringTable.bN();
    }

    /// <summary>
    /// Gathers metadata on a separate temporary components instance and collects the ids of the
    /// writers IsSupportedWriter accepts. Those writers are then disabled on the session's own
    /// instance. A NotImplementedException from that call is logged as a warning, and the snapshot
    /// proceeds with every writer.
    /// </summary>
    protected void DisableExcludedWriters()
    {
        using (IVssBackupComponents components = vssImplementation.CreateVssBackupComponents())
        {
            components.InitializeForBackup(null);
            ConfigureBackupState(components);
            components.GatherWriterMetadata();
            List<Guid> writerIds = new List<Guid>();
            foreach (IVssExamineWriterMetadata writer in components.WriterMetadata)
            {
                if (IsSupportedWriter(writer))
                {
                    Log2.InfoFormat4(StringTable.bn(), VssSnapshotManager.DescribeWriter(writer));
                    writerIds.Add(writer.WriterId);
                }
            }
            Guid[] ids = writerIds.ToArray();
            IVssBackupComponents sessionComponents = GetBackupComponents();
            try
            {
                sessionComponents.DisableWriterInstances(ids);
            }
            catch (NotImplementedException)
            {
                Log2.Warn3(StringTable.bO());
            }
        }
    }

    internal void CreateSnapshots(ICancelable cancelToken)
    {
        // Taken once, in UTC, before the snapshot starts, and stamped on every volume.
        DateTime snapshotTime = DateTime.UtcNow;
        Log2.InfoFormat4(StringTable.bo(), GetJoinedVolumes());
        Log2.Debug3(StringTable.bP());
        GetBackupComponents().InitializeForBackup(null);
        Log2.Debug3(StringTable.bp());
        ConfigureBackupState(GetBackupComponents());
        DisableExcludedWriters();
        GetBackupComponents().GatherWriterMetadata();
        OnBeforeSnapshot();
        Log2.Debug3(StringTable.bQ());
        // From this point Dispose will delete the set, even if a later step throws.
        snapshotSetId = GetBackupComponents().StartSnapshotSet();
        Log2.InfoFormat4(StringTable.bq(), snapshotSetId);
        foreach (VolumeSnapshotState volume in volumes)
        {
            Log2.DebugFormat5(StringTable.bR(), volume.GetVolumeRoot());
            volume.SetSnapshotId(GetBackupComponents().AddToSnapshotSet(volume.GetVolumeRoot()));
            Log2.InfoFormat3(StringTable.br(), volume.GetVolumeRoot(), volume.GetSnapshotId());
        }
        Log2.Debug3(StringTable.bS());
        GetBackupComponents().PrepareForBackup();
        // Writer status is checked after preparation and after the snapshot. The stages passed map
        // to the selector's prepare and snapshot lists.
        CheckWriterStatus(OperationResult.Succeeded);
        Log2.Debug3(StringTable.bs());
        GetBackupComponents().DoSnapshotSet();
        snapshotCreated = true;
        CheckWriterStatus(OperationResult.Pending);
        // A snapshot that cannot be found, or one with no device path, throws. A status other than
        // Created is only logged as a warning.
        foreach (VolumeSnapshotState volume in volumes)
        {
            VssSnapshotProperties properties;
            try
            {
                properties = GetBackupComponents().GetSnapshotProperties(volume.GetSnapshotId());
                volume.SetDevicePath(properties.SnapshotDeviceObject);
            }
            catch (VssObjectNotFoundException)
            {
                throw new Exception(StringTable.bT());
            }
            string message = string.Format(StringTable.bt(), volume.GetVolumeRoot(), properties.OriginalVolumeName, properties.SnapshotDeviceObject, properties.Status);
            if (properties.Status == VssSnapshotState.Created)
            {
                Log2.Info3(message);
            }
            else
            {
                Log2.Warn3(message);
            }
            if (string.IsNullOrEmpty(properties.SnapshotDeviceObject))
            {
                throw new Exception(StringTable.bU());
            }
            volume.SetHasSnapshot(true);
            volume.SetSnapshotTime(snapshotTime);
        }
    }

    /// <summary>
    /// This version ignores stage and only logs writers whose failure is not Success; it throws
    /// nothing.
    /// </summary>
    public virtual void CheckWriterStatus(OperationResult stage)
    {
        GetBackupComponents().GatherWriterStatus();
        foreach (VssWriterStatusInfo status in GetBackupComponents().WriterStatus)
        {
            if (status.Failure != VssError.Success)
            {
                Log2.Error3(WriterStatusException.GenerateErrorMessage(status));
            }
        }
    }

    /// <summary>
    /// Failed selects the complete lists in the writer selector. skipStatusCheck omits the check
    /// entirely.
    /// </summary>
    internal void CompleteBackup(bool skipStatusCheck)
    {
        GetBackupComponents().BackupComplete();
        if (!skipStatusCheck)
        {
            CheckWriterStatus(OperationResult.Failed);
        }
    }
}
