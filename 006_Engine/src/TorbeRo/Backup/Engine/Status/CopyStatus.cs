using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Status.Error;

namespace TorbeRo.Backup.Engine.Status
{
    /// <summary>
    /// State and counters of one plan run. The worker saves it while it runs; each save goes to
    /// the scheduler service (ServiceEventHub) and to the plan's status file beside its log, so a
    /// console can read the last state back with or without the service.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(XmlStatus))]
    [KnownType(typeof(PlanStatus))]
    [XmlInclude(typeof(XmlStatus))]
    [XmlInclude(typeof(PlanStatus))]
    [System.Reflection.Obfuscation]
    public class CopyStatus
    {
        /// <summary>
        /// Saves closer together than this are not sent to the service unless the mode changed.
        /// </summary>
        private static readonly TimeSpan ReportInterval = TimeSpan.FromSeconds(1);

        [NonSerialized]
        private DateTime m_lastReport = DateTime.MinValue;
        [NonSerialized]
        private ExecutionStatus m_lastReportedMode = ExecutionStatus.None;
        [NonSerialized]
        private bool m_engineMode;

        /// <summary>
        /// Raised after every save of any status of this process.
        /// </summary>
        public static event EventHandler StatusUpdated;

        public CopyStatus()
        {
            Mode = ExecutionStatus.None;
            LastRunTime = DateTime.MinValue;
            Description = string.Empty;
            LastFile = string.Empty;
        }

        public CopyStatus(Guid planID) : this()
        {
            PlanID = planID;
            PlanFolder = EngineSettings.DefaultSettingsFolder;
        }

        [DataMember] public Guid PlanID { get; set; }
        [DataMember] public string PlanFolder { get; set; }
        [DataMember] public ExecutionStatus Mode { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public BaseError Error { get; set; }
        [DataMember] public int Progress { get; set; }
        [DataMember] public string LastFile { get; set; }
        [DataMember] public DateTime LastRunTime { get; set; }

        [XmlIgnore]
        [DataMember] public TimeSpan ElapsedTime { get; set; }
        [XmlIgnore]
        [DataMember] public TimeSpan TimeLeft { get; set; }

        /// <summary>XML form of ElapsedTime (TimeSpan has no XML form of its own).</summary>
        [XmlElement("ElapsedTime")]
        public long ElapsedTimeTicks { get { return ElapsedTime.Ticks; } set { ElapsedTime = new TimeSpan(value); } }

        /// <summary>XML form of TimeLeft.</summary>
        [XmlElement("TimeLeft")]
        public long TimeLeftTicks { get { return TimeLeft.Ticks; } set { TimeLeft = new TimeSpan(value); } }

        [DataMember] public int FileCount { get; set; }
        [DataMember] public long DataSize { get; set; }
        [DataMember] public int ScannedFileCount { get; set; }
        [DataMember] public long ScannedFileSize { get; set; }
        [DataMember] public int UploadedFileCount { get; set; }
        [DataMember] public long UploadedFileSize { get; set; }
        [DataMember] public int FailedFileCount { get; set; }
        [DataMember] public int DeletedFileCount { get; set; }
        [DataMember] public int FilesToDeleteCount { get; set; }
        [DataMember] public int ExistingFilesSkipCount { get; set; }
        [DataMember] public int FilesInProgress { get; set; }
        [DataMember] public int UploadedDatabaseCount { get; set; }

        /// <summary>
        /// Bytes per second over the elapsed time of the run; 0 before a second has passed.
        /// </summary>
        public long Speed
        {
            get
            {
                double seconds = ElapsedTime.TotalSeconds;
                return seconds >= 1 ? (long)(UploadedFileSize / seconds) : 0;
            }
        }

        /// <summary>
        /// True while the mode is a stage of a run rather than a result or no run at all.
        /// </summary>
        public bool IsRunning
        {
            get { return IsRunningMode(Mode); }
        }

        public static bool IsRunningMode(ExecutionStatus mode)
        {
            switch (mode)
            {
                case ExecutionStatus.None:
                case ExecutionStatus.NeverRan:
                case ExecutionStatus.Disabled:
                case ExecutionStatus.Paused:
                case ExecutionStatus.Success:
                case ExecutionStatus.Ok:
                case ExecutionStatus.Warning:
                case ExecutionStatus.FinishWithError:
                case ExecutionStatus.Failed:
                case ExecutionStatus.BackupError:
                case ExecutionStatus.Failed_REST_ERROR:
                case ExecutionStatus.ErrorInterrupted:
                case ExecutionStatus.Interrupted:
                case ExecutionStatus.InterruptedBySchedule:
                case ExecutionStatus.Aborted:
                case ExecutionStatus.NotExistOnTheStorage:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Text of the last error, empty when the run had none.
        /// </summary>
        public string LastRunResult
        {
            get { return Error == null || Error.Message == null ? string.Empty : Error.Message; }
        }

        /// <summary>
        /// Text of the current stage.
        /// </summary>
        public string CurrentStatus
        {
            get { return Description ?? string.Empty; }
        }

        /// <summary>
        /// Marks this status as the one of the running worker: the run starts now, and from now on
        /// each save also updates the elapsed time.
        /// </summary>
        public void SetEngineMode()
        {
            m_engineMode = true;
            LastRunTime = DateTime.Now;
            ElapsedTime = TimeSpan.Zero;
            if (string.IsNullOrEmpty(PlanFolder))
                PlanFolder = EngineSettings.DefaultSettingsFolder;
        }

        public void Save(ExecutionStatus mode)
        {
            Mode = mode;
            Save();
        }

        /// <summary>
        /// Saves at most once a second, or at once when the mode changed since the last save.
        /// </summary>
        public virtual void Save()
        {
            SaveCore(false);
        }

        /// <summary>
        /// Saves whatever time passed since the last save.
        /// </summary>
        public void SaveAlways()
        {
            SaveCore(true);
        }

        private void SaveCore(bool always)
        {
            if (m_engineMode && LastRunTime != DateTime.MinValue)
                ElapsedTime = DateTime.Now - LastRunTime;

            DateTime now = DateTime.Now;
            if (always || Mode != m_lastReportedMode || now - m_lastReport >= ReportInterval)
            {
                m_lastReport = now;
                m_lastReportedMode = Mode;
                var xmlStatus = this as XmlStatus;
                if (xmlStatus != null)
                {
                    try
                    {
                        ServiceEventHub.ReportStatus(xmlStatus);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2("Status could not be sent to the service", ex);
                    }
                }
                if (PlanID != Guid.Empty)
                    WriteStatusFile();
            }

            var handler = StatusUpdated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The file beside the plan's log that PlanRepository removes with the plan.
        /// </summary>
        public static string GetStatusFilePath(Guid planID)
        {
            return PlanRepository.GetLogFilePath(planID.ToString()) + TorbeRo.Backup.Engine.Properties.Resources.StatusFileExtension;
        }

        private void WriteStatusFile()
        {
            try
            {
                string path = GetStatusFilePath(PlanID);
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                var serializer = new XmlSerializer(typeof(CopyStatus));
                string temp = path + ".tmp";
                using (var stream = new FileStream(temp, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    serializer.Serialize(stream, this);
                }
                if (File.Exists(path))
                    File.Delete(path);
                File.Move(temp, path);
            }
            catch (Exception ex)
            {
                Log2.Error2("Status file could not be written", ex);
            }
        }

        /// <summary>
        /// The status last written for the plan, or null when there is none or it can't be read.
        /// </summary>
        public static XmlStatus ReadStatusFile(Guid planID)
        {
            try
            {
                string path = GetStatusFilePath(planID);
                if (!File.Exists(path))
                    return null;
                var serializer = new XmlSerializer(typeof(CopyStatus));
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    return serializer.Deserialize(stream) as XmlStatus;
                }
            }
            catch (Exception ex)
            {
                Log2.Error2("Status file could not be read", ex);
                return null;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1}% {2}", Mode, Progress, Description);
        }
    }

    /// <summary>
    /// The status as it travels to and from the scheduler service.
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Reflection.Obfuscation]
    public class XmlStatus : CopyStatus
    {
        public XmlStatus()
        {
        }

        public XmlStatus(Guid planID) : base(planID)
        {
        }
    }

    /// <summary>
    /// The status of a running plan with the totals of all its cycles: an instant (real-time) plan
    /// runs many cycles in one process, and the totals add each cycle's counters.
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Reflection.Obfuscation]
    public class PlanStatus : XmlStatus
    {
        public PlanStatus()
        {
        }

        public PlanStatus(Guid planID) : base(planID)
        {
        }

        /// <summary>The scan of the run has finished; until then the file count still grows.</summary>
        [DataMember] public bool SearchFinished { get; set; }
        [DataMember] public int TotalFileCount { get; set; }
        [DataMember] public long TotalDataSize { get; set; }
        [DataMember] public int TotalScannedFileCount { get; set; }
        [DataMember] public long TotalScannedFileSize { get; set; }
        [DataMember] public int TotalUploadedFileCount { get; set; }
        [DataMember] public long TotalUploadedFileSize { get; set; }
        [DataMember] public int TotalFailedFileCount { get; set; }
        [DataMember] public int TotalDeletedFileCount { get; set; }
        [DataMember] public int TotalFilesToDeleteCount { get; set; }

        /// <summary>
        /// Counts one more uploaded file of the given size.
        /// </summary>
        public void UploadedFileCountIncrement(long size)
        {
            UploadedFileCount++;
            UploadedFileSize += size;
        }

        /// <summary>
        /// Adds the counters of the current cycle to the totals.
        /// </summary>
        public void UpdateTotalCounters()
        {
            TotalFileCount += FileCount;
            TotalDataSize += DataSize;
            TotalScannedFileCount += ScannedFileCount;
            TotalScannedFileSize += ScannedFileSize;
            TotalUploadedFileCount += UploadedFileCount;
            TotalUploadedFileSize += UploadedFileSize;
            TotalFailedFileCount += FailedFileCount;
            TotalDeletedFileCount += DeletedFileCount;
            TotalFilesToDeleteCount += FilesToDeleteCount;
        }

        /// <summary>
        /// Zeroes the counters of the current cycle before the next one.
        /// </summary>
        public void ClearCurrentCounters()
        {
            FileCount = 0;
            DataSize = 0;
            ScannedFileCount = 0;
            ScannedFileSize = 0;
            UploadedFileCount = 0;
            UploadedFileSize = 0;
            FailedFileCount = 0;
            DeletedFileCount = 0;
            FilesToDeleteCount = 0;
            ExistingFilesSkipCount = 0;
            FilesInProgress = 0;
            UploadedDatabaseCount = 0;
        }

        public void ClearTotalCounters()
        {
            TotalFileCount = 0;
            TotalDataSize = 0;
            TotalScannedFileCount = 0;
            TotalScannedFileSize = 0;
            TotalUploadedFileCount = 0;
            TotalUploadedFileSize = 0;
            TotalFailedFileCount = 0;
            TotalDeletedFileCount = 0;
            TotalFilesToDeleteCount = 0;
        }
    }
}
