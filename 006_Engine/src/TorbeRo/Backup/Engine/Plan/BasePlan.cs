using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Base;

namespace TorbeRo.Backup.Engine.Plan
{
    /// <summary>
    /// Change of the plan list reported by PlanRepository. The console names the same actions Add,
    /// Remove and Change.
    /// </summary>
    public enum EnumPlanAction
    {
        Added,
        Removed,
        Changed,
        Add = Added,
        Remove = Removed,
        Change = Changed,
        Modify
    }

    /// <summary>
    /// A plan: what runs, on which account, when, with which notification. It is stored as one XML
    /// file per plan in the settings folder; the scheduler starts a run as one worker process per
    /// run (Start), and the consoles start and stop runs through the scheduler's plan flags.
    /// </summary>
    [Serializable]
    [Obfuscation]
    [XmlInclude(typeof(Plan))]
    [XmlInclude(typeof(BaseCloudBackupPlan))]
    [XmlInclude(typeof(CloudBackupPlan))]
    [XmlInclude(typeof(Cloud2CloudBackupPlan))]
    [XmlInclude(typeof(BackupDatabasePlan))]
    [XmlInclude(typeof(BackupExchangePlan))]
    [XmlInclude(typeof(BackupSystemImagePlan))]
    [XmlInclude(typeof(BackupVirtualMachinesESXiPlan))]
    [XmlInclude(typeof(RestorePlan))]
    [XmlInclude(typeof(RestoreDatabasePlan))]
    [XmlInclude(typeof(RestoreDatabaseFilesPlan))]
    [XmlInclude(typeof(RestoreVirtualMachinesESXiPlan))]
    public abstract class BasePlan
    {
        /// <summary>Worker switch: run a full backup.</summary>
        public const string FullParameterSwitch = "-full";
        /// <summary>Worker switch: restore the files that failed in the last run.</summary>
        public const string RestartFailedSwitch = "-restartfailed";
        /// <summary>Worker switch: differential database backup.</summary>
        public const string DiffBackupSwitch = "-diff";
        /// <summary>Worker switch: transaction log backup.</summary>
        public const string TLogBackupSwitch = "-tlog";

        private static XmlSerializer s_serializer;

        private string m_encryptionPasswordEncrypted;
        private string m_encryptionPassword;

        protected BasePlan()
        {
            ID = Guid.NewGuid();
            Name = string.Empty;
            Schedule = new ScheduleSettings();
            Notification = new NotificationSettings();
            WindowsEventLogNotification = new WindowsEventLogNotificationSettings();
            Actions = new Actions();
        }

        public Guid ID { get; set; }

        public string Name { get; set; }

        /// <summary>The account the plan stores to (BaseConnection.ID).</summary>
        public Guid ConnectionID { get; set; }

        public ScheduleSettings Schedule { get; set; }

        public NotificationSettings Notification { get; set; }

        public WindowsEventLogNotificationSettings WindowsEventLogNotification { get; set; }

        public Actions Actions { get; set; }

        /// <summary>Keep a copy of the plan on the storage too.</summary>
        public bool SavePlanInCloud { get; set; }

        /// <summary>Bring the account's history database up to date with the storage before the run.</summary>
        public bool SyncBeforeRun { get; set; }

        /// <summary>Run a run that the schedule missed while the scheduler was not running.</summary>
        public bool ForceMissedSchedule { get; set; }

        /// <summary>State of the last or current run; not stored in the plan file.</summary>
        [XmlIgnore]
        public XmlStatus Status { get; set; }

        public virtual bool UseEncryption { get; set; }

        [XmlIgnore]
        public string EncryptionPassword
        {
            get
            {
                if (m_encryptionPassword == null)
                {
                    try
                    {
                        m_encryptionPassword = string.IsNullOrEmpty(m_encryptionPasswordEncrypted)
                            ? string.Empty
                            : StringEncryptor.Decrypt(m_encryptionPasswordEncrypted);
                    }
                    catch
                    {
                        m_encryptionPassword = string.Empty;
                    }
                }
                return m_encryptionPassword;
            }
            set
            {
                m_encryptionPassword = value;
                m_encryptionPasswordEncrypted = null;
            }
        }

        /// <summary>The encryption password as the plan file stores it.</summary>
        [XmlElement("EncryptionPassword")]
        public string EncryptionPasswordEncrypted
        {
            get
            {
                if (m_encryptionPasswordEncrypted == null && !string.IsNullOrEmpty(m_encryptionPassword))
                    m_encryptionPasswordEncrypted = StringEncryptor.Encrypt(m_encryptionPassword);
                return m_encryptionPasswordEncrypted;
            }
            set
            {
                m_encryptionPasswordEncrypted = value;
                m_encryptionPassword = null;
            }
        }

        /// <summary>Plans that may run while the product is not licensed.</summary>
        [XmlIgnore]
        public virtual bool IsPlanCanBeRunnedWithoutLicense
        {
            get { return false; }
        }

        public event EventHandler<PlanEventArgs> Changed;

        /// <summary>The console's name for Changed.</summary>
        public event EventHandler<PlanEventArgs> PlanChanged { add { Changed += value; } remove { Changed -= value; } }

        public event EventHandler<PlanCopyEventArgs> StatusChanged;

        public abstract BasePlan CreatePlanCopy();

        /// <summary>
        /// Copies the settings of this plan into the given one, all but its ID.
        /// </summary>
        public virtual void CopyTo(BasePlan plan)
        {
            plan.Name = Name;
            plan.ConnectionID = ConnectionID;
            plan.Schedule = Schedule == null ? null : Schedule.Clone();
            plan.Notification = Notification == null ? null : Notification.CreateCopy();
            if (WindowsEventLogNotification != null)
            {
                plan.WindowsEventLogNotification = new WindowsEventLogNotificationSettings
                {
                    SendNotification = WindowsEventLogNotification.SendNotification,
                    OnlyOnFailure = WindowsEventLogNotification.OnlyOnFailure
                };
            }
            if (Actions != null)
            {
                plan.Actions = new Actions
                {
                    Pre = Actions.Pre == null ? null : (BackupActionPre)Actions.Pre.Clone(),
                    Post = Actions.Post == null ? null : (BackupActionPost)Actions.Post.Clone()
                };
            }
            plan.SavePlanInCloud = SavePlanInCloud;
            plan.ForceMissedSchedule = ForceMissedSchedule;
            plan.UseEncryption = UseEncryption;
            plan.EncryptionPassword = EncryptionPassword;
        }

        /// <summary>
        /// The default subject of the plan's e-mail report; restore plans have their own.
        /// </summary>
        public virtual void SetDefaultMessageSubject()
        {
            if (Notification != null)
                Notification.Subject = Name;
        }

        /// <summary>The next scheduled run; DateTime.MinValue for none.</summary>
        public virtual DateTime GetNextRunTime()
        {
            if (Schedule == null)
                return DateTime.MinValue;
            return Schedule.GetNextExecutionTime();
        }

        /// <summary>
        /// The plan's account as the engine settings hold it now; null when it is not defined.
        /// </summary>
        public BaseConnection GetActualConnection()
        {
            return EngineSettings.Instance.GetAccountByID(ConnectionID);
        }

        /// <summary>
        /// The log file of the plan's runs.
        /// </summary>
        public string GetLogFileName()
        {
            return PlanRepository.GetSavePlanPath(this);
        }

        /// <summary>
        /// Name of the lock that a running worker of this plan holds.
        /// </summary>
        public string GetPlanIsRunningMutexPath()
        {
            return PathHelper2.GenerateMutexName(EngineSettings.DefaultSettingsFolder, ID.ToString());
        }

        #region XML

        private static XmlSerializer Serializer
        {
            get
            {
                if (s_serializer == null)
                    s_serializer = new XmlSerializer(typeof(BasePlan));
                return s_serializer;
            }
        }

        public void ToXml(string fileName)
        {
            // The file is held while it is written; the settings folder's watcher waits for it
            // before it reads the plan.
            FileLockHelper.WaitForFile(fileName);
            try
            {
                var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
                using (var writer = XmlWriter.Create(fileName, settings))
                {
                    Serializer.Serialize(writer, this);
                }
            }
            finally
            {
                FileLockHelper.UnlockWaitForFile(fileName);
            }
        }

        public string ToXmlString()
        {
            using (var writer = new StringWriter())
            {
                Serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        public static BasePlan FromXml(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return (BasePlan)Serializer.Deserialize(stream);
            }
        }

        public static BasePlan FromXmlString(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (BasePlan)Serializer.Deserialize(reader);
            }
        }

        #endregion

        #region Status and changes

        /// <summary>
        /// Reads the plan's status from the scheduler, or from the status file of its last run.
        /// </summary>
        public void RefreshStatus()
        {
            XmlStatus status = null;
            try
            {
                status = ServiceEventHub.GetStatus(ID, EngineSettings.DefaultSettingsFolder);
            }
            catch (Exception ex)
            {
                Log2.Error2("Plan status could not be read from the service", ex);
            }
            if (status == null)
                status = CopyStatus.ReadStatusFile(ID);
            if (status != null)
                Status = status;
        }

        /// <summary>
        /// RefreshStatus for the plan as one of the given settings folder (the scheduler serves
        /// several folders).
        /// </summary>
        public void RefreshStatus(string settingsFolder)
        {
            XmlStatus status = null;
            try
            {
                status = ServiceEventHub.GetStatus(ID, settingsFolder);
            }
            catch (Exception ex)
            {
                Log2.Error2("Plan status could not be read from the service", ex);
            }
            if (status == null)
                status = CopyStatus.ReadStatusFile(ID);
            if (status != null)
                Status = status;
        }

        public void OnChanged(EnumPlanAction action)
        {
            var handler = Changed;
            if (handler != null)
                handler(this, new PlanEventArgs(action, this));
        }

        public void OnStatusChanged(CopyStatus status)
        {
            var handler = StatusChanged;
            if (handler != null)
                handler(this, new PlanCopyEventArgs(this, status));
        }

        #endregion

        #region Start and stop

        /// <summary>
        /// Asks the scheduler to start a run (a console's start): the run starts in the scheduler's
        /// worker, under the scheduler's account. Without the plan's account it throws
        /// CredentionalsNotSetException.
        /// </summary>
        public void Start(bool forceFull, bool restartFailed)
        {
            if (GetActualConnection() == null)
                throw new CredentionalsNotSetException();
            var flag = new PlanFlag(ID)
            {
                Start = true,
                ForceFull = forceFull,
                RestartFailed = restartFailed
            };
            ServiceEventHub.ReportPlanFlag(flag);
        }

        /// <summary>
        /// Starts the worker for one run of this plan (the scheduler's start): the worker gets the
        /// plan file, the settings folder and the switches of the run kind.
        /// </summary>
        public Process Start(string settingsFolder, bool restartFailed, PlanRunFlags runMode)
        {
            if (string.IsNullOrEmpty(settingsFolder))
                settingsFolder = EngineSettings.DefaultSettingsFolder;

            string planFile = Path.Combine(settingsFolder, string.Concat(ID, ".", EngineSettings.ProjectFileExtension));

            var arguments = new StringBuilder();
            arguments.Append(Quote(planFile)).Append(' ').Append(Quote(settingsFolder));
            switch (runMode)
            {
                case PlanRunFlags.ForceFullRunCycle:
                    arguments.Append(' ').Append(FullParameterSwitch);
                    break;
                case PlanRunFlags.Differential:
                    arguments.Append(' ').Append(DiffBackupSwitch);
                    break;
                case PlanRunFlags.TransactionLog:
                    arguments.Append(' ').Append(TLogBackupSwitch);
                    break;
            }
            if (restartFailed)
                arguments.Append(' ').Append(RestartFailedSwitch);

            var startInfo = new ProcessStartInfo(GetWorkerPath(), arguments.ToString())
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = Path.GetDirectoryName(GetWorkerPath())
            };
            Log2.InfoFormat2("Starting plan {0}: {1} {2}", ID, startInfo.FileName, startInfo.Arguments);
            return Process.Start(startInfo);
        }

        /// <summary>
        /// The worker executable beside the engine's assembly.
        /// </summary>
        public static string GetWorkerPath()
        {
            string folder = Path.GetDirectoryName(typeof(BasePlan).Assembly.Location);
            return Path.Combine(folder, EngineSettings.ServiceExecutableName);
        }

        private static string Quote(string value)
        {
            return "\"" + value.TrimEnd('\\') + "\"";
        }

        /// <summary>
        /// Asks the running worker of this plan to stop, and the scheduler not to restart it.
        /// </summary>
        public void Stop()
        {
            Stop(EngineSettings.DefaultSettingsFolder, ID, true);
        }

        /// <summary>
        /// Asks the running worker of a plan to stop.
        /// </summary>
        public static void Stop(string settingsFolder, Guid planID, bool noRestart)
        {
            var flag = new PlanFlag(planID)
            {
                PlanFolder = settingsFolder,
                ForceInterrupt = true,
                NoRestart = noRestart
            };
            ServiceEventHub.ReportPlanFlag(flag);
        }

        /// <summary>
        /// Asks the running worker of this plan to pause.
        /// </summary>
        public void Pause()
        {
            var flag = new PlanFlag(ID)
            {
                PlanFolder = EngineSettings.DefaultSettingsFolder,
                Paused = true
            };
            ServiceEventHub.ReportPlanFlag(flag);
        }

        /// <summary>
        /// Stops the run of the given worker process because its time ran out; a run of another
        /// process (a later run) is left alone.
        /// </summary>
        public void StopBySchedule(string settingsFolder, int processId)
        {
            if (processId != 0)
            {
                try
                {
                    using (var process = Process.GetProcessById(processId))
                    {
                        if (process.HasExited)
                            return;
                    }
                }
                catch (ArgumentException)
                {
                    // The process is gone: the run ended by itself.
                    return;
                }
            }
            var flag = new PlanFlag(ID)
            {
                PlanFolder = settingsFolder,
                InterruptBySchedule = true
            };
            ServiceEventHub.ReportPlanFlag(flag);
        }

        #endregion

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, ID);
        }
    }
}
