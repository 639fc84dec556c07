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
                var status = plan.Status;
                // Every property guards against a null status; the plan may not have run yet.
                if (status == null) {
                    return EnumLastRunResult.Unknown;
                }

                // Modes not listed here fall through to Running.
                switch (status.Mode) {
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
                var status = plan.Status;
                if (status == null) {
                    return string.Empty;
                }

                return status.LastRunResult;
            }
        }

        /// <summary>
        /// Current run status
        /// </summary>
        public EnumCurrentStatus CurrentStatus {
            get {
                var status = plan.Status;
                if (status == null) {
                    return EnumCurrentStatus.NotStarted;
                }

                // Analysis, initialization and pre or post backup stages are all shown as
                // SearchingForModifiedFiles.
                switch (status.Mode) {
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
                var status = plan.Status;
                if (status == null) {
                    return string.Empty;
                }

                return status.CurrentStatus;
            }
        }

        /// <summary>
        /// Last run time
        /// </summary>
        public DateTime LastRunTime {
            get {
                var status = plan.Status;
                if (status == null) {
                    // MaxValue, not MinValue, marks a plan that has no status.
                    return DateTime.MaxValue;
                }

                return status.LastRunTime;
            }
        }

        /// <summary>
        /// Deleted file count
        /// </summary>
        public int DeletedFileCount {
            get {
                var status = plan.Status;
                // Deletion counts exist only on the engine PlanStatus subtype; other status types
                // report 0.
                if (status == null || !(status is TorbeRo.Backup.Engine.Status.PlanStatus)) {
                    return 0;
                }

                return ((TorbeRo.Backup.Engine.Status.PlanStatus)status).DeletedFileCount;
            }
        }

        /// <summary>
        /// Count of purged files
        /// </summary>
        public int TotalFilesToDeleteCount {
            get {
                var status = plan.Status;
                if (status == null || !(status is TorbeRo.Backup.Engine.Status.PlanStatus)) {
                    return 0;
                }

                return ((TorbeRo.Backup.Engine.Status.PlanStatus)status).FilesToDeleteCount;
            }
        }

        /// <summary>
        /// Size of the data to backup
        /// </summary>
        public long DataSize {
            get {
                var status = plan.Status;
                if (status == null) {
                    return 0;
                }

                return status.DataSize;
            }
        }

        /// <summary>
        /// Elapsed time since run start
        /// </summary>
        public virtual TimeSpan ElapsedTime {
            get {
                var status = plan.Status;
                if (status == null) {
                    return TimeSpan.Zero;
                }

                return status.ElapsedTime;
            }
        }

        /// <summary>
        /// Time until backup completion
        /// </summary>
        public TimeSpan TimeLeft {
            get {
                var status = plan.Status;
                if (status == null) {
                    return TimeSpan.Zero;
                }

                return status.TimeLeft;
            }
        }

        /// <summary>
        /// Processed files percentage
        /// </summary>
        public int Progress {
            get {
                var status = plan.Status;
                if (status == null) {
                    return 0;
                }

                return status.Progress;
            }
        }

        /// <summary>
        /// Count of uploaded files
        /// </summary>
        public int UploadedFileCount {
            get {
                var status = plan.Status;
                if (status == null) {
                    return 0;
                }

                return status.UploadedFileCount;
            }
        }

        /// <summary>
        /// Total files count to process according to Plan
        /// </summary>
        public int TotalFileCount {
            get {
                var status = plan.Status;
                if (status == null) {
                    return 0;
                }

                return status.FileCount;
            }
        }

        /// <summary>
        /// Failed due to IO or cloud errors files count
        /// </summary>
        public int FailedFileCount {
            get {
                var status = plan.Status;
                if (status == null) {
                    return 0;
                }

                return status.FailedFileCount;
            }
        }

        /// <summary>
        /// Processing speed in KB/s
        /// </summary>
        public long Speed {
            get {
                var status = plan.Status;
                if (status == null) {
                    return 0;
                }

                return status.Speed;
            }
        }

        /// <summary>
        /// Last uploaded file name
        /// </summary>
        public string LastFile {
            get {
                var status = plan.Status;
                if (status == null) {
                    return string.Empty;
                }

                return status.LastFile;
            }
        }

        /// <summary>
        /// Currently backed up files count
        /// </summary>
        public int FilesInProgress {
            get {
                var status = plan.Status;
                if (status == null) {
                    return 0;
                }

                return status.FilesInProgress;
            }
        }

        /// <summary>
        /// Number of files that were skipped since they already exist in the Cloud (for "Existing files" behavior option)
        /// </summary>
        public int ExistingFilesSkipCount {
            get {
                var status = plan.Status;
                if (status == null) {
                    return 0;
                }

                return status.ExistingFilesSkipCount;
            }
        }

        /// <summary>
        /// Is Plan currently running
        /// </summary>
        public bool IsRunning {
            get {
                var status = plan.Status;
                if (status == null) {
                    return false;
                }

                return status.IsRunning;
            }
        }

        #endregion
    }
}
