// Stand-in for AlphaVSS (Alphaleonis.Win32.Vss): only the types and members the engine (006) calls.
// VSS is a Windows facility; here it is a plain no-op. No writer is present (empty metadata and
// status lists), a snapshot set gets fresh ids, and the snapshot of a volume is the volume itself:
// its device object is the original volume name, so reads go to the live files.
using System;
using System.Collections.Generic;

namespace Alphaleonis.Win32.Vss
{
    public enum VssBackupType
    {
        Unknown = 0,
        Full = 1,
        Incremental = 2,
        Differential = 3,
        Log = 4,
        Copy = 5,
        Other = 6
    }

    public enum VssSnapshotState
    {
        Unknown = 0,
        Preparing,
        ProcessingPrepare,
        Prepared,
        ProcessingPreCommit,
        PreComitted,
        ProcessingCommit,
        Committed,
        ProcessingPostCommit,
        ProcessingPreFinalCommit,
        PreFinalCommitted,
        ProcessingPostFinalCommit,
        Created,
        Aborted,
        Deleted,
        PostCommitted
    }

    public enum VssWriterState
    {
        Unknown = 0,
        Stable = 1,
        WaitingForFreeze = 2,
        WaitingForThaw = 3,
        WaitingForPostSnapshot = 4,
        WaitingForBackupComplete = 5,
        FailedAtIdentify = 6,
        FailedAtPrepareBackup = 7,
        FailedAtPrepareSnapshot = 8,
        FailedAtFreeze = 9,
        FailedAtThaw = 10,
        FailedAtPostSnapshot = 11,
        FailedAtBackupComplete = 12,
        FailedAtPreRestore = 13,
        FailedAtPostRestore = 14,
        FailedAtBackupShutdown = 15
    }

    public enum VssError
    {
        Success = 0,
        InconsistentSnapshot,
        OutOfResources,
        Timeout,
        Retryable,
        NonRetryable,
        NotResponding,
        WriterStatusNotAvailable
    }

    public enum VssComponentType
    {
        Undefined = 0,
        Database = 1,
        FileGroup = 2
    }

    public class VssObjectNotFoundException : Exception
    {
        public VssObjectNotFoundException() { }
        public VssObjectNotFoundException(string message) : base(message) { }
    }

    public class VssWMFileDescriptor
    {
        public string Path { get; set; }
        public string FileSpecification { get; set; }
    }

    public interface IVssWMComponent : IDisposable
    {
        VssComponentType Type { get; }
        string LogicalPath { get; }
        string ComponentName { get; }
        string Caption { get; }
        bool Selectable { get; }
        IList<VssWMFileDescriptor> Files { get; }
    }

    public interface IVssExamineWriterMetadata : IDisposable
    {
        string WriterName { get; }
        string InstanceName { get; }
        Guid WriterId { get; }
        Guid InstanceId { get; }
        IList<IVssWMComponent> Components { get; }
    }

    public class VssWriterStatusInfo
    {
        public VssWriterStatusInfo(Guid instanceId, Guid classId, string name, VssWriterState state, VssError failure)
        {
            InstanceId = instanceId;
            ClassId = classId;
            Name = name;
            State = state;
            Failure = failure;
        }

        public Guid InstanceId { get; private set; }
        public Guid ClassId { get; private set; }
        public string Name { get; private set; }
        public VssWriterState State { get; private set; }
        public VssError Failure { get; private set; }
        public int? ApplicationErrorCode { get; set; }
        public string ApplicationErrorMessage { get; set; }
    }

    public class VssSnapshotProperties
    {
        public Guid SnapshotId { get; set; }
        public Guid SnapshotSetId { get; set; }
        public string OriginalVolumeName { get; set; }
        public string SnapshotDeviceObject { get; set; }
        public VssSnapshotState Status { get; set; }
        public DateTime CreationTimestamp { get; set; }
    }

    public interface IVssBackupComponents : IDisposable
    {
        IList<IVssExamineWriterMetadata> WriterMetadata { get; }
        IList<VssWriterStatusInfo> WriterStatus { get; }
        void InitializeForBackup(string xml);
        void SetBackupState(bool selectComponents, bool backupBootableSystemState, VssBackupType backupType, bool partialFileSupport);
        void GatherWriterMetadata();
        void GatherWriterStatus();
        void DisableWriterInstances(Guid[] writerInstanceIds);
        Guid StartSnapshotSet();
        Guid AddToSnapshotSet(string volumeName);
        void PrepareForBackup();
        void DoSnapshotSet();
        VssSnapshotProperties GetSnapshotProperties(Guid snapshotId);
        void DeleteSnapshotSet(Guid snapshotSetId, bool forceDelete);
        void BackupComplete();
        void AddComponent(Guid instanceId, Guid writerId, VssComponentType componentType, string logicalPath, string componentName);
        void SetBackupSucceeded(Guid instanceId, Guid writerId, VssComponentType componentType, string logicalPath, string componentName, bool succeeded);
    }

    public interface IVssImplementation
    {
        IVssBackupComponents CreateVssBackupComponents();
    }

    public static class VssUtils
    {
        /// <summary>
        /// This stub always gives the no-op implementation, whereas AlphaVSS loads the
        /// implementation for the running Windows version and architecture.
        /// </summary>
        public static IVssImplementation LoadImplementation()
        {
            return new NoOpVssImplementation();
        }
    }

    internal class NoOpVssImplementation : IVssImplementation
    {
        public IVssBackupComponents CreateVssBackupComponents()
        {
            return new NoOpVssBackupComponents();
        }
    }

    /// <summary>
    /// Keeps the snapshot set's volumes; each snapshot is its own volume.
    /// </summary>
    internal class NoOpVssBackupComponents : IVssBackupComponents
    {
        private readonly List<IVssExamineWriterMetadata> writerMetadata = new List<IVssExamineWriterMetadata>();
        private readonly List<VssWriterStatusInfo> writerStatus = new List<VssWriterStatusInfo>();
        private readonly Dictionary<Guid, VssSnapshotProperties> snapshots = new Dictionary<Guid, VssSnapshotProperties>();
        private Guid snapshotSetId = Guid.Empty;
        private bool snapshotsDone;

        public IList<IVssExamineWriterMetadata> WriterMetadata { get { return writerMetadata; } }
        public IList<VssWriterStatusInfo> WriterStatus { get { return writerStatus; } }

        public void InitializeForBackup(string xml) { }
        public void SetBackupState(bool selectComponents, bool backupBootableSystemState, VssBackupType backupType, bool partialFileSupport) { }
        public void GatherWriterMetadata() { }
        public void GatherWriterStatus() { }
        public void DisableWriterInstances(Guid[] writerInstanceIds) { }
        public void PrepareForBackup() { }
        public void BackupComplete() { }
        public void AddComponent(Guid instanceId, Guid writerId, VssComponentType componentType, string logicalPath, string componentName) { }
        public void SetBackupSucceeded(Guid instanceId, Guid writerId, VssComponentType componentType, string logicalPath, string componentName, bool succeeded) { }

        public Guid StartSnapshotSet()
        {
            snapshotSetId = Guid.NewGuid();
            snapshots.Clear();
            snapshotsDone = false;
            return snapshotSetId;
        }

        public Guid AddToSnapshotSet(string volumeName)
        {
            // This stub accepts any volume name, whereas VSS rejects a volume it cannot find or
            // does not support.
            Guid id = Guid.NewGuid();
            snapshots[id] = new VssSnapshotProperties
            {
                SnapshotId = id,
                SnapshotSetId = snapshotSetId,
                OriginalVolumeName = volumeName,
                SnapshotDeviceObject = volumeName,
                Status = VssSnapshotState.Preparing
            };
            return id;
        }

        public void DoSnapshotSet()
        {
            DateTime now = DateTime.Now;
            foreach (VssSnapshotProperties p in snapshots.Values)
            {
                p.Status = VssSnapshotState.Created;
                p.CreationTimestamp = now;
            }
            snapshotsDone = true;
        }

        public VssSnapshotProperties GetSnapshotProperties(Guid snapshotId)
        {
            VssSnapshotProperties p;
            if (!snapshotsDone || !snapshots.TryGetValue(snapshotId, out p))
                throw new VssObjectNotFoundException(snapshotId.ToString());
            return p;
        }

        public void DeleteSnapshotSet(Guid setId, bool forceDelete)
        {
            if (setId == snapshotSetId)
            {
                snapshots.Clear();
                snapshotsDone = false;
            }
        }

        public void Dispose() { }
    }
}
