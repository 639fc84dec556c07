/*
 * Builds a diagnostic bundle describing the backup engine and, if asked, sends it with a support
 * request. WriteReport collects log file paths and writes a plain-text report on settings, drives,
 * accounts, license, database, plans and recent runs into a temporary file. It then zips that file
 * with the logs, crash dumps and secret-redacted copies of the plan and engine settings, and
 * deletes its temporaries. Submit calls WriteReport through CreateReport when logs are included,
 * encodes the archive as Base64 and passes it with the contact fields to the report web service.
 * SendInBackground runs Submit on a BackgroundWorker and raises Completed with success, failure or
 * cancellation. A shared cancellation flag set by Cancel is polled between steps, so cancelling
 * takes effect only at the next check.
 */
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Text;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.PlanHistory;
using static TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Backup.Product;
using TorbeRo.Base;
using TorbeRo.Client.Options;

/// <summary>
/// Callers set the contact properties and IncludeLogFile before Send or SendInBackground; one
/// instance keeps its service proxy across submissions.
/// </summary>
public class ReportSubmitter
{

    /// <summary>
    /// Created on the first Submit and reused by later submissions on the same instance.
    /// </summary>
    private ReportIssue m_ReportIssueService;

    #region Completed

    /// <summary>
    /// Written by Cancel, possibly from another thread, and read by the worker between report
    /// steps. SendInBackground clears it so an earlier cancel does not stop a new run, but Submit
    /// called directly does not clear it.
    /// </summary>
    private bool m_IsCanceled = false;

    /// <summary>
    /// Outcome of one background submission: the parameterless constructor marks success, while the
    /// exception constructor leaves Succeeded false.
    /// </summary>
    public class CompletedEventArgs : EventArgs
    {

        #region Properties

        private Exception m_Error;

        public Exception Error
        {
            get
            {
                return m_Error;
            }
            private set
            {
                m_Error = value;
            }
        }

        private bool m_Succeeded;

        public bool Succeeded
        {
            get
            {
                return m_Succeeded;
            }
            private set
            {
                m_Succeeded = value;
            }
        }
        private bool m_Cancelled;

        public bool Cancelled
        {
            get
            {
                return m_Cancelled;
            }
            private set
            {
                m_Cancelled = value;
            }
        }

        #endregion

        public CompletedEventArgs(Exception error)
        {
            Error = error;
            // The is test also matches types derived from OperationCanceledException, and every
            // other exception leaves Cancelled false.
            if (error is OperationCanceledException)
            {
                Cancelled = true;
            }
        }

        public CompletedEventArgs()
        {
            Error = null;
            Succeeded = true;
        }

        /// <summary>
        /// Returns the same value as Error, which is null after a successful run.
        /// </summary>
        public Exception GetError() => Error;
    }

    /// <summary>
    /// Raised once per SendInBackground run, from the worker's completion callback, after Submit
    /// returns or throws.
    /// </summary>
    public event EventHandler<CompletedEventArgs> Completed;

    #endregion

    /// <summary>
    /// When false, Submit sends no attachment and never calls WriteReport.
    /// </summary>
    private bool m_IncludeLogFile;

    public bool IncludeLogFile
    {
        get
        {
            return m_IncludeLogFile;
        }
        set
        {
            m_IncludeLogFile = value;
        }
    }

    private string m_Email;

    public string Email
    {
        get
        {
            return m_Email;
        }
        set
        {
            m_Email = value;
        }
    }

    private string m_Name;

    public string Name
    {
        get
        {
            return m_Name;
        }
        set
        {
            m_Name = value;
        }
    }

    private string m_Company;

    public string Company
    {
        get
        {
            return m_Company;
        }
        set
        {
            m_Company = value;
        }
    }

    private bool m_Anonymous;

    /// <summary>
    /// Passed to the service unchanged alongside Email, Name and Company; this class does not blank
    /// the contact fields itself.
    /// </summary>
    public bool Anonymous
    {
        get
        {
            return m_Anonymous;
        }
        set
        {
            m_Anonymous = value;
        }
    }

    /// <summary>
    /// Each call creates a new worker, so two calls run two submissions at once that share the same
    /// cancel flag and service proxy.
    /// </summary>
    public void SendInBackground()
    {
        m_IsCanceled = false;
        BackgroundWorker bg = new BackgroundWorker();
        bg.DoWork += new DoWorkEventHandler(BackgroundWorkerDoWork);
        bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerRunWorkerCompleted);
        bg.RunWorkerAsync();
    }

    /// <summary>
    /// Only sets the flag. The running step finishes, then WriteReport returns false or Submit
    /// throws OperationCanceledException at the next check.
    /// </summary>
    public void Cancel()
    {
        m_IsCanceled = true;
    }
    /// <summary>
    /// Passes the empty Guid, which the plan filter in WriteReport treats as every plan. Returns
    /// false if cancelled and true once the archive is saved.
    /// </summary>
    public bool CreateReport(string logFileName)
    {
        return WriteReport(logFileName, Guid.Empty);
    }

    /// <summary>
    /// Returns time span formatted to send in log file.
    /// </summary>
    /// <param name="timeSpan">A __System.TimeSpan__ value containing the difference between two dates.</param>
    public static string FormatDuration(TimeSpan timeSpan)
    {
        // For example, 2 days 3 hours uses the several-day format, 1 day 0:05:00 uses the one-day
        // format, and 5:04:03 falls through to the hours format. A negative span also lands there,
        // because its Days is not positive.
        if (timeSpan.Days > 1)
        {
            return String.Format(ResourcesEngine.BackupReportCommon.TimeFormatForSeveralDays, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        if (timeSpan.Days == 1)
        {
            return String.Format(ResourcesEngine.BackupReportCommon.TimeFormatForOneDay, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        // Display in Hour:Minutes:Seconds format:
        return String.Format(ResourcesEngine.BackupReportCommon.TimeFormat, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <param name="planID">Specified Guid to include log file only specified plan instead of all plans</param>
    public bool WriteReport(string logFileName, Guid planID)
    {
        TordaFenLogger.SaveInMemoryEvents();
        // An old archive at the target path is removed first, so a run cancelled at any later
        // check leaves no stale archive there.
        if (FileHelper.CheckIfFileExists(logFileName))
        {
            System.IO.File.Delete(logFileName);
        }
        // A set, so a path added twice is zipped once; plan logs join it after the text report is
        // written.
        var files = new HashSet<string>();
        if (FileHelper.CheckIfFileExists(EngineSettings.Instance.LogFileName))
        {
            files.Add(EngineSettings.Instance.LogFileName);
        }

        // Nothing has been written at this point, so returning false here leaves no output at all.
        if (m_IsCanceled)
        {
            return false;
        }

        // Each log is also looked for under the same name with the logger suffix appended.
        if (FileHelper.CheckIfFileExists(EngineSettings.Instance.LogFileName + ResourcesLogger.LogFileNameSuffix))
        {
            files.Add(EngineSettings.Instance.LogFileName + ResourcesLogger.LogFileNameSuffix);
        }

        if (m_IsCanceled)
        {
            return false;
        }

        if (FileHelper.CheckIfFileExists(EngineSettings.TaskSchedulerLogFileName + ResourcesLogger.LogFileNameSuffix))
        {
            files.Add(EngineSettings.TaskSchedulerLogFileName + ResourcesLogger.LogFileNameSuffix);
        }

        if (m_IsCanceled)
        {
            return false;
        }

        // Like every path in this set, it is zipped later only if it was written in the last 7
        // days.
        if (FileHelper.CheckIfFileExists(SettingsManager.GetServiceSettingsPath()))
        {
            files.Add(SettingsManager.GetServiceSettingsPath());
        }

        if (m_IsCanceled)
        {
            return false;
        }

        // Everything up to the end of this try builds plain text. An exception escaping the inner
        // catches is logged at the outer catch, and the partial text is still written and zipped.
        var report = new StringBuilder();
        try
        {
            report.AppendLine(ResourcesEngine.BackupReportCommon.VersionInfo);

            if (m_IsCanceled)
            {
                return false;
            }

            report.AppendFormat(ResourcesEngine.BackupReportCommon.ProductName, EngineSettings.ProductName);
            report.AppendLine();
            report.AppendFormat(ResourcesEngine.BackupReportCommon.EngineVersion, EngineSettings.GetEngineVersion());
            report.AppendLine();
            report.AppendFormat(ResourcesEngine.BackupReportCommon.ProductType, CalneLixConfig.ProductType);
            report.AppendLine();
            report.AppendLine();
            report.AppendLine(ResourcesEngine.BackupReportCommon.AppSettings);
            report.AppendFormat(ResourcesEngine.BackupReportCommon.SimultaneousTransfers, EngineSettings.Instance.RealSimultaneousTransfers);
            // More than 10 simultaneous transfers gets the not-recommended marker after the value.
            if (EngineSettings.Instance.RealSimultaneousTransfers > 10)
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.NotRecommended);
            }

            report.AppendLine();

            // Limits are multiplied by 1024 before FormatByteSize, so a stored 512 is shown as
            // 524288 bytes. Any enabled limit is marked not recommended.
            report.AppendFormat(ResourcesEngine.BackupReportCommon.BandwidthLimit,
                EngineSettings.Instance.Bandwidth.BandwidthLimitEnabled
                    ? BackupConvert.FormatByteSize(EngineSettings.Instance.Bandwidth.BandwidthLimit * 1024) + ResourcesEngine.BackupReportCommon.PerSecond
                    : ResourcesEngine.BackupReportCommon.Unlimited);
            if (EngineSettings.Instance.Bandwidth.BandwidthLimitEnabled)
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.NotRecommended);
            }

            report.AppendLine();

            report.AppendFormat(ResourcesEngine.BackupReportCommon.BandwidthScheduleLimit);

            // Finds the smallest enabled limit across schedule entries, with long.MaxValue meaning
            // none found. With entries limiting 200 and 100, 100 * 1024 = 102400 bytes is printed.
            // If no entry enables a limit, only the not-recommended marker follows the label.
            if (EngineSettings.Instance.UseBandwidthSchedule && EngineSettings.Instance.BandwidthSchedule.Count > 0)
            {
                long minLimit = long.MaxValue;
                long minLocalLimit = long.MaxValue;
                foreach (BandwidthSchedule bandwidthSchedule in EngineSettings.Instance.BandwidthSchedule)
                {
                    if (bandwidthSchedule.Bandwidth.BandwidthLimitEnabled && bandwidthSchedule.Bandwidth.BandwidthLimit < minLimit)
                    {
                        minLimit = bandwidthSchedule.Bandwidth.BandwidthLimit;
                    }

                    if (bandwidthSchedule.Bandwidth.BandwidthLocalLimitEnabled && bandwidthSchedule.Bandwidth.BandwidthLocalLimit < minLocalLimit)
                    {
                        minLocalLimit = bandwidthSchedule.Bandwidth.BandwidthLocalLimit;
                    }
                }

                if (minLimit < long.MaxValue)
                {
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.BandwidthScheduleMin, BackupConvert.FormatByteSize(minLimit * 1024));
                }
                if (minLocalLimit < long.MaxValue)
                {
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.BandwidthScheduleMinLocal, BackupConvert.FormatByteSize(minLocalLimit * 1024));
                }
                report.AppendFormat(ResourcesEngine.BackupReportCommon.NotRecommended);
            }
            else
            {
                report.Append(ResourcesEngine.BackupReportCommon.BandwidthScheduleUnlimited);
            }

            report.AppendLine();

            report.AppendFormat(ResourcesEngine.BackupReportCommon.BandwidthLocalLimit, EngineSettings.Instance.Bandwidth.BandwidthLocalLimitEnabled
            ? BackupConvert.FormatByteSize(EngineSettings.Instance.Bandwidth.BandwidthLocalLimit * 1024) + ResourcesEngine.BackupReportCommon.PerSecond
            : ResourcesEngine.BackupReportCommon.Unlimited);
            if (EngineSettings.Instance.Bandwidth.BandwidthLocalLimitEnabled)
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.NotRecommended);
            }
            report.AppendLine();

            report.AppendFormat(ResourcesEngine.BackupReportCommon.LoggingLevel, EngineSettings.Instance.LoggingLevel);
            report.AppendLine();

            report.AppendFormat(ResourcesEngine.BackupReportCommon.BlockSize, BackupConvert.FormatByteSize(EngineSettings.Instance.ChunkSizeKB * 1024));
            // 50 * 1024 = 51200, so a chunk size above 51200 KB, which is 50 MiB after the
            // multiply, is flagged.
            if (EngineSettings.Instance.ChunkSizeKB > 50 * 1024)
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.NotRecommended);
            }
            report.AppendLine();

            if (EngineSettings.Instance.TransferBufferUseCustomSize)
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.BufferSizeCustom, EngineSettings.Instance.TransferBufferSize.ToString());
                report.AppendLine();
            }

            report.AppendFormat(ResourcesEngine.BackupReportCommon.ProcessPriority, EngineSettings.Instance.Priority);
            report.AppendLine();

            if (m_IsCanceled)
            {
                return false;
            }
            
            // The service-running result is printed under the full-trust label, and a stopped
            // service is flagged.
            bool isServiceRunning = ServiceAccountManager.IsServiceRunning();
            report.AppendFormat(ResourcesEngine.BackupReportCommon.IsFullTrust, isServiceRunning.ToString());
            if (!isServiceRunning)
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.NotRecommended);
            }
            report.AppendLine();

            // A failure reading the subscriber name is logged, and only that line is left out of
            // the report.
            try
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.IsElevatedApp, ServiceEventHub.GetSubscriberName());
                report.AppendLine();
            }
            catch (Exception ex)
            {
                Log2.Error2(ResourcesEngine.BackupReportCommon.ExceptionIsElevated, ex);
            }

            if (LicenseData.Instance.CommonUserMode)
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.IsShared);
                report.AppendLine();
            }

            report.AppendFormat(ResourcesEngine.BackupReportCommon.SettingsFolder, EngineSettings.DefaultSettingsFolder);
            report.AppendLine();
            report.AppendLine();

            try
            {
                report.AppendLine(ResourcesEngine.BackupReportCommon.Volumes);
                long local = 0;
                long LocalFree = 0;
                // Lists only drives that are ready and are network, fixed or removable; other
                // drive types get no line.
                foreach (DriveInfo volume in DriveInfo.GetDrives())
                {
                    if (volume.DriveType == DriveType.Network || volume.DriveType == DriveType.Fixed || volume.DriveType == DriveType.Removable)
                    {
                        if (volume.IsReady)
                        {
                            if (volume.DriveType != DriveType.Network)
                            {
                                report.AppendFormat(ResourcesEngine.BackupReportCommon.VolumeFormat, volume.Name, volume.DriveFormat, BackupConvert.FormatByteSize(volume.TotalFreeSpace), BackupConvert.FormatByteSize(volume.TotalSize));
                                
                                // 1024L << 40 is 2^50 bytes, one pebibyte. A size or free space at
                                // or above that is still printed but left out of the summary
                                // totals, and network drives never count toward them.
                                if (volume.TotalSize < (1024L << 40))
                                {
                                    local += volume.TotalSize;
                                }

                                if (volume.TotalFreeSpace < (1024L << 40))
                                {
                                    LocalFree += volume.TotalFreeSpace;
                                }
                            }
                            else
                            {
                                // Reading network sizes may throw when the share cannot be
                                // reached. The sizes then stay 0, and the drive is still listed
                                // with its resolved mapped path.
                                long totalSize = 0, totalFreeSpace = 0;
                                try
                                {
                                    totalSize = volume.TotalSize;
                                    totalFreeSpace = volume.TotalFreeSpace;
                                }
                                catch (Exception)
                                {
                                }
                                report.AppendFormat(ResourcesEngine.BackupReportCommon.VolumeNetwork, volume.Name, DrivePathResolver.ResolveMappedPath(volume.Name), BackupConvert.FormatByteSize(totalFreeSpace), BackupConvert.FormatByteSize(totalSize));
                            }
                            report.AppendLine();
                        }
                    }
                }
                report.AppendFormat(ResourcesEngine.BackupReportCommon.Summary, BackupConvert.FormatByteSize(LocalFree), BackupConvert.FormatByteSize(local));
                report.AppendLine();
                report.AppendLine();

                // Reads the variable from the given scope, expands a non-empty value to a full
                // path, and reports whether that folder exists; an unset variable keeps its empty
                // value.
                Action<string, EnvironmentVariableTarget> getEnvTarget = (variable, target) => {
                    string envPath = Environment.GetEnvironmentVariable(variable, target);
                    if (!string.IsNullOrEmpty(envPath)) {
                        envPath = Path.GetFullPath(envPath);
                    }

                    report.AppendFormat(ResourcesEngine.BackupReportCommon.EnvironmentVariablePath, target == EnvironmentVariableTarget.User ? ResourcesEngine.BackupReportCommon.EnvironmentVariableUser : ResourcesEngine.BackupReportCommon.EnvironmentVariableSystem, variable, envPath, FileSystemHelper2.DirectoryExists(envPath) ? ResourcesEngine.BackupReportCommon.EnvironmentVariableFolderExists : ResourcesEngine.BackupReportCommon.EnvironmentVariableFolderNotExists);
                    report.AppendLine();
                };

                getEnvTarget("TEMP", EnvironmentVariableTarget.User);
                getEnvTarget("TMP", EnvironmentVariableTarget.User);
                getEnvTarget("TEMP", EnvironmentVariableTarget.Machine);
                getEnvTarget("TMP", EnvironmentVariableTarget.Machine);
                report.AppendLine();
            }
#pragma warning disable 168
            catch (Exception ex)
            {
                // A failure anywhere in the volume or environment part drops the rest of that
                // part, but the report goes on.
                Log2.Error2(ResourcesEngine.BackupReportCommon.VolumeException, ex);
            }
#pragma warning restore 168


            #region Network Shares
            report.AppendLine(ResourcesEngine.BackupReportCommon.NetworkShares);
            // Only the share and the login are written for each entry.
            if (EngineSettings.Instance.NetworkShares.Count == 0)
            {
                report.AppendLine(ResourcesEngine.BackupReportCommon.NoNetworkShares);
            }
            else
            {
                foreach (NetworkCredentialsSettings network in EngineSettings.Instance.NetworkShares)
                {
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.NetworkShareFormat, network.Share, network.Login);
                    report.AppendLine();
                }
            }
            #endregion
            report.AppendLine();

            #region Accounts
            try
            {
                report.AppendLine(ResourcesEngine.BackupReportCommon.Conections);

                // The outer catch covers errors while enumerating accounts. The inner catch skips
                // only the failing account and keeps any lines it wrote before throwing.
                foreach (BaseConnection connection in EngineSettings.Instance.Accounts)
                {
                    if (m_IsCanceled)
                    {
                        return false;
                    }
                    try
                    {
                        // The folder, multipart, retry and timeout answers below all come from
                        // this per-connection object.
                        DatabaseUtil s3 = new DatabaseUtil(connection);
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.ConnectionFormatDisplayName, connection.DisplayName, connection.CloudStorageName);
                        report.AppendLine();
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.UseSSL, connection.UseSSL);
                        report.AppendLine();

                        // Endpoint lines are added only for these two connection types.
                        if (connection is S3CommonConnection)
                        {
                            report.AppendFormat(ResourcesEngine.BackupReportCommon.Endpoint, ((S3CommonConnection)connection).ServicePoint);
                            report.AppendLine();
                        }

                        if (connection is OpenStackConnection)
                        {
                            report.AppendFormat(ResourcesEngine.BackupReportCommon.AuthEndpoint, ((OpenStackConnection)connection).AuthEndpoint);
                            report.AppendLine();
                        }

                        report.AppendFormat(ResourcesEngine.BackupReportCommon.SupportsFolders, s3.SupportFolders());
                        report.AppendLine();

                        report.AppendFormat(ResourcesEngine.BackupReportCommon.SupportsMultipart, s3.SupportMultipart());
                        report.AppendLine();

                        // The retry count is written only for that product type.
                        if (ProductFeatures.IsProductTypeF())
                        {
                            report.AppendFormat(ResourcesEngine.BackupReportCommon.MaxRetryCount, s3.MaxRetryCount());
                            report.AppendLine();
                        }
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.ConnectionTimeout, BackupConvert.FormatByteSize(s3.ConnectionTimeout()));
                        report.AppendLine();
                        report.AppendLine();

                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(ResourcesEngine.BackupReportCommon.CloudExceptionError, ex);
                    }                        
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(ResourcesEngine.BackupReportCommon.ConnectionExceptionError, ex);
            }
            #endregion
            
            report.AppendLine(ResourcesEngine.BackupReportCommon.License);
            if (m_IsCanceled)
            {
                return false;
            }
            report.AppendFormat(ResourcesEngine.BackupReportCommon.MachineID, LicenseManager.GetMachineId());
            report.AppendLine();
            report.AppendFormat(ResourcesEngine.BackupReportCommon.MachineName, Environment.MachineName);
            report.AppendLine();
            report.AppendFormat(ResourcesEngine.BackupReportCommon.Language, EngineSettings.Instance.Language);
            report.AppendLine();
            // With VLicensing, the id and email come from the license store. Otherwise an email is
            // shown only for a licensed install that has a non-empty address.
            if (Resources.VLicensing)
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.VACId, LicenseManager2.GetLicenseValue(ResourcesEngine.Backup.VLicensingMachineName));
                report.AppendLine();
                report.AppendFormat(ResourcesEngine.BackupReportCommon.VACEmail, LicenseManager2.GetLicenseValue(ResourcesEngine.Backup.VLicensingEmail));
                report.AppendLine();

            }
            else if (LicenseManager.IsLicensed && !string.IsNullOrEmpty(LicenseData.Instance.UserEmail))
            {
                report.AppendFormat(ResourcesEngine.BackupReportCommon.VACEmail, LicenseData.Instance.UserEmail);
                report.AppendLine();
            }

            if (m_IsCanceled)
            {
                return false;
            }

            // The authorization state is reported only when neither licensing path above applied,
            // and a state outside the five cases adds no line.
            if (!Resources.VLicensing && !LicenseManager.IsLicensed)
            {
                LicenseState authorizationStatus = LicenseManager.GetLicenseState();
                switch (authorizationStatus)
                {
                    case LicenseState.None:
                        report.AppendLine(ResourcesEngine.BackupReportCommon.AuthorizationStatusNotRegistered);
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.TrialSince, LicenseData.Instance.TrialStartDate);
                        report.AppendLine();
                        break;
                    case LicenseState.BlockedByServer:
                        report.AppendLine(ResourcesEngine.BackupReportCommon.AuthorizationStatusBlockedByServer);
                        break;
                    case LicenseState.Trial:
                        report.AppendLine(ResourcesEngine.BackupReportCommon.AuthorizationStatusTrial);
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.TrialSince, LicenseData.Instance.TrialStartDate);
                        report.AppendLine();
                        break;
                    case LicenseState.TrialExpired:
                        report.AppendLine(ResourcesEngine.BackupReportCommon.AuthorizationStatusTrialExpired);
                        break;
                    case LicenseState.Registered:
                        report.AppendLine(ResourcesEngine.BackupReportCommon.AuthorizationStatusRegistered);
                        break;
                }
            }

            report.AppendLine();

            try
            {
                
                // The whole database section, file list included, is skipped when no history
                // database exists at the current path.
                if (FileHelper.CheckIfFileExists(EngineSettings.CurrentDatabaseFilePath))
                {
                    report.AppendLine(ResourcesEngine.BackupReportCommon.HistoryDatabase);
                    var databaseSize = new DatabaseFile(EngineSettings.CurrentDatabaseFilePath).GetDatabaseSize();
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.DBSize, BackupConvert.FormatByteSize(databaseSize));
                    report.AppendLine();
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.DBSchemaVersion, BaseDatabaseUtil.SchemaVersion);
                    report.AppendLine();
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.ClientDBVersion, BaseDatabaseUtil.GetDatabaseVersion());
                    report.AppendLine();
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.DBCreationDateTime, BaseDatabaseUtil.GetDatabaseCreationDateTime().ToLocalTime());
                    report.AppendLine();
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.DBPath, EngineSettings.CurrentDatabaseFilePath);
                    report.AppendLine();
                    report.AppendLine();

                    report.AppendLine(ResourcesEngine.BackupReportCommon.DBTablePath);

                    foreach (string file in BaseDatabaseUtil.GetPathToDbFiles())
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.Backslash, file);
                        report.AppendLine();
                    }
                    if (m_IsCanceled)
                    {
                        return false;
                    }

                    report.AppendLine();
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(ResourcesEngine.BackupReportCommon.DBException, ex);
            }


            if (m_IsCanceled)
            {
                return false;
            }

            #region Plans
            try
            {
                report.AppendLine(ResourcesEngine.BackupReportCommon.Plans);
                // Every plan is listed whatever the planID argument is; that argument only filters
                // which plan logs are attached.
                IList<BasePlan> plans = PlanRepository.GetPlans();
                foreach (BasePlan plan in plans)
                {
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.ConnectionFormatDisplayName, plan.Name, plan.ID);
                    report.AppendLine();
                    BaseConnection connection = plan.GetActualConnection();
                    // A missing connection with an empty connection id is labelled as directory
                    // sync, and a missing one with an id is reported as blocked with that id.
                    if (connection != null)
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.Connection, connection.DisplayName, connection.CloudStorageName);
                    }
                    else
                    if (plan.ConnectionID == Guid.Empty)
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.ActiveDirectorySync);
                    }
                    else
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.BlockedConnection, plan.ConnectionID);
                    }
                    report.AppendLine();

                    // The first matching type wins, so a plan that matches more than one branch
                    // gets the earliest label. Compression is checked separately for any
                    // BaseBackupPlan.
                    if (plan is TorbeRo.Backup.Engine.Plan.Plan)
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.Backup);
                        report.AppendLine();
                        TorbeRo.Backup.Engine.Plan.Plan backupPlan = (TorbeRo.Backup.Engine.Plan.Plan)plan;
                        report.AppendFormat(backupPlan.IsSimple ? ResourcesEngine.BackupReportCommon.FolderSimple : ResourcesEngine.BackupReportCommon.Folder);
                        if (!string.IsNullOrEmpty(backupPlan.CustomPath))
                        {
                            report.AppendLine();
                            report.AppendFormat(ResourcesEngine.BackupReportCommon.BackupPlanRestoreFromCustomPath, backupPlan.CustomPath);
                        }
                        if (backupPlan.UseDifferentialUpload)
                        {
                            report.AppendLine();
                            report.AppendFormat(ResourcesEngine.BackupReportCommon.IncrementalBackup);
                        }
                        if (backupPlan.AlwaysUseVSS)
                        {
                            report.AppendLine();
                            report.AppendFormat(ResourcesEngine.BackupReportCommon.AlwaysUseVSS);
                        }
                        if (backupPlan.UseFileNameEncryption)
                        {
                            report.AppendFormat(ResourcesEngine.BackupReportCommon.EncryptFilenames);
                            report.AppendLine();
                        }
                    }
                    else if (plan is BackupExchangePlan)
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.Exchange);
                    }
                    else if (plan is RestorePlan)
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.Restore);
                    }
                    else if (plan is BackupSystemImagePlan)
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.BackupSystemImage);
                    }
                    else if (plan is BackupDatabasePlan)
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.BackupDatabase);
                    }
                    else
                    {
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.UnknownPlan);
                    }

                    if (plan is BaseBackupPlan)
                    {
                        BaseBackupPlan concretePlan = (BaseBackupPlan)plan;

                        if (concretePlan.UseCompression)
                        {
                            report.AppendLine();
                            report.AppendFormat(ResourcesEngine.BackupReportCommon.UseCompression);
                        }
                    }

                    if (plan.UseEncryption)
                    {
                        report.AppendLine();
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.UseEncryption);
                    }

                    if (plan.Schedule.RecurType == RecurType.Instantly)
                    {
                        report.AppendLine();
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.ScheduleInstantly);
                    }

                    // Last-run details appear only once the plan has a status object, and the
                    // duration uses FormatDuration above.
                    if (plan.Status != null)
                    {
                        report.AppendLine();
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.LastRun, plan.Status.LastRunTime);
                        report.AppendLine();
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.Duration, FormatDuration(plan.Status.ElapsedTime));
                        report.AppendLine();
                        report.AppendFormat(ResourcesEngine.BackupReportCommon.FilesAndSize, plan.Status.UploadedFileCount, BackupConvert.FormatByteSize(plan.Status.UploadedFileSize));
                    }

                    report.AppendLine();
                    report.AppendLine();
                }
                report.AppendLine();
            }
            catch (Exception ex)
            {
                Log2.Error2(ResourcesEngine.BackupReportCommon.PlanException, ex);
            }

            #endregion

            if (m_IsCanceled)
            {
                return false;
            }

            try
            {
                report.AppendLine(ResourcesEngine.BackupReportCommon.BackupHistory);
                // Asks for 10 history records. Each record's StatusText is parsed as a plan Guid,
                // and a value that is not a Guid throws, which ends the history section through
                // the catch.
                var backupHistories = BaseDatabaseUtil.GetBackupHistory(10);
                foreach (ExecutionReport history in backupHistories)
                {
                    BasePlan plan = PlanRepository.FindPlanById(new Guid(history.StatusText));
                    // A plan that can no longer be found gets an empty name, while its id is still
                    // printed.
                    var planName = plan == null ? string.Empty : plan.Name;
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.ConnectionFormatDisplayName, planName, history.StatusText, history.StartTime, history.Status);
                    report.AppendLine();
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.HistoryProcessInfo, BackupConvert.FormatDuration(history.ElapsedTime));
                    report.AppendLine();
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.HistoryTransferInfo, history.FailedCount, BackupConvert.FormatByteSize(history.TotalBytes), history.ConflictCount);
                    report.AppendLine();
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.HistoryDiagnosticsInfo, history.SkippedCount, BackupConvert.FormatByteSize(history.BytesTransferred));
                    report.AppendLine();
                    report.AppendFormat(ResourcesEngine.BackupReportCommon.HistoryCopmressionInfo, BackupConvert.FormatDuration(history.EstimatedRemaining), BackupConvert.FormatByteSize(history.ChunkSize));
                    report.AppendLine();
                    report.AppendLine();
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(ResourcesEngine.BackupReportCommon.HistoryException, ex);
            }

            if (m_IsCanceled)
            {
                return false;
            }

            report.Append(TordaFenLogger.GetEnvironmentInfo(false));
        }
#pragma warning disable 168
        catch (Exception ex)
        {
            Log2.Error2(ResourcesEngine.BackupReportCommon.CreateLogFileException, ex);
        }
#pragma warning restore 168

        TordaFenLogger.GetInMemoryEvents();

        if (m_IsCanceled)
        {
            return false;
        }

        // The temporary file created here holds the plain-text report. It is zipped under the
        // VersionInfo name and deleted after saving through addedFiles.
        string zipFile = Path.GetTempFileName();
        using (StreamWriter sw = new StreamWriter(zipFile, false))
        {
            sw.Write(report.ToString());
        }

        foreach (BasePlan plan in PlanRepository.GetPlans())
        {
            // For each selected plan, only its log and its suffixed log are added, and only if
            // they exist.
            if (planID == Guid.Empty || planID == plan.ID)
            {
                if (FileHelper.CheckIfFileExists(plan.GetLogFileName()))
                {
                    files.Add(plan.GetLogFileName());
                }

                if (FileHelper.CheckIfFileExists(plan.GetLogFileName() + ResourcesLogger.LogFileNameSuffix))
                {
                    files.Add(plan.GetLogFileName() + ResourcesLogger.LogFileNameSuffix);
                }
            }
        }

        if (m_IsCanceled)
        {
            return false;
        }


        ZipArchiveBuilder helper = new ZipArchiveBuilder();
        var addedFiles = new List<string>();

        // These two are added by path with no existence check here, unlike the set below.
        helper.AddFile(EngineSettings.TaskSchedulerLogFileName);
        helper.AddFile(Path.Combine(PathHelper.GetDirectoryName(EngineSettings.TaskSchedulerLogFileName), ResourcesEngine.Backup.IISLogFileName), ResourcesEngine.Backup.IISLogFileName);

        // Crash dumps are binary, so each is zipped as it stands under its bare file name.
        foreach (var fileName in FileSystemHelper2.ListFiles(EngineSettings.DefaultSettingsFolder, "*.dmp"))
        {
            helper.AddFile(fileName, PathHelper.GetFileNameWithoutDir(fileName));
        }

        foreach (var fileName in FileSystemHelper2.ListFiles(EngineSettings.DefaultSettingsFolder, "*.mdmp"))
        {
            helper.AddFile(fileName, PathHelper.GetFileNameWithoutDir(fileName));
        }

        // Files last written more than 7 days ago are logged and left out: a log written 8.5 days
        // ago is skipped, one written 6 days ago is kept. A failure on one file is logged and the
        // loop moves on.
        foreach (string file in files)
        {
            try
            {
                var fi = new FileInfo(file);

                double daysCount = (DateTime.Now - fi.LastWriteTime).TotalDays;
                if (daysCount <= 7)
                {
                    helper.AddFile(file, PathHelper.GetFileNameWithoutDir(file));
                }
                else
                {
                    Log2.InfoFormat3(ResourcesEngine.BackupReportCommon.DetailsIgnored, file, daysCount);
                }


                if (m_IsCanceled)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(ResourcesEngine.BackupReportCommon.LogFilesException, ex);
            }
        }

        helper.AddFile(zipFile, ResourcesEngine.BackupReportCommon.VersionInfo);
        helper.AddFile(LicenseData.FileName, PathHelper.GetFileNameWithoutDir(LicenseData.FileName));
        helper.AddFile(EngineSettings.UISettings, PathHelper.GetFileNameWithoutDir(EngineSettings.UISettings));

        helper.AddFile(EngineSettings.CertificateExceptionsFileName, PathHelper.GetFileNameWithoutDir(EngineSettings.CertificateExceptionsFileName));

        
        addedFiles.Add(zipFile);

        #region Plans

        // Plan settings and engine settings go through AddFile, which zips redacted temporary
        // copies rather than the originals.
        foreach (BasePlan plan in PlanRepository.GetPlans())
        {
            if (m_IsCanceled)
            {
                return false;
            }
            string planSettings = PlanRepository.GetPlanFilePath(plan);
            AddFile(planSettings, helper, addedFiles);
        }
        #endregion

        AddFile(EngineSettings.FileName, helper, addedFiles);

        if (m_IsCanceled)
        {
            return false;
        }

        // The temporaries are deleted only after Save, so they exist for the whole time the
        // archive is written.
        helper.Save(logFileName);

        // A temporary that cannot be deleted is logged and left behind, and the method still
        // returns true.
        foreach (string file in addedFiles)
        {
            try
            {
                System.IO.File.Delete(file);
            }
            catch (Exception ex)
            {
                Log2.Error2(ResourcesEngine.BackupReportCommon.TempFileDeleteException, ex);
            }
        }

        return true;
    }

    /// <summary>
    /// Skips a missing file without logging. Otherwise it reads the text with retries and passes it
    /// through RedactSecrets, then writes it to a new temporary recorded in addedFiles for later
    /// deletion. That copy is zipped under the original's bare name with the original's last-write
    /// time. Any failure is logged with the path, and the file is left out of the archive.
    /// </summary>
    private void AddFile(string file, ZipArchiveBuilder helper, List<string> addedFiles) {
        try {
            if (!FileHelper.CheckIfFileExists(file)) return;

            var content = FileHelper.FileReadAllTextWithRetry(file);

            content = BackupConvert.RedactSecrets(content);

            string tempPath = Path.GetTempFileName();
            FileHelper.WriteAllText(tempPath, content);
            addedFiles.Add(tempPath);
            helper.AddFile(tempPath, PathHelper.GetFileNameWithoutDir(file), new DatabaseFile(file).GetLastWriteTime());
        } catch (Exception ex) {
            Log2.Error2(string.Format(ResourcesEngine.BackupReportCommon.FailedToAttachFile, file), ex);
        }
    }

    /// <summary>
    /// Runs after DoWork finishes; BackgroundWorker raises it through the synchronization context
    /// captured at start when one exists. An Exception stored as Result becomes a failure or
    /// cancellation, and anything else becomes a success.
    /// </summary>
    private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (this.Completed != null)
        {
            Completed(this, e.Result is Exception ? new CompletedEventArgs((Exception)e.Result) : new CompletedEventArgs());
        }
    }

    /// <summary>
    /// Exceptions are stored in Result rather than rethrown, so the completion handler reads them
    /// from Result and never from the worker's Error.
    /// </summary>
    private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
    {
        try
        {
            Submit();
        }
        catch (Exception ex)
        {
            e.Result = ex;
        }
    }

    /// <summary>
    /// Maps any file path to its bare file name and leaves directory names unchanged, flattening
    /// archive entry names.
    /// </summary>
    private class ArchiveNameTransform : INameTransform
    {
        public string TransformFile(string name)
        {
            return PathHelper.GetFileNameWithoutDir(name);
        }

        public string TransformDirectory(string name)
        {
            return name;
        }
    }



    /// <summary>
    /// Runs on the caller's thread. It ensures a service proxy exists and, when logs are included,
    /// builds the archive at a fixed name in the temp folder and reads it back as Base64 before
    /// submitting. Cancellation surfaces as OperationCanceledException, and other failures are
    /// logged and rethrown. The finally block deletes the temporary archive either way.
    /// </summary>
    public void Submit()
    {
        var fileName = string.Empty;
        try
        {
            if (m_ReportIssueService == null)
            {
                m_ReportIssueService = WebServiceFactory.GetReportIssue();
            }
            string logFileToSend = null;

            if (IncludeLogFile)
            {
                fileName = Path.Combine(Path.GetTempPath(), EngineSettings.ZipLogFilename);
                TordaFenLogger.SaveInMemoryEvents();
                // The return value is ignored; a cancelled build is caught by the flag check that
                // follows.
                CreateReport(fileName);
                if (m_IsCanceled)
                {
                    throw new OperationCanceledException();
                }
                byte[] zipFileBytes = FileHelper.GetFileContent(fileName);
                logFileToSend = Convert.ToBase64String(zipFileBytes);
            }

            if (m_IsCanceled)
            {
                throw new OperationCanceledException();
            }

            var result = false;
            int issueID = 0;

            // A false result is only logged with Company as its argument. No exception follows, so
            // Completed still reports success.
            result = m_ReportIssueService.SubmitNotRegistered4(EngineSettings.ProductID, EngineSettings.GetEngineVersion(), Email, Name, Company, Anonymous, logFileToSend, LicenseManager.GetHashedMachineKey(), LicenseData.Instance.ActivateKey, out issueID);
            if (!result)
            {
                Log2.ErrorFormat5(ResourcesEngine.BackupReportCommon.WebServiceSubmitError, Company);
            }
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            Log2.Error2(ResourcesEngine.BackupReportCommon.DoWorkException, ex);
            throw;
        }
        finally
        {
            // fileName stays empty when no archive was requested, so nothing is deleted in that
            // case.
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    if (FileHelper.CheckIfFileExists(fileName))
                    {
                        System.IO.File.Delete(fileName);
                    }
                }
                catch (Exception ex)
                {
                    Log2.Error2(ResourcesEngine.BackupReportCommon.TempFileDeleteException, ex);
                }
            }
        }
    }

    // The names the console's diagnostic dialog calls.
    public void AddCompletedHandler(EventHandler<CompletedEventArgs> handler) => Completed += handler;
    public void SetIncludeLogs(bool include) => IncludeLogFile = include;
    public void SetUserName(string name) => Name = name;
    public void SetUserEmail(string email) => Email = email;
    /// <summary>The report service takes no message text: it is written to the log, which goes with the report.</summary>
    public void SetMessage(string message) => Log2.Notice2(message, new object[0]);
    /// <summary>The report holds the logs and no settings file, so only false is honoured.</summary>
    public void SetIncludeSettings(bool include) { }
    /// <summary>
    /// Same as SendInBackground; results arrive through handlers registered with
    /// AddCompletedHandler.
    /// </summary>
    public void Send() => SendInBackground();
}
