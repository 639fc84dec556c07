using System;

using TorbeRo.Backup.API.Utils;
using TorbeRo.Backup.Engine.Plan;
using PlanStatusEnum = TorbeRo.Backup.Engine.Status.ExecutionStatus;

namespace TorbeRo.Backup.API {

    /// <summary>
    /// Bind status values to API enums
    /// </summary>

    public class PlanStatus {
        /// <summary>
        /// Holds the plan, not its status, because plan.Status may be null or replaced between
        /// reads.
        /// </summary>
        private Plan plan;
        internal PlanStatus(Plan plan) {
            this.plan = plan;
        }
        #region API Members

        /// <summary>
        /// Last plan run result
        /// </summary>
        public EnumLastRunResult LastRunResult {
            get {
                // Every property guards against a null status; the plan may not have run yet.
                if (plan.Status == null) {
                    return EnumLastRunResult.Unknown;
                }

                // Modes not listed here fall through to Running.
                switch (plan.Status.Mode) {
                    case PlanStatusEnum.Success:
                        return EnumLastRunResult.Success;
                    case PlanStatusEnum.InterruptedBySchedule:
                        return EnumLastRunResult.InterruptedBySchedule;
                    case PlanStatusEnum.Interrupted:
                    case PlanStatusEnum.ErrorInterrupted:
                        // Both ordinary and error interruptions are reported as InterruptedByUser.
                        return EnumLastRunResult.InterruptedByUser;
                    case PlanStatusEnum.Paused:
                        return EnumLastRunResult.Paused;
                    case PlanStatusEnum.Fail:
                        return EnumLastRunResult.Failed;
                    case PlanStatusEnum.Warnings:
                        return EnumLastRunResult.Warning;
                }

                // Any other mode, such as a progress stage, is treated as a run still under way.
                return EnumLastRunResult.Running;
            }
        }

        /// <summary>
        /// Last plan run result description, such as error or warning. Empty string if neither error nor warning occur during plan run
        /// </summary>
        public string LastRunResultDescription {
            get {
                if (plan.Status == null) {
                    return string.Empty;
                }

                return plan.Status.LastRunResult;
            }
        }

        /// <summary>
        /// Current run status
        /// </summary>
        public EnumCurrentStatus CurrentStatus {
            get {
                if (plan.Status == null) {
                    return EnumCurrentStatus.NotStarted;
                }

                // Analysis, initialization and pre or post backup stages are all shown as
                // SearchingForModifiedFiles.
                switch (plan.Status.Mode) {
                    case PlanStatusEnum.InProgress:
                        return EnumCurrentStatus.Running;
                    case PlanStatusEnum.Analyze:
                    case PlanStatusEnum.Initialization:
                    case PlanStatusEnum.PreBackup:
                    case PlanStatusEnum.PostBackup:
                        return EnumCurrentStatus.SearchingForModifiedFiles;
                    case PlanStatusEnum.Purging:
                        return EnumCurrentStatus.PurgingFiles;
                    case PlanStatusEnum.Paused:
                        return EnumCurrentStatus.Paused;
                    // Purged is reported as Running, not as PurgingFiles.
                    case PlanStatusEnum.Purged:
                        return EnumCurrentStatus.Running;
                }

                // Success, failure and other finished modes all map to NotStarted.
                return EnumCurrentStatus.NotStarted;
            }
        }

        /// <summary>
        /// Current run status description
        /// </summary>
        public string CurrentStatusDescription {
            get {
                if (plan.Status == null) {
                    return string.Empty;
                }

                return plan.Status.CurrentStatus;
            }
        }

        /// <summary>
        /// Last run time
        /// </summary>
        public DateTime LastRunTime {
            get {
                if (plan.Status == null) {
                    // MaxValue, not MinValue, marks a plan that has no status.
                    return DateTime.MaxValue;
                }

                return plan.Status.LastRunTime;
            }
        }

        /// <summary>
        /// Deleted file count
        /// </summary>
        public int DeletedFileCount {
            get {
                // Deletion counts exist only on the engine PlanStatus subtype; other status types
                // report 0.
                if (plan.Status == null || !(plan.Status is TorbeRo.Backup.Engine.Status.PlanStatus)) {
                    return 0;
                }

                return ((TorbeRo.Backup.Engine.Status.PlanStatus)plan.Status).DeletedFileCount;
            }
        }

        /// <summary>
        /// Count of purged files
        /// </summary>
        public int TotalFilesToDeleteCount {
            get {
                if (plan.Status == null || !(plan.Status is TorbeRo.Backup.Engine.Status.PlanStatus)) {
                    return 0;
                }

                return ((TorbeRo.Backup.Engine.Status.PlanStatus)plan.Status).FilesToDeleteCount;
            }
        }

        /// <summary>
        /// Size of the data to backup
        /// </summary>
        public long DataSize {
            get {
                if (plan.Status == null) {
                    return 0;
                }

                return plan.Status.DataSize;
            }
        }

        /// <summary>
        /// Elapsed time since run start
        /// </summary>
        public virtual TimeSpan ElapsedTime {
            get {
                if (plan.Status == null) {
                    return TimeSpan.Zero;
                }

                return plan.Status.ElapsedTime;
            }
        }

        /// <summary>
        /// Time until backup completion
        /// </summary>
        public TimeSpan TimeLeft {
            get {
                if (plan.Status == null) {
                    return TimeSpan.Zero;
                }

                return plan.Status.TimeLeft;
            }
        }

        /// <summary>
        /// Processed files percentage
        /// </summary>
        public int Progress {
            get {
                if (plan.Status == null) {
                    return 0;
                }

                return plan.Status.Progress;
            }
        }

        /// <summary>
        /// Count of uploaded files
        /// </summary>
        public int UploadedFileCount {
            get {
                if (plan.Status == null) {
                    return 0;
                }

                return plan.Status.UploadedFileCount;
            }
        }

        /// <summary>
        /// Total files count to process according to Plan
        /// </summary>
        public int TotalFileCount {
            get {
                if (plan.Status == null) {
                    return 0;
                }

                return plan.Status.FileCount;
            }
        }

        /// <summary>
        /// Failed due to IO or cloud errors files count
        /// </summary>
        public int FailedFileCount {
            get {
                if (plan.Status == null) {
                    return 0;
                }

                return plan.Status.FailedFileCount;
            }
        }

        /// <summary>
        /// Processing speed in KB/s
        /// </summary>
        public long Speed {
            get {
                if (plan.Status == null) {
                    return 0;
                }

                return plan.Status.Speed;
            }
        }

        /// <summary>
        /// Last uploaded file name
        /// </summary>
        public string LastFile {
            get {
                if (plan.Status == null) {
                    return string.Empty;
                }

                return plan.Status.LastFile;
            }
        }

        /// <summary>
        /// Currently backed up files count
        /// </summary>
        public int FilesInProgress {
            get {
                if (plan.Status == null) {
                    return 0;
                }

                return plan.Status.FilesInProgress;
            }
        }

        /// <summary>
        /// Number of files that were skipped since they already exist in the Cloud (for "Existing files" behavior option)
        /// </summary>
        public int ExistingFilesSkipCount {
            get {
                if (plan.Status == null) {
                    return 0;
                }

                return plan.Status.ExistingFilesSkipCount;
            }
        }

        /// <summary>
        /// Is Plan currently running
        /// </summary>
        public bool IsRunning {
            get {
                if (plan.Status == null) {
                    return false;
                }

                return plan.Status.IsRunning;
            }
        }

        #endregion
    }
}
