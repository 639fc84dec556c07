/*
 * Backs up the virtual machines of one VMware host chosen by the plan, one machine per new
 * connection. ExecuteBackup prepares the shared Storage and upload objects. It then loops while
 * FindMachine returns a machine not yet handled, and BackupVirtualMachine backs that machine up
 * inside a VmBackupSession kept in _vmSnapshots. BackupVMApplyChanges replaces the snapshot,
 * uploads its disks and config, and uploads a history descriptor once every tracked file is
 * Completed. It then applies retention deletions and, in a finally block, removes the snapshot
 * over a second connection. ComputeExecutionStatus and OnCompleted later read the sessions and the
 * not-found count to set the final status and send notifications.
 */
extern alias Engine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.BackupBrowser.VM;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Backup.VM;
using TorbeRo.Backup.VM.ESXi.Config;
using TorbeRo.Base.StreamImpl;
using BackupRunner = Engine::BackupJob;
using VmRestoreEvent = BackupFile2;
using ParentFolder = BackupVersionList;
using BackupEngine = CloudHistoryDatabase;
using FileOperation = TransferQueue;
using FormatHelper = BackupConvert;
using DurationFormatter = BackupConvert;
using ReportEntry = BackupHistoryEntry;
using ReportService = HistoryQueue;
using BackupSession2 = FileListCollector;
using ConnectionPathBuilder = SettingsExporter;

/// <summary>
/// Runs a virtual machine backup plan on top of VirtualMachineRestoreBase, reading and setting
/// Status, Storage, Connection, CancelToken, ArchiveWriter, Context and FileBackup through this
/// instance.
/// </summary>
internal class VmBackupJob : VirtualMachineRestoreBase
{
    #region Definitions
    /// <summary>
    /// Tracks one machine's run: the upload items and their VMFile records, the VMBackupData
    /// descriptor those records are summed into, and the temp JSON files to delete on Dispose. One
    /// instance per attempted machine stays in _vmSnapshots for the rest of the job.
    /// </summary>
    private class VmBackupSession : IDisposable
    {
        /// <summary>
        /// Maps each upload item to the VMFile entry added to BackupData for it, so sizes and
        /// completion can be read back later; it is also the lock object in AreAllFilesDone.
        /// </summary>
        private readonly Dictionary<VmRestoreEvent, VMFile> _vmFiles;

        /// <summary>
        /// Temp file paths produced by SaveVmConfig and SaveBackupData; Dispose deletes them.
        /// </summary>
        private readonly List<string> _backupConfigFiles = new List<string>();

        /// <summary>
        /// Set to the exception message when the machine's backup throws; ResolveName returns it as
        /// the per-machine message.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gives the per-machine report message: empty when every item is Completed, else Name if
        /// set, else the FileName of the first Completed item. Example: two items, one Completed,
        /// Name unset, gives that item's file name. With Name unset and no Completed item, First
        /// throws InvalidOperationException.
        /// </summary>
        public string ResolveName()
        {
            // Checked before Name, so a machine whose files are all done reports no message even
            // if Name was set.
            if (AreAllFilesDone)
                return string.Empty;

            if (!string.IsNullOrEmpty(Name))
                return Name;

            return ((BackupItem2)_vmFiles.First(pair => ((BackupItem2)pair.Key).GetState() == EventKind.Completed).Key).FileName;
        }

        /// <summary>
        /// Starts BackupData with the machine name and start time (BackupVirtualMachine passes
        /// UtcNow without milliseconds) and copies host, compression and encryption flags from the
        /// plan.
        /// </summary>
        public VmBackupSession(BackupVirtualMachinesPlan plan, string vmName, DateTime startTime, ICancelable cancelable)
        {
            _vmFiles = new Dictionary<VmRestoreEvent, VMFile>();

            BackupData = new VMBackupData(vmName, startTime);
            BackupData.HostName = plan.Host;
            BackupData.Compressed = plan.UseCompression;
            BackupData.Encrypted = plan.UseEncryption;
        }

        /// <summary>
        /// The descriptor serialized by SaveBackupData; its CreateDateUTC is also the timestamp
        /// given to every disk upload and temp file of this machine.
        /// </summary>
        public VMBackupData BackupData { get; private set; }

        /// <summary>
        /// Recomputes the totals from zero, so repeated calls do not add twice. Each VMFile's Size
        /// is refreshed from its item's i() value, then OriginalSize and Size are summed. Example:
        /// files with OriginalSize 100 and 50 and refreshed sizes 40 and 20 give OriginalSize 150
        /// and CompressedSize 60. VMFile records added straight to BackupData, not through
        /// AddVmFile, are not counted.
        /// </summary>
        public void UpdateSizes()
        {
            BackupData.OriginalSize = 0;
            BackupData.CompressedSize = 0;

            foreach (var vmFilePair in _vmFiles)
            {
                vmFilePair.Value.Size = vmFilePair.Key.i();

                BackupData.OriginalSize += vmFilePair.Value.OriginalSize;
                BackupData.CompressedSize += vmFilePair.Value.Size;
            }
        }

        /// <summary>
        /// Writes the snapshot's configuration as JSON to a new temp file, stamps it with the
        /// backup's CreateDateUTC and records the path for deletion on Dispose.
        /// BackupVMApplyChanges uploads the returned path after all disks.
        /// </summary>
        public string SaveVmConfig(VMwareSnapshot snapshot)
        {
            VMConfigESXi vmConfig = snapshot.GetConfig();

            var tmpFileName = Path.GetTempFileName();

            JsonSerializer<VMConfigESXi>.Serialize(tmpFileName, vmConfig, (Type[])null, false);

            System.IO.File.SetLastWriteTimeUtc(tmpFileName, BackupData.CreateDateUTC);

            _backupConfigFiles.Add(tmpFileName);

            return tmpFileName;
        }

        /// <summary>
        /// Refreshes the size totals, then writes BackupData the same way as SaveVmConfig. Its one
        /// caller runs it only when AreAllFilesDone is true, so the descriptor carries final sizes;
        /// the descriptor's own upload item is registered afterwards.
        /// </summary>
        public string SaveBackupData()
        {
            UpdateSizes();

            var tmpFileName = Path.GetTempFileName();

            JsonSerializer<VMBackupData>.Serialize(tmpFileName, BackupData, (Type[])null, false);

            System.IO.File.SetLastWriteTimeUtc(tmpFileName, BackupData.CreateDateUTC);

            _backupConfigFiles.Add(tmpFileName);

            return tmpFileName;
        }

        /// <summary>
        /// Builds a VMFile from an upload item, adds it to BackupData and keys it by the item so
        /// UpdateSizes and AreAllFilesDone follow it. Dictionary.Add throws ArgumentException if
        /// the same item is added twice.
        /// </summary>
        public void AddVmFile(VmRestoreEvent fileItem)
        {
            VMFile vmFile = new VMFile();
            vmFile.DateModifiedUTC = ((BackupItem2)fileItem).ModifyDate;
            vmFile.Size = fileItem.i();
            vmFile.OriginalSize = ((BackupItem2)fileItem).CompressedSize;
            vmFile.HistoryPath = ((BackupItem2)fileItem).HistoryPath;
            BackupData.AddFile(vmFile);

            _vmFiles.Add(fileItem, vmFile);
        }

        /// <summary>
        /// True only when at least one item is registered and each one has state Completed, which
        /// the AddFileUploaded handler in ExecuteBackup sets. An empty session counts as not done,
        /// so a machine that failed before any upload is reported as an error.
        /// </summary>
        public bool AreAllFilesDone
        {
            get
            {
                lock (_vmFiles)
                {
                    if (_vmFiles.Count == 0)
                        return false;
                    return _vmFiles.All(param => ((BackupItem2)param.Key).GetState() == EventKind.Completed);
                }
            }
        }

        /// <summary>
        /// Deletes the temp JSON files, logging a warning and moving on for any that cannot be
        /// deleted. It then disposes every upload item in parallel and clears the temp path list.
        /// The session itself stays in _vmSnapshots, where ComputeExecutionStatus and OnCompleted
        /// still read it.
        /// </summary>
        public void Dispose()
        {
            foreach (string tmpFile in _backupConfigFiles)
            {
                try
                {
                    File.Delete(tmpFile);
                }
                catch (Exception ex)
                {
                    Log2.Warn((object)Localization.LogMessages.bU(), ex);
                }
            }

            var keys = _vmFiles.Keys;
            // Parallel.ForEach returns only after every item's Dispose has run; exceptions from
            // them are rethrown together as an AggregateException.
            Parallel.ForEach(keys, file =>
                                       {
                                           file.Dispose();
                                       });

            _backupConfigFiles.Clear();
        }
    }
    #endregion

    #region Private members

    /// <summary>
    /// Plan cast to the ESXi plan type; the cast throws InvalidCastException if Plan is of another
    /// type.
    /// </summary>
    private BackupVirtualMachinesESXiPlan EsxiPlan
    {
        get { return (BackupVirtualMachinesESXiPlan)Plan; }
    }

    /// <summary>
    /// Default class constructor.
    /// </summary>
    public VmBackupJob(BackupVirtualMachinesPlan plan)
        : base(plan)
    {
        // Gives the job a fresh PlanStatus for this plan ID, marks it as engine mode and saves it
        // with ExecutionStatus.None before any run starts.
        SetStatus(new PlanStatus(plan.ID));

        ((BackupPlanRunner2)this).Status.SetEngineMode();
        ((CopyStatus)((BackupPlanRunner2)this).Status).Save(ExecutionStatus.None); //save engine mode
    }

    /// <summary>
    /// Progress callback: copies the reported percent into the status and saves it at once.
    /// </summary>
    private void ChangedHandler(object sender, TorbeRo.Backup.VM.ProgressEventArgs2 e)
    {
        ((CopyStatus)((BackupPlanRunner2)this).Status).Progress = e.Percent;
        ((CopyStatus)((BackupPlanRunner2)this).Status).Save();
    }

    /// <summary>
    /// Returns the snapshot name: the one the connection supplies when TryGetSnapshotName succeeds,
    /// otherwise a localized format filled with the plan ID. The same name is used to find, create
    /// and later remove the machine's snapshot.
    /// </summary>
    private string GetOrderIdVmFilter(VMwareConnection connection)
    {
        string result = null;
        if (connection.TryGetSnapshotName(ref result))
        {
            return result;
        }
        return string.Format(Localization.LogMessages.bo(), Plan.ID);
    }

    /// <summary>
    /// Turns an interruption into OperationCanceledException so the backup steps stop;
    /// BackupVirtualMachine catches it like any other failure.
    /// </summary>
    private void CheckCancellation()
    {
        if (IsInterrupted()) throw new OperationCanceledException();
    }

    /// <summary>
    /// Backup single vmware machine.
    /// </summary>
    /// <param name="connection">Connection to the host</param>
    /// <param name="vm">VM</param>
    /// <param name="vmSession">Information about vmware backup</param>
    private void BackupVMApplyChanges(VMwareConnection connection, IVMwareVirtualMachine vm, VmBackupSession vmSession)
    {
        // When the cancel token is an IBackupCancellation, progressChanged is passed to B here and
        // to b in the finally block.
        var cancelable = CancelToken as IBackupCancellation;
        EventHandler<TorbeRo.Backup.VM.ProgressEventArgs2> progressChanged = ChangedHandler;
        if (cancelable != null)
        {
            cancelable.B(progressChanged);
        }

        ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Format(Resources.strCreatingSnapshotVM, vm.GetName());

        VMwareVirtualMachine virtualMachine = (VMwareVirtualMachine)vm;
        String orderId = GetOrderIdVmFilter(connection);
        string vmName = ((IVMwareVirtualMachine)virtualMachine).GetName();

        // Any existing snapshot with this name is removed before a new one is created under it.
        VMwareSnapshot snapshot = (VMwareSnapshot)((IVMwareVirtualMachine)virtualMachine).FindSnapshot(orderId);

        if (snapshot != null)
        {
            ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Format(Resources.strDeletingSnapshot, orderId);
            ((CopyStatus)((BackupPlanRunner2)this).Status).Save();

            ((IVMwareVirtualMachine)virtualMachine).RemoveSnapshot((IVMwareSnapshot)snapshot, false, CancelToken);
        }
        // Checked between removal and creation, so a cancel here leaves no snapshot under this
        // name and the finally block below is never entered.
        CheckCancellation();

        ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Format(Resources.strCreatingSnapshotVM, vm.GetName());

        // Created before the try, so the finally cleanup runs only once a snapshot exists; if
        // CreateSnapshot throws, BackupVirtualMachine handles it directly.
        snapshot = (VMwareSnapshot)((IVMwareVirtualMachine)virtualMachine).CreateSnapshot(orderId, CancelToken);

        try
        {
            // Despite its name this holds the machine's ID, which is logged and passed to
            // SnapshotDiskStream.
            string snapshotName = virtualMachine.GetId();

            var vmSnapshotFiles = new List<DiskToBackup>();

            CheckCancellation();

            // Disk names and datastore paths are read from the snapshot before its config is
            // saved, so both come from the same snapshot.
            foreach (ISnapshotDiskFile snapshotFile in snapshot.GetDiskFiles())
            {
                vmSnapshotFiles.Add(new DiskToBackup(((SnapshotDiskFile)snapshotFile).GetFileName(), ((SnapshotDiskFile)snapshotFile).GetDatastorePath()));
            }

            var vmConfigTmpFile = vmSession.SaveVmConfig(snapshot);

            // Called once before the disk loop; the disks themselves are read through separate
            // SnapshotDiskStream objects built from the plan's host and credentials.
            connection.KeepSessionAlive();
            foreach (var file in vmSnapshotFiles)
            {
                CheckCancellation();

                Log2.Info(Localization.LogMessages.bP(), new object[] { vm, file.GetStoredName(), snapshotName, file.GetDatastorePath() });

                // Each disk is read as a stream with the engine's VMBufferSize and the job's
                // cancel token; its Length is passed to the upload call.
                var easyStream = new SnapshotDiskStream(EsxiPlan.ConnectionHost,
                                        EsxiPlan.Login,
                                        EsxiPlan.Password,
                                        EsxiPlan.Port,
                                        snapshotName,
                                        file.GetDatastorePath(),
                                        EngineSettings.Instance.VMBufferSize,
                                        CancelToken);

                ParentFolder parentFolder = null;
                var localPath = file.GetStoredName();
                // History path under the host and machine name for this disk; FindFileByPath on it
                // gives the parent folder passed to the upload, and it may be null.
                var fileVersionHistoryPath = BackupPaths2.A(true, EsxiPlan.Host, vm.GetName(), localPath);

                VmRestoreEvent fileItem;
                // If the lookup or the upload throws, the disk stream is closed and the exception
                // rethrown to BackupVirtualMachine.
                try
                {
                    parentFolder = BackupJob2.FindFileByPath(fileVersionHistoryPath);
                    fileItem = ((BackupRunner)FileBackup).A((Stream)easyStream, fileVersionHistoryPath, file.GetStoredName(), parentFolder, vmSession.BackupData.CreateDateUTC, ((Stream)easyStream).Length, default(TorbeRo.Client.Command.TransferDirection));
                }
                catch
                {
                    ((Stream)easyStream).Close();
                    throw;
                }

                // Checked before the result is recorded, so a disk whose upload returned after a
                // cancel is not added to the session.
                CheckCancellation();

                // When the upload returns null, the disk's VMFile is built from the version
                // already recorded under parentFolder: its DB id, date and sizes, with a missing
                // OriginalSize taken as 0. This branch needs parentFolder to be non-null. Such
                // records go straight into BackupData and are not tracked for completion or by
                // UpdateSizes.
                if (fileItem == null)
                {
                    VMFile vmFile = new VMFile();
                    vmFile.FileVersionID = ((FileVersionNode)(object)parentFolder.a()).A().DBId;
                    vmFile.DateModifiedUTC = parentFolder.a().ModifyDateUTC;
                    vmFile.HistoryPath = fileVersionHistoryPath;
                    long? originalSize = parentFolder.a().OriginalSize;
                    vmFile.OriginalSize = originalSize ?? 0L;
                    vmFile.Size = parentFolder.a().CompressedSize;
                    vmSession.BackupData.AddFile(vmFile);
                }
                else
                {
                    // Tracked item: it counts toward AreAllFilesDone and UpdateSizes.
                    vmSession.AddVmFile(fileItem);
                }
            }

            ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Empty;
            CheckCancellation();

            // The config temp file is uploaded through Context after all disks, under the
            // machine's history path, and tracked like a disk.
            var fileItemVM = ((BackupRunner)Context).A(vmConfigTmpFile, vmConfigTmpFile, BackupPaths2.A(true, EsxiPlan.Host, vm.GetName()), false);
            vmSession.AddVmFile(fileItemVM);

            // Bv and k run on ArchiveWriter only when not interrupted; the check after them throws
            // if an interruption has arrived.
            if (!IsInterrupted())
            {
                ArchiveWriter.Bv();

                ArchiveWriter.k();
            }

            CheckCancellation();

            // The archive and descriptor steps run only while UploadedFileCount is above zero.
            if (((CopyStatus)((BackupPlanRunner2)this).Status).UploadedFileCount > 0)
            {
                ArchiveWriter.I();

                bool mixedFlushed = false;

                //upload VM Backup History descriptor
                if (vmSession.AreAllFilesDone)
                {
                    // Encryption is switched off on the shared Storage before the history
                    // descriptor is uploaded and switched back to the plan's setting once it is
                    // flushed below, so later machines in the same run upload as the plan says.
                    Storage.UseEncryption = false;
                    // SetBackupOptions is called after each Storage change so the connection takes
                    // the new encryption setting.
                    Connection.SetBackupOptions(true, Storage);

                    // Written only now so the descriptor's totals include every tracked file. Its
                    // upload item is then registered, so later AreAllFilesDone checks also wait
                    // for the descriptor itself.
                    var vmHistoryTmpFile = vmSession.SaveBackupData();

                    vmSession.AddVmFile(((BackupRunner)Context).A(vmHistoryTmpFile, vmHistoryTmpFile, BackupPaths2.a(true, EsxiPlan.Host, vmSession.BackupData.MachineName), false));
                    // Marks that encryption was switched off. When some file is not done,
                    // encryption is never changed and neither the flush nor the restore below
                    // runs.
                    mixedFlushed = true;
                }

                if (mixedFlushed)
                {
                    ArchiveWriter.Bv();
                    ArchiveWriter.k();

                    Storage.UseEncryption = EsxiPlan.UseEncryption;
                    Connection.SetBackupOptions(true, Storage);
                }

                // Checked again after the flush, now including the descriptor's item, so the
                // snapshot database is notified and archived only once the descriptor is Completed
                // too.
                if (vmSession.AreAllFilesDone)
                {
                    Snapshot.NotifyBackupInMemory(vmSession.BackupData);
                    Snapshot.Archive(Plan.ID);
                }
            }

            CheckCancellation();

            ((CopyStatus)((BackupPlanRunner2)this).Status).Save(ExecutionStatus.Deleting);

            ((CopyStatus)((BackupPlanRunner2)this).Status).Progress = 85;

            ((BackupEngine)BackupJob2).bR();

            // Retention step: PathVersionSource is built for this machine only, with the plan's
            // retention settings and the job mutex. A runs with the cancel token, and whatever bv
            // returns is added to the delete list.
            var filesToDeleteList = new List<FileVersionItem>();

            var filter = new PathVersionSource(EsxiPlan.Host, new[] { vmName }, (IRetentionSettings)Plan, Snapshot, BackupJob2, GetMutex());
            filter.A(CancelToken);

            filesToDeleteList.AddRange(filter.bv());

            ((PlanStatus)((BackupPlanRunner2)this).Status).FilesToDeleteCount = filesToDeleteList.Count;
            ((CopyStatus)((BackupPlanRunner2)this).Status).Progress = 85;

            Log2.Info(Localization.LogMessages.bp(), (object)filesToDeleteList.Count);
            // The file operation is disposed only after WaitForFileOperation returns, so deletions
            // finish before the status is cleared and saved.
            using (FileOperation fileOperation = CreateFileOperation(Snapshot, true))
            {
                fileOperation.A(filesToDeleteList);
                WaitForFileOperation();
            }
            Log2.Info((object)Localization.LogMessages.bQ());

            ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Empty;

            ((CopyStatus)((BackupPlanRunner2)this).Status).Save();
        }
        finally
        {
            // Runs on success, failure or cancel once the snapshot exists: progressChanged is
            // passed to b, then the snapshot is looked up again over a new connection and removed.
            if (cancelable != null)
            {
                cancelable.b(progressChanged);
            }
            ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Format(Resources.strConnectingTo, EsxiPlan.ConnectionHost);
            ((CopyStatus)((BackupPlanRunner2)this).Status).Save();

            // The second connection uses its own CancellationController, so snapshot removal is
            // not tied to the job's cancel token or to the connection passed in.
            VMwareConnectionFactory connDel = new VMwareConnectionFactory();
            VMwareConnectionSettings connectionDel = (VMwareConnectionSettings)((IVMwareConnectionFactory)connDel).CreateSettings();
            connectionDel.SetHost(EsxiPlan.ConnectionHost);
            connectionDel.SetLogin(EsxiPlan.Login);
            connectionDel.SetPassword(EsxiPlan.Password);

            IBackupCancellation c = new CancellationController();
            c.B(progressChanged);

            using (VMwareConnection connectionDel2 = ((IVMwareConnectionFactory)connDel).Connect((IVMwareConnectionSettings)connectionDel))
            {
                EsxiHost conn = (EsxiHost)connectionDel2.GetHost(EsxiPlan.Host, (ICancelable)c);

                List<IVMwareVirtualMachine> virtualMachinesDel = ((IEsxiHost)conn).GetVirtualMachines((ICancelable)c);

                // Single throws if no machine, or more than one, on the host has this name; that
                // exception leaves the finally block and reaches BackupVirtualMachine.
                VMwareVirtualMachine v = (VMwareVirtualMachine)virtualMachinesDel.Single(machine => machine.GetName() == vmName);

                snapshot = (VMwareSnapshot)((IVMwareVirtualMachine)v).FindSnapshot(orderId);

                if (snapshot != null)
                {
                    ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Format(Resources.strDeletingSnapshot, orderId);
                    ((CopyStatus)((BackupPlanRunner2)this).Status).Save();

                    // Which removal call is used depends on whether the job's token is already
                    // cancelled; both run under the separate controller c.
                    if (CancelToken != null && CancelToken.Cancelled)
                        v.RemoveSnapshotEvenIfCancelled((IVMwareSnapshot)snapshot, false, (ICancelable)c);
                    else
                        ((IVMwareVirtualMachine)v).RemoveSnapshot((IVMwareSnapshot)snapshot, false, (ICancelable)c);
                }
            }

            ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Empty;
            ((CopyStatus)((BackupPlanRunner2)this).Status).Save();
        }
    }

    /// <summary>
    /// Creates the session, with a start time without milliseconds, and stores it in _vmSnapshots
    /// before the backup, so a failed machine is still counted and reported. Any exception,
    /// including OperationCanceledException from CheckCancellation, is caught. Its message becomes
    /// the session Name, it is logged, and an error history entry naming the server and machine is
    /// queued, so the host loop can continue.
    /// </summary>
    private void BackupVirtualMachine(VMwareConnection connection, IVMwareVirtualMachine machine)
    {
        VmBackupSession vmSession = new VmBackupSession(EsxiPlan, machine.GetName(), FormatHelper.RemoveMilliseconds(DateTime.UtcNow), CancelToken);
        _vmSnapshots.Add(vmSession);
        try
        {
            BackupVMApplyChanges(connection, machine, vmSession);
        }
        catch (Exception ex)
        {
            vmSession.Name = ex.Message;
            Log2.Warn((object)String.Format(Localization.LogMessages.bq(), machine), ex);

            ReportEntry errorEntry = new ReportEntry(Connection, ex.Message,
                                                     OperationTypes.Backup,
                                                     String.Format(Localization.LogMessages.bd(),
                                                                   connection.GetServer(), machine.GetName()), 0,
                                                     Plan.ID,
                                                     DateTime.UtcNow, 0);

            ReportService.A(errorEntry);
        }
    }

    /// <summary>
    /// Returns the first host machine the plan selects that is not yet in backupedMachines, and
    /// adds its name to the list; returns null when none is left. All takes every machine, Selected
    /// only names in the plan list, PoweredOn only powered-on machines. Example: Selected with list
    /// {a, b} and host machines a, c, b returns a, then b, then null. Names are compared exactly,
    /// so two machines sharing a name yield only the first.
    /// </summary>
    private IVMwareVirtualMachine FindMachine(VMwareConnection connection, List<string> backupedMachines)
    {
        EsxiHost esxi = (EsxiHost)connection.GetHost(EsxiPlan.Host, CancelToken);
        foreach (IVMwareVirtualMachine machine in ((IEsxiHost)esxi).GetVirtualMachines(CancelToken))
        {
            bool add = false;
            if (EsxiPlan.VMBackupType == VMBackupTypes.All)
            {
                add = true;
            }
            else if (EsxiPlan.VMBackupType == VMBackupTypes.Selected && EsxiPlan.VirtualMachines.Contains(machine.GetName()))
            {
                add = true;
            }
            else if (EsxiPlan.VMBackupType == VMBackupTypes.PoweredOn &&
                machine.GetPowerState() == VMPowerStates.PoweredOn)
            {
                add = true;
            }
            if (add && !backupedMachines.Contains(machine.GetName()))
            {
                backupedMachines.Add(machine.GetName());
                return machine;
            }
        }
        return null;
    }

    protected override void ExecuteBackup()
    {
        #region Validate connection
        // Setup runs only if InitializeBackup leaves the job uninterrupted; if it is interrupted,
        // the machine loop below does not run either.
        InitializeBackup(true);

        if (!IsInterrupted())
        {
            // Storage is the shared options object later toggled for the descriptor upload.
            // Differential upload is forced on, VSS for it is off, and full backup follows the
            // plan's runtime flag.
            Storage = base.Status;
            Storage.IsSimple = false;
            Storage.UseVSSForDifferentialUpload = false;
            Storage.RuntimeForceFullBackup = EsxiPlan.RuntimeForceFullBackup;

            Storage.UseDifferentialUpload = true;

            Connection.SetBackupOptions(true, Storage);

            // ArchiveWriter is created for this plan with the plan's Status and is passed a(false)
            // before the handler below is attached.
            ArchiveWriter = new BackupSession2(Plan.ID, Snapshot, (PlanStatus)((BackupPlanRunner2)this).Status);
            ArchiveWriter.a(false);
            // A file whose upload finished is Completed, the state AreAllFilesDone looks for.
            ArchiveWriter.AddFileUploaded((s, a) => ((BackupItem2)a.Item).SetKind(EventKind.Completed));

            // Context takes the config and descriptor uploads, FileBackup the disk streams and
            // plan files; both are built on the same Storage.
            Context = base.CreateFileBackup(Storage);

            ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Format(Resources.strConnectingTo, EsxiPlan.ConnectionHost);
            ((CopyStatus)((BackupPlanRunner2)this).Status).Save(ExecutionStatus.Preparing);

            FileBackup = new BackupSession(Storage, BackupJob2, CancelToken, (Mutex)null, (PlanStatus)((BackupPlanRunner2)this).Status);
            // Every finished FileBackup task goes through ItemProcessedHandler for the size limit
            // check.
            FileBackup.AddTaskFinished(new EventHandler<PayloadEventArgs<BackupItem2>>(ItemProcessedHandler));
        }
        #endregion

        // Names already returned by FindMachine. The list persists across connections so each
        // machine is handled once per run, and afterwards it shows which Selected names were never
        // found.
        List<string> backupedMachines = new List<string>();

        // Each pass opens a new connection, backs up one machine and disposes the connection. The
        // loop ends on interruption, when no machine is left, or when InterruptReason is set.
        while (!IsInterrupted())
        {
            // Get connection for backup pass
            #region Get connection
            VMwareConnectionFactory connectionFactory = new VMwareConnectionFactory();
            VMwareConnectionSettings connectionSettings = (VMwareConnectionSettings)((IVMwareConnectionFactory)connectionFactory).CreateSettings();
            connectionSettings.SetHost(EsxiPlan.ConnectionHost);
            connectionSettings.SetLogin(EsxiPlan.Login);
            connectionSettings.SetPassword(EsxiPlan.Password);
            #endregion

            using (VMwareConnection connection = ((IVMwareConnectionFactory)connectionFactory).Connect((IVMwareConnectionSettings)connectionSettings))
            {
                // The host version is read from the first connection only and kept for
                // notifications.
                if (String.IsNullOrEmpty(_vmwareVersion))
                {
                    _vmwareVersion = connection.GetHostInfo().GetVersion();
                }

                #region Get machine
                var machine = FindMachine(connection, backupedMachines);
                if (machine == null)
                {
                    // no more new VM to back up
                    break;
                }
                #endregion

                // Checked after a machine is found, so a non-default reason stops the loop before
                // that machine starts.
                if (InterruptReason != default(TorbeRo.Backup.BackupService.EngineInterruptedReason))
                {
                    // cannot continue after an interruption
                    break;
                }

                BackupVirtualMachine(connection, machine);
            }
        }

        // Sessions are disposed here but stay in the list for the status and notification code.
        foreach (var vmSnap in _vmSnapshots)
        {
            vmSnap.Dispose();
        }

        #region Selected VMs that were not found on the host
        // Each Selected name never returned by FindMachine is logged, reported as not found and
        // counted in _vmwareNotFound, which can make ComputeExecutionStatus return Failed.
        if (EsxiPlan.VMBackupType == VMBackupTypes.Selected)
        {
            var erroneous = EsxiPlan.VirtualMachines.Where(param => !backupedMachines.Contains(param));

            foreach (var erroneousMachine in erroneous)
            {
                Log2.Warn(Localization.LogMessages.bR(), (object)erroneousMachine);

                ReportService.A(new ReportEntry(Connection, Resources.strErrorVMwareNotFound,
                                                OperationTypes.Backup,
                                                erroneousMachine, 0,
                                                Plan.ID,
                                                DateTime.Now, 0));
                _vmwareNotFound++;
            }
        }
        #endregion

        #region Backup descriptor
        ((CopyStatus)((BackupPlanRunner2)this).Status).Description = string.Empty;
        // An interrupted run stops here, before the plan files are uploaded.
        if (IsInterrupted()) return;

        // When the plan is saved in the cloud, FileBackup uploads the serialized plan, the list
        // from ConnectionPathBuilder.A when it is not null, and the UI settings file when it
        // exists; Bv and k then run unless interrupted.
        if (Plan.SavePlanInCloud)
        {
            //backup plan xml
            ArchiveWriter.I();
            var serializedPlan = ConnectionPathBuilder.A(Plan, true);

            ((BackupRunner)FileBackup).A(serializedPlan, ConnectionInfo.GetPlanFileName(Plan));

            var backupHistoryFilesPlanID = ConnectionPathBuilder.A(new List<Guid>());
            if (backupHistoryFilesPlanID != null)
            {
                ((BackupRunner)FileBackup).A(backupHistoryFilesPlanID, EngineSettings.FileName);
            }

            if (FileHelper.Exists(EngineSettings.UISettings))
            {
                ((BackupRunner)FileBackup).A(EngineSettings.UISettings, EngineSettings.UISettings);
            }

            if (!IsInterrupted())
            {
                ArchiveWriter.Bv();

                ArchiveWriter.k();
            }
        }
        #endregion
    }

    protected override ExecutionStatus ComputeExecutionStatus(bool error, out BaseError er)
    {
        // Unless the interruption was by schedule or by hand, any session not fully done gives
        // InProcessWithErrors with no error object; the warning is logged only when error is true.
        // Example: three sessions, one with a file not Completed, gives notBackuped 1. Otherwise a
        // positive not-found count gives Failed, and the base class decides the rest.
        if (InterruptReason != TorbeRo.Backup.BackupService.EngineInterruptedReason.Schedule && InterruptReason != TorbeRo.Backup.BackupService.EngineInterruptedReason.Manual)
        {
            var notBackuped = _vmSnapshots.Count(param => !param.AreAllFilesDone);
            if (notBackuped > 0)
            {
                if (error)
                    Log2.Warn(Localization.LogMessages.br(), (object)notBackuped);
                er = null;
                return ExecutionStatus.InProcessWithErrors;
            }
        }
        if (_vmwareNotFound > 0)
        {
            er = new GeneralError(Resources.strErrorOneOrMoreVMwareNotFound);
            return ExecutionStatus.Failed;
        }
        return base.ComputeExecutionStatus(error, out er);
    }

    /// <summary>
    /// Send statistic information and write the Windows event log report.
    /// </summary>
    protected override void OnCompleted()
    {
        try
        {
            // The status error's message, or empty when there is none, is passed into the
            // notification.
            string fatalError = (((CopyStatus)((BackupPlanRunner2)this).Status).Error == null) ? string.Empty : ((CopyStatus)((BackupPlanRunner2)this).Status).Error.Message;

            int countErrors = 0;
            int countSuccess = 0;

            List<VMWareVMBackupInfo> machines = new List<VMWareVMBackupInfo>();

            // Per-machine results are built only when ArchiveWriter exists. Each session counts as
            // a success only if AreAllFilesDone, and its size is BackupData.CompressedSize.
            if (ArchiveWriter != null)
            {
                foreach (var backupedMachine in _vmSnapshots)
                {
                    VMWareVMBackupInfo vmInfo = new VMWareVMBackupInfo();
                    vmInfo.MachineName = backupedMachine.BackupData.MachineName;
                    vmInfo.Message = backupedMachine.ResolveName();
                    vmInfo.Result = (backupedMachine.AreAllFilesDone) ? ActionCommandResult.Success : ActionCommandResult.Error;
                    vmInfo.Size = backupedMachine.BackupData.CompressedSize;
                    machines.Add(vmInfo);
                    if (backupedMachine.AreAllFilesDone)
                    {
                        countSuccess++;
                    }
                    else
                    {
                        countErrors++;
                    }
                }
            }

            // The SMTP path is used when allowed and enabled in settings; otherwise a
            // BackupNotificationVMWare goes through Notifications. In both, scanned is not-found
            // plus succeeded plus failed. Example: one missing, two done and one failed gives 4
            // scanned, 2 copied and 1 failed.
            if (ShouldSendNotification())
            {
                if (EnvironmentChecks.CanSendSmtpNotification() && EngineSettings.Instance.NotificationSettings.UseSMTPServer)
                {
                    var notifyMixed = BuildNotification(fatalError, true);
                    notifyMixed.A(EsxiPlan.Host, _vmwareVersion, _vmwareNotFound + countSuccess + countErrors, countSuccess, countErrors, machines.ToArray());
                }
                else
                {
                    BackupNotificationVMWare notify = new BackupNotificationVMWare();

                    FillNotification(notify, fatalError, true);

                    notify.Machines = machines.ToArray();
                    notify.HostName = EsxiPlan.Host;
                    notify.DatabasesCopied = countSuccess;
                    notify.DatabasesFailed = countErrors;
                    notify.DatabasesScanned = _vmwareNotFound + countSuccess + countErrors;
                    notify.VMWareVersion = _vmwareVersion;

                    Notifications.BackupVMWareNotification(notify);
                }
            }

            try
            {
                // The event log report is written when the plan enables it, always or, with
                // OnlyOnFailure, only when GetBackupStatus is Fail.
                if (Plan.WindowsEventLogNotification != null && Plan.WindowsEventLogNotification.SendNotification)
                {
                    Log2.Info((object)Localization.LogMessages.aH());

                    if ((Plan.WindowsEventLogNotification.OnlyOnFailure && GetBackupStatus() == BackupStatuses.Fail) || (!Plan.WindowsEventLogNotification.OnlyOnFailure))
                    {
                        // Plain text report: product and assembly version, plan, backup path and
                        // bucket, elapsed time, optional user and email, counts and sizes, status,
                        // then any executed pre or post action with its result.
                        StringBuilder sb = new StringBuilder();
                        sb.Append(Localization.LogMessages.ah());
                        sb.Append(EngineSettings.ProductName);
                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.aI());
                        sb.Append(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.ai());
                        sb.Append(Plan.Name);
                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.aJ());
                        sb.Append(Plan.GetActualConnection().BackupPath);
                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.aj());
                        sb.Append(Plan.GetActualConnection().Bucket);
                        sb.Append(Environment.NewLine);

                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.aK());
                        sb.Append(DurationFormatter.FormatDuration(((CopyStatus)((BackupPlanRunner2)this).Status).ElapsedTime));
                        sb.Append(Environment.NewLine);

                        if (!String.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.UserName))
                        {
                            sb.Append(Localization.LogMessages.ak());
                            sb.Append(EngineSettings.Instance.NotificationSettings.UserName);
                            sb.Append(Environment.NewLine);
                        }

                        if (!String.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.Email))
                        {
                            sb.Append(Localization.LogMessages.aL());
                            sb.Append(EngineSettings.Instance.NotificationSettings.Email);
                            sb.Append(Environment.NewLine);
                        }

                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.bS());
                        sb.Append(countSuccess);
                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.am());
                        sb.Append(((PlanStatus)((BackupPlanRunner2)this).Status).TotalUploadedFileCount);
                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.bs());
                        sb.Append(countErrors);
                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.bT());
                        sb.Append(((PlanStatus)((BackupPlanRunner2)this).Status).TotalDeletedFileCount);
                        sb.Append(Environment.NewLine);

                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.ao());
                        sb.Append(((PlanStatus)((BackupPlanRunner2)this).Status).TotalUploadedFileSize);
                        sb.Append(Environment.NewLine);
                        sb.Append(Localization.LogMessages.ap());
                        sb.Append(GetBackupStatus());
                        sb.Append(Environment.NewLine);
                        sb.Append(Environment.NewLine);

                        // Execution Format strings
                        if (Plan.Actions != null)
                        {
                            // Adds one blank line after the action lines only when at least one
                            // action was executed.
                            bool isAdded = false;

                            if (Plan.Actions.Pre != null && Plan.Actions.Pre.Enabled && Plan.Actions.Pre.Executed)
                            {
                                sb.AppendFormat(Localization.LogMessages.aq(), Plan.Actions.Pre.CommandLine);
                                sb.Append(Environment.NewLine);
                                sb.AppendFormat(Localization.LogMessages.aR(), Plan.Actions.Pre.Failed ? Localization.LogMessages.aS() : Localization.LogMessages.ar());
                                sb.Append(Environment.NewLine);
                                isAdded = true;
                            }

                            if (Plan.Actions.Post != null && Plan.Actions.Post.Enabled && Plan.Actions.Post.Executed)
                            {
                                sb.AppendFormat(Localization.LogMessages.@as(), Plan.Actions.Post.CommandLine);
                                sb.Append(Environment.NewLine);
                                sb.AppendFormat(Localization.LogMessages.aT(), Plan.Actions.Post.Failed ? Localization.LogMessages.aS() : Localization.LogMessages.ar());
                                sb.Append(Environment.NewLine);
                                isAdded = true;
                            }

                            if (isAdded)
                            {
                                sb.Append(Environment.NewLine);
                            }
                        }

                        Log2.Info((object)Localization.LogMessages.at());

                        try
                        {
                            // Argument, invalid-operation and Win32 errors from
                            // EventLog.WriteEntry are logged and ignored; any other exception is
                            // rethrown to the catch below.
                            EventLog.WriteEntry(EngineSettings.ProductName, sb.ToString(), ToEventLogType(GetBackupStatus()));
                        }
                        catch (Exception ex)
                        {
                            if (ex is ArgumentException || ex is InvalidOperationException || ex is Win32Exception)
                            {
                                Log2.Info((object)Localization.LogMessages.aU(), ex);
                            }
                            else
                            {
                                throw;
                            }
                        }

                        Log2.Info((object)Localization.LogMessages.au());
                    }
                }
            }
            catch (Exception ex)
            {
                // Event log failures only produce a warning and do not affect the notifications
                // already sent.
                Log2.Warn((object)Localization.LogMessages.aV(), ex);
            }
        }
        catch (Exception ex)
        {
            // Any other failure while building or sending the report is only logged, so such
            // exceptions do not leave OnCompleted.
            Log2.Warn((object)Localization.LogMessages.bt(), ex);
        }
    }
    #endregion

    /// <summary>
    /// Called for each finished FileBackup task; passes the item from e.A() to CheckSizeLimit.
    /// </summary>
    private void ItemProcessedHandler(object sender, PayloadEventArgs<BackupItem2> e)
    {
        CheckSizeLimit(e.A());
    }

    #region Private vars
    /// <summary>
    /// One session per machine attempted in this run, added before its backup starts; read by
    /// ComputeExecutionStatus and OnCompleted after the loop.
    /// </summary>
    private readonly List<VmBackupSession> _vmSnapshots = new List<VmBackupSession>();

    /// <summary>
    /// Count of Selected names never found on the host. A nonzero value gives Failed unless an
    /// unfinished session decides the status first, and it adds to the scanned count.
    /// </summary>
    private int _vmwareNotFound;

    /// <summary>
    /// Host version from the first connection; stays empty if the loop never connects.
    /// </summary>
    private String _vmwareVersion = string.Empty;
    #endregion
}
