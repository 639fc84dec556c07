/*
 * Coordinates Volume Shadow Copy snapshots for backup paths through shared static state. Each path
 * is mapped to a lower-case volume root whose VolumeSnapshotState is cached and checked for
 * support once; GetSnapshotPath snapshots that volume on first use and maps the path into the
 * snapshot. Each snapshot run is a VssBackupSession kept in a shared list, so later calls can
 * complete or dispose all of the sessions. Database components registered under composed keys are
 * handed to the sessions and marked as they change. A failed run stores its exception, which every
 * later snapshot request rethrows until SetLastException replaces it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils.VSS;
using TorbeRo.Base.StreamImpl;
using Obfuscated.Strings;
using VSS = Alphaleonis.Win32.Vss;

/// <summary>
/// Carries a status text for StatusChanged and StatusCleared. Message and GetStatusMessage return
/// the same value, which is set once in the constructor.
/// </summary>
public class StatusEventArgs : EventArgs
{
    private string status;

    public string GetStatusMessage()
    {
        return status;
    }

    private void SetStatusMessage(string status)
    {
        this.status = status;
    }

    public StatusEventArgs(string status)
    {
        SetStatusMessage(status);
    }

    public string Message { get { return GetStatusMessage(); } }
}

public static class VssSnapshotManager
{
    #region Events
    /// <summary>
    /// A plain delegate field, not an event, so any caller can replace or invoke it. The Status
    /// notifications of every session are forwarded to it.
    /// </summary>
    public static EventHandler<RetryEventArgs> SnapshotProgress;

    public static event EventHandler<StatusEventArgs> StatusChanged;
    public static event EventHandler<StatusEventArgs> StatusCleared;
    #endregion

    #region Properties
    /// <summary>
    /// Set by a failed snapshot run. While it is non-null, CreateSnapshots, and GetSnapshotPath on
    /// a volume without a snapshot, throw it again. DisposeActiveOperations does not clear it.
    /// </summary>
    private static Exception lastException;
    /// <summary>
    /// Passed unchanged to each new session. Only SetVssInitialized changes it.
    /// </summary>
    private static bool vssInitialized;
    /// <summary>
    /// Becomes true when snapshot creation fails to load an assembly on x64 or x86. Nothing in this
    /// class sets it back to false.
    /// </summary>
    private static bool redistributableRequired;

    public static Exception GetLastException()
    {
        return lastException;
    }

    public static void SetLastException(Exception exception)
    {
        lastException = exception;
    }

    public static bool IsVssInitialized()
    {
        return vssInitialized;
    }

    public static void SetVssInitialized(bool value)
    {
        vssInitialized = value;
    }

    public static bool IsRedistributableRequired()
    {
        return redistributableRequired;
    }

    private static void SetRedistributableRequired(bool value)
    {
        redistributableRequired = value;
    }

    public static BaseError GetCurrentError()
    {
        return errorInfo;
    }

    #endregion

    #region Event handling
    /// <summary>
    /// Sessions created by CreateSnapshots, kept until DisposeActiveOperations. Guarded by
    /// vssSnapshotCreatorsCreationLock, which also guards driveInfoCacheCollection.
    /// </summary>
    private static readonly List<VssBackupSession> _snapshotCreators = new List<VssBackupSession>();
    private static readonly object vssSnapshotCreatorsCreationLock = new object();
    /// <summary>
    /// Handed to every session. Here it is taken only by DisposeActiveOperations, and only while
    /// vssSnapshotCreatorsCreationLock is already held.
    /// </summary>
    private static readonly object vssSnapshotCreationLock = new object();
    /// <summary>
    /// Maps a volume root, as ResolveVolumeRoot returns it, to that volume's cached state. A volume
    /// keeps its state and snapshot here until ClearCachedVolumes or DisposeActiveOperations
    /// removes it.
    /// </summary>
    private static readonly Dictionary<string, VolumeSnapshotState> driveInfoCacheCollection = new Dictionary<string, VolumeSnapshotState>();

    /// <summary>
    /// Registered writer components keyed by ComposeKey. NotifyComponentChanged reads them, and
    /// VssComponentSelector sessions receive them. No lock guards this map.
    /// </summary>
    private static readonly Dictionary<string, WriterComponent> DBFilesCollections = new Dictionary<string, WriterComponent>();
    #endregion

    #region Public

    public static WriterStatusException LastWriterError;

    /// <summary>
    /// The error of the last failed run: a GeneralError, or a VSSError naming the missing
    /// redistributable.
    /// </summary>
    private static BaseError errorInfo = null;

    #region helper methods
    /// <summary>
    /// Formats a writer as name(instance id); for example, a writer named W with id G gives W(G).
    /// </summary>
    public static string DescribeWriter(VSS.IVssExamineWriterMetadata md)
    {
        var sb = new StringBuilder();

        sb.Append(md.WriterName);
        sb.Append('(');
        sb.Append((object) md.InstanceId);
        sb.Append(')');

        return sb.ToString();
    }

    /// <summary>
    /// Formats a component as name(caption)(logical path); for example, component Db with caption
    /// Main and path Sql gives Db(Main)(Sql).
    /// </summary>
    public static string DescribeComponent(VSS.IVssWMComponent m_component)
    {
        var sb = new StringBuilder();

        sb.Append(m_component.ComponentName);
        sb.Append('(');
        sb.Append(m_component.Caption);
        sb.Append(')');
        sb.Append('(');
        sb.Append(m_component.LogicalPath);
        sb.Append(')');

        return sb.ToString();
    }

    /// <summary>
    /// The array is taken under the lock, so callers can iterate and call into sessions without
    /// holding the lock while the list changes.
    /// </summary>
    private static VssBackupSession[] GetSnapshotCreatorsCopy()
    {
        lock (vssSnapshotCreatorsCreationLock)
        {
            return _snapshotCreators.ToArray();
        }
    }
    #endregion

    /// <summary>
    /// Calls CompleteBackup on every live session with the result. The first exception ends the
    /// loop, so the remaining sessions are not completed, and it is logged instead of thrown.
    /// </summary>
    public static void NotifyOperationsStateChanged(bool succeeded)
    {
        try
        {
            Log2.WarnFormat2(StringTable.Pi(), new object[0]);
            foreach (VssBackupSession snapshotCreator in GetSnapshotCreatorsCopy())
            {
                snapshotCreator.CompleteBackup(succeeded);
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(Resources.errorVSSWipeArtifacts, ex);
        }
    }

    /// <summary>
    /// Disposes every session and empties both the session list and the volume cache, so the next
    /// lookup queries the drives again and takes new snapshots. A dispose failure in one session is
    /// logged and the others are still disposed. The finally block clears the list and the cache
    /// even if the loop itself fails, and the stored last exception remains.
    /// </summary>
    public static void DisposeActiveOperations()
    {
        lock (vssSnapshotCreatorsCreationLock)
        {
            try
            {
                try
                {
                    lock (vssSnapshotCreationLock)
                    {
                        foreach (var vssSnapshotCreator in _snapshotCreators)
                        {
                            try
                            {
                                vssSnapshotCreator.Dispose();
                            }
                            catch (Exception ex)
                            {
                                Log2.Error2(Resources.errorVSSWipeArtifacts, ex);
                            }
                        }
                        _snapshotCreators.Clear();
                    }
                }
                catch (Exception ex)
                {
                    Log2.Error2(StringTable.PK(), ex);
                }
            }
            finally
            {
                _snapshotCreators.Clear();
                driveInfoCacheCollection.Clear();
            }
        }
    }

    /// <summary>
    /// Drops the cached state of the given volume roots (as ResolveVolumeRoot gives them), so the
    /// next lookup on those volumes reads the drive again and takes a new snapshot. Stops early
    /// when cancelled.
    /// </summary>
    public static void ClearCachedVolumes(IEnumerable<string> volumeRoots, ICancelable cancelable)
    {
        lock (vssSnapshotCreatorsCreationLock)
        {
            foreach (string volumeRoot in volumeRoots)
            {
                if (cancelable != null && cancelable.Cancelled)
                    break;
                // Null or empty entries are skipped, and removing a root that is not cached does
                // nothing.
                if (!string.IsNullOrEmpty(volumeRoot))
                    driveInfoCacheCollection.Remove(volumeRoot);
            }
        }
    }

    #region Helpers

    /// <summary>
    /// A drive is supported when it is ready, fixed or removable, and formatted NTFS (compared
    /// ignoring case). Every other drive type or file system gives false, and any exception while
    /// reading the drive is logged and also gives false.
    /// </summary>
    public static bool IsSupportedDrive(DriveInfo di)
    {
        try
        {
            if (!di.IsReady)
                return false;
            if (di.DriveType == DriveType.Fixed || di.DriveType == DriveType.Removable)
            {
                if (string.Compare(di.DriveFormat, "NTFS", true) == 0) return true;
            }

            return false;
        }
        catch (Exception e)
        {
            Log2.WarnFormat5("DriveSupportsVSS f_ki", e.Message);
            return false;
        }
    }

    /// <summary>
    /// Indicates if the drive containing specified path has to support VSS
    /// </summary>
    /// <param name="path"></param>
    /// <returns>true if drive has to support VSS, and false if not or path is empty</returns>
    public static bool IsVolumeSupported(string path)
    {
        // Looks up the volume's state, caching it on first use, without taking a snapshot.
        VolumeSnapshotState driveInfo = GetCachedDriveInfoByPath(path);
        if (driveInfo == null)
            return false;

        return driveInfo.IsSupported();
    }

    /// <summary>
    /// Returns the path mapped into its volume's snapshot, first snapshotting that single volume if
    /// it has none. Throws when the volume root cannot be resolved, when the volume is unsupported,
    /// or when an earlier run failed.
    /// </summary>
    public static string GetSnapshotPath(string path, ICancelable cancelable)
    {
        try
        {
            VolumeSnapshotState driveInfo = GetCachedDriveInfoByPath(path);

            if (driveInfo == null)
                throw new Exception(Resources.errorEmptyPath);

            if (!driveInfo.IsSupported())
            {
                Log2.WarnFormat5(Resources.noVSSDriveError, path);
                throw new Exception(Resources.VSS_NotSupported);
            }

            if (!driveInfo.HasSnapshotTaken())
            {
                if (GetLastException() != null)
                    throw GetLastException();

                try
                {
                    // The volume root is shown upper-cased. CreateSnapshots raises StatusChanged
                    // and StatusCleared as well, so listeners can see each of them twice.
                    if (StatusChanged != null)
                        StatusChanged(null, new StatusEventArgs(string.Format(Resources.CreatingVSSSnapshotStatus, driveInfo.GetVolumeRoot().ToUpper())));

                    CreateSnapshots(new List<VolumeSnapshotState>() { driveInfo }, cancelable);
                }
                finally
                {
                    // Raised in a finally block, so listeners drop the message even when creation
                    // throws.
                    if (StatusCleared != null)
                        StatusCleared(null, new StatusEventArgs(string.Empty));
                }

                string res = driveInfo.ResolveSnapshotPath(path);
                return res;
            }
            else
            {
                string res = driveInfo.ResolveSnapshotPath(path);
                return res;
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Only reports whether the volume already has a snapshot; it never creates one.
    /// </summary>
    public static bool HasSnapshot(string path)
    {
        VolumeSnapshotState driveInfo = GetCachedDriveInfoByPath(path);
        return driveInfo.HasSnapshotTaken();           
    }

    /// <summary>
    /// Unlike GetSnapshotPath, this never takes a snapshot: a volume without one throws. Every
    /// failure is logged and rethrown.
    /// </summary>
    public static DateTime GetSnapshotTime(string path)
    {
        try
        {
            VolumeSnapshotState driveInfo = GetCachedDriveInfoByPath(path);

            if (driveInfo == null)
                throw new Exception(Resources.errorEmptyPath);

            if (!driveInfo.IsSupported())
            {
                Log2.WarnFormat5(Resources.noVSSDriveError, path);
                throw new Exception(Resources.VSS_NotSupported);
            }

            if (!driveInfo.HasSnapshotTaken())
                throw new Exception(Resources.noSnapshotError);

            DateTime res = driveInfo.GetSnapshotTime();
            return res;
        }
        catch (Exception ex)
        {
            Log2.Error2(Resources.VSSSnapshotTimestampError, ex);
            throw;
        }
    }
    #endregion 

    #region Utils

    /// <summary>
    /// The key for a whole volume: ComposeKey with no database, so the database part becomes the
    /// piped-file tag.
    /// </summary>
    public static string ComposeVolumeKey(string drive)
    {
        return ComposeKey(drive, null);
    }

    /// <summary>
    /// Joins drive and database with an underscore and puts EngineSettings.VssSqlPipedFileTag in
    /// place of a missing part. With tag T, (c:, db) gives c:_db, (c:, null) gives c:_T and (null,
    /// db) gives T_db. Throws when both parts are missing.
    /// </summary>
    public static string ComposeKey(string drive, string database)
    {
        if(string.IsNullOrEmpty(drive) && string.IsNullOrEmpty(database))
            throw new Exception(Resources.driveIsEmptyError);
        
        var b = new StringBuilder();
        if(string.IsNullOrEmpty(drive))
            b.Append(EngineSettings.VssSqlPipedFileTag);
        else
            b.Append(drive);
        b.Append('_');
        if (string.IsNullOrEmpty(database))
            b.Append(EngineSettings.VssSqlPipedFileTag);
        else
            b.Append(database);
        return b.ToString();
    }

    /// <summary>
    /// Stores an AliasedWriterComponent under the combined key and, when a drive is given, a
    /// NamedWriterComponent under the volume key. Registering the same keys again replaces the
    /// earlier entries.
    /// </summary>
    public static void RegisterComponent(string drive, string database)
    {
        DBFilesCollections[ComposeKey(drive, database)] = new AliasedWriterComponent(drive, database);
        if (!string.IsNullOrEmpty(drive))
            DBFilesCollections[ComposeVolumeKey(drive)] = new NamedWriterComponent(drive);
    }

    /// <summary>
    /// Checks the combined key first, then the volume key when a drive is given. A key that was
    /// never registered throws, even after the earlier key has been handled. For a found entry that
    /// has a writer component, every live VssComponentSelector session gets MarkComponentSucceeded
    /// with the begin flag; other session types are only logged.
    /// </summary>
    public static void NotifyComponentChanged(string drive, string database, bool begin)
    {
        Log2.DebugFormat3(Resources.enumDBFilesStarted, drive, database, begin);
        List<string> keys = new List<string>();
        keys.Add(ComposeKey(drive, database));
        if (!string.IsNullOrEmpty(drive))
            keys.Add(ComposeVolumeKey(drive));

        foreach (var key in keys)
        {
            if (DBFilesCollections.ContainsKey(key))
            {
                WriterComponent task = DBFilesCollections[key];
                if (task.HasWriterComponent)
                {
                    foreach (var eventSink in GetSnapshotCreatorsCopy())
                    {
                        Log2.DebugFormat5(Resources.eventSinkExistsMessage, eventSink.GetType());
                        if (eventSink is VssComponentSelector)
                        {
                            ((VssComponentSelector) eventSink).MarkComponentSucceeded(task.WriterComponent2, begin);
                        }
                    }
                }
            }
            else
            {
                throw new Exception(string.Format(Resources.errorDatabaseKeyNotFound, key));
            }
        }
    }

    /// <summary>
    /// Paths whose volume root cannot be resolved are dropped from the run.
    /// </summary>
    public static void CreateSnapshots(IEnumerable<string> paths, ICancelable cancelable)
    {
        List<VolumeSnapshotState> drives = new List<VolumeSnapshotState>();
        foreach (string path in paths)
        {
            VolumeSnapshotState drive = GetCachedDriveInfoByPath(path);
            if (drive != null)
                drives.Add(drive);
        }
        CreateSnapshots(drives, cancelable);
    }

    #endregion Utils

    #endregion Public

    #region Private
    /// <summary>
    /// Creates one session for all the given volumes that still lack a snapshot. It changes the
    /// list it is given: volumes that already have a snapshot are removed from it.
    /// </summary>
    private static void CreateSnapshots(List<VolumeSnapshotState> drives, ICancelable cancelable)
    {
        // A stored failure blocks every later run until it is replaced.
        if (GetLastException() != null)
            throw GetLastException();

        // The file at StringTable.PS() loses its read-only flag for the run, and the outer finally
        // block restores it.
        FileLockHelper.RemoveReadOnly(StringTable.PS());
        try
        {
            try
            {
                // Walks the list backwards so that removing an item does not skip the next one.
                for (int i = drives.Count - 1; i >= 0; i--)
                {
                    if (drives[i].HasSnapshotTaken())
                    {
                        Log2.WarnFormat5(StringTable.Ps(), drives[i].GetVolumeRoot());
                        drives.Remove(drives[i]);
                    }
                }

                // With nothing left to snapshot it returns without a session, but the finally
                // block still restores the flag and raises StatusCleared.
                if (drives.Count == 0)
                    return;

                bool hasDBFilesCollections = DBFilesCollections != null && DBFilesCollections.Count > 0;
                VssBackupSession creator;
                // If any component is registered, the session is a VssComponentSelector that
                // receives the component map; otherwise a plain session covers only the volumes.
                if (hasDBFilesCollections)
                {
                    creator = new VssComponentSelector(drives, IsVssInitialized(), vssSnapshotCreationLock, DBFilesCollections);
                }
                else
                {
                    creator = new VssBackupSession(drives, IsVssInitialized(), vssSnapshotCreationLock);
                }

                creator.Status += (sender, args) =>
                {
                    if (SnapshotProgress != null)
                        SnapshotProgress(sender, args);
                };

                if (StatusChanged != null)
                    StatusChanged(null, new StatusEventArgs(string.Format(Resources.CreatingVSSSnapshotStatus, creator.GetJoinedVolumes())));

                // The session is listed before it creates its snapshots, so
                // NotifyOperationsStateChanged and DisposeActiveOperations still reach it if
                // creation fails; it stays listed.
                lock (vssSnapshotCreatorsCreationLock)
                {
                    _snapshotCreators.Add(creator);
                }
                creator.CreateSnapshots(cancelable);
            }
            catch (Exception ex)
            {
                // The failure is stored for later calls, reported as a GeneralError, and logged
                // together with each volume of the run.
                SetLastException(ex);
                errorInfo = new GeneralError(String.Format(EngineMessages.ErrorOccurredDuringBackup(), ex.Message));
                Log2.Error2(Resources.snapshotFailedMessage, ex);
                foreach (var d in drives)
                {
                    Log2.ErrorFormat5(Resources.snapshotDriveMessage, d.GetVolumeRoot());
                }
                // When an assembly fails to load on x64 or x86, the platform redistributable is
                // marked as required and the error is replaced with a VSSError giving its name and
                // download link. On other architectures the GeneralError stays.
                if (ex is System.IO.FileNotFoundException || ex is System.IO.FileLoadException || ex is BadImageFormatException)
                {
                    if (OsInfo.ProcessorArchitecture == System.Reflection.ProcessorArchitecture.Amd64)
                    {
                        SetRedistributableRequired(true);
                        errorInfo = new VSSError(Resources.vss_redistributable_missed_x64_args, Resources.vss_redistributable_missed_x64_link);
                    }
                    else if (OsInfo.ProcessorArchitecture == System.Reflection.ProcessorArchitecture.X86)
                    {
                        SetRedistributableRequired(true);
                        errorInfo = new VSSError(Resources.vss_redistributable_missed_x86_args, Resources.vss_redistributable_missed_x86_link);
                    }

                    if (IsRedistributableRequired())
                        Log2.ErrorFormat4(Resources.vss_redistributable_missed_log, ((VSSError)GetCurrentError()).RedistributableName, ((VSSError)GetCurrentError()).RedistributableDownloadLink);
                }

                // Rethrown with its original stack after the failure has been recorded.
                throw;
            }
        }
        finally
        {
            FileLockHelper.RestoreReadOnly(StringTable.PS());
            if (StatusCleared != null)
                StatusCleared(null, new StatusEventArgs(string.Empty));
        }
    }

    #endregion

    /// <summary>
    /// Logs and returns null when the path has no resolvable volume root.
    /// </summary>
    private static VolumeSnapshotState GetCachedDriveInfoByPath(string path)
    {
        string drive = ResolveVolumeRoot(path);
        if (string.IsNullOrEmpty(drive))
        {
            Log2.ErrorFormat5(Resources.unableToGetDriveLetterErrorMessage, path);
            return null;
        }

        // The key is checked, filled and read under one lock, so two threads do not create two
        // states for one volume and no read meets a write or a clear.
        lock (vssSnapshotCreatorsCreationLock)
        {
            // The local storage check below runs only for a volume that is not yet cached; once
            // the volume is cached, paths under that folder get the cached state as well.
            if (!driveInfoCacheCollection.ContainsKey(drive))
            {
                // Paths under the local storage folder are marked unsupported, without querying
                // the drive, on a state that is not cached, so other paths on the volume still get
                // the drive's own answer.
                if (path.StartsWith(EngineSettings.LocalStorageFolder))
                {
                    VolumeSnapshotState storageState = new VolumeSnapshotState(drive);
                    storageState.SetIsSupported(false);
                    return storageState;
                }
                else
                {
                    // The entry is stored before the drive is queried. If the query fails, an
                    // unsupported state stays cached, and later lookups reuse it without asking
                    // the drive again.
                    driveInfoCacheCollection[drive] = new VolumeSnapshotState(drive);
                    try
                    {
                        var di = new DriveInfo(drive);
                        driveInfoCacheCollection[drive].SetIsSupported(IsSupportedDrive(di));

                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(Resources.unableToGetDriveInfoErrorMessage, path), ex);
                        driveInfoCacheCollection[drive].SetIsSupported(false);
                    }
                }
            }
            return driveInfoCacheCollection[drive];
        }
    }

    /// <summary>
    /// Takes the drive from the path first and falls back to a share address for UNC paths. Either
    /// result is lower-cased, so cache keys match regardless of case. Returns an empty string when
    /// neither is found.
    /// </summary>
    public static string ResolveVolumeRoot(string filePath)
    {
        DatabaseFile exp = new DatabaseFile(filePath);
        if (exp.Drive == null)
        {
            LocalFile uncExp = new LocalFile(filePath);
            if (uncExp != null && uncExp.Share != null)
                return uncExp.Share.Address.ToLower();
            Log2.DebugFormat5("Wrong format of drive in the path {0}", exp);
            return string.Empty;
        }

        return exp.Drive.Share.Address.ToLower();
    }

    public static bool A(DriveInfo di) => IsSupportedDrive(di);
    // The worker's names (CancelSignal) for the calls above.
    public static BaseError GetError() { return GetCurrentError(); }
    /// <summary>
    /// True while a stored failure blocks new snapshot runs.
    /// </summary>
    public static bool HasException() { return GetLastException() != null; }
    /// <summary>
    /// Reset and Release both dispose every session and empty the volume cache.
    /// </summary>
    public static void Reset() { DisposeActiveOperations(); }
    /// <summary>
    /// The succeeded flag is passed on as NotifyComponentChanged's begin argument.
    /// </summary>
    public static void EndBackup(string drive, string database, bool succeeded) { NotifyComponentChanged(drive, database, succeeded); }
    /// <summary>
    /// The abort and status-changed handlers both subscribe to StatusChanged, and the abort-reset
    /// and status-cleared handlers both subscribe to StatusCleared.
    /// </summary>
    public static void AddAbortHandler(EventHandler<StatusEventArgs> handler) { StatusChanged += handler; }
    public static void AddAbortResetHandler(EventHandler<StatusEventArgs> handler) { StatusCleared += handler; }
    public static string GetVolumeRoot(string filePath) { return ResolveVolumeRoot(filePath); }
    public static void AddDatabase(string drive, string database) { RegisterComponent(drive, database); }
    public static void ClearCacheForVolumes(IEnumerable<string> volumeRoots, ICancelable cancelable) { ClearCachedVolumes(volumeRoots, cancelable); }
    /// <summary>
    /// Like GetSnapshotPath, this may take a snapshot of the path's volume.
    /// </summary>
    public static string ExpandPath(string path, ICancelable cancelable) { return GetSnapshotPath(path, cancelable); }
    public static Exception AbortException { get { return GetLastException(); } }
    public static void Release() { DisposeActiveOperations(); }
    public static void AddStatusChangedHandler(EventHandler<StatusEventArgs> handler) { StatusChanged += handler; }

    public static void AddStatusClearedHandler(EventHandler<StatusEventArgs> handler) { StatusCleared += handler; }
}
