/*
 * Shows one backup plan in the console: what it backs up, its schedule, and its live or last-run
 * status. SetStatus reads the inherited Status and redraws the labels, the run/stop button, the
 * progress panel and the status icon. Through SetLabel it also decides which of four controls
 * fills the result cell. SetPlanInfo builds the source and schedule summaries, choosing the text
 * by the concrete plan type held in Plan.Plan. The link handlers hand work to the plan presenter
 * and ConsoleActions. ErrorNavigate is shared by the error control and the red failure link, so
 * both open the same follow-up for the stored error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine.Utils;
using WindowsServer = TorbeRo.Backup.Engine.WindowsServer;

namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>
    /// Control to display different backup plans
    /// </summary>
    public class PlanControl : BasePlanControl
    {
        #region Private attributes

        /// <summary>
        /// Result-cell control used for an Error status that is not a VSSError, ExpectedError or
        /// GeneralError. It is created in the constructor and only enters the layout through
        /// SetLabel. Its ChangePlanClick event goes to ErrorNavigate and its RestoreClick event
        /// goes to ShowFeedback.
        /// </summary>
        private readonly PlanErrorControl planErrorControl;
        /// <summary>
        /// Result-cell control used for a GeneralError in Error mode. SetStatus copies the error
        /// message into it before SetLabel shows it.
        /// </summary>
        private readonly PlanErrorUnexpectedControl planUnexpected;

        /// <summary>
        /// Becomes true the first time an out-of-range progress value is logged. Nothing in this
        /// private field's class resets it, so each control instance logs at most one such warning.
        /// </summary>
        private bool m_warningLogged;

        #endregion

        /// <summary>
        /// Rebuilds the whole display from Status in a fixed order: text labels, then the running
        /// layout, then the result cell and State, then the progress panel, then the icon, then the
        /// progress style. State starts at Idle. An error branch may set Failed, and the running
        /// branch sets Running later, so Running wins when both apply.
        /// </summary>
        protected override void SetStatus()
        {
            // Clearing the flag first means a null Status leaves the control in the stopped
            // layout.
            IsRunning = false;

            if (Status != null)
            {
                // DateTime.MinValue marks a plan that has never run, and such a plan shows an
                // empty date.
                if (Status.LastRunTime != DateTime.MinValue)
                {
                    lblLastRunDate.Text = Status.LastRunTime.ToShortDateString() + " " + Status.LastRunTime.ToShortTimeString();
                }
                else
                {
                    lblLastRunDate.Text = string.Empty;
                }

                // A non-empty Description takes precedence over CurrentStatus in the status label.
                if (string.IsNullOrEmpty(Status.Description))
                {
                    lblCurrentStatus.Text = Status.CurrentStatus;
                }
                else
                {
                    lblCurrentStatus.Text = Status.Description;
                }
                IsRunning = Status.IsRunning;
            }
            else
            {
                IsRunning = false;
                lblCurrentStatus.Text = string.Empty;
            }

            // The progress half of the split is open only while running. The small Progress bar
            // shows only when the plan is running and the control is collapsed. For example,
            // running but expanded hides it, because the full panel is visible.
            SplitArea.Panel2Collapsed = (!IsRunning);
            Progress.Visible = (IsRunning && IsCollapsed);

            if (Status == null)
            {
                lblFilesUploaded.Text = string.Empty;
                lblBackupDuration.Text = string.Empty;
            }
            else
            {
                lblFilesUploaded.Text = Status.UploadedFileCount.ToString();

                // The size suffix is added only when files were uploaded. Zero shows just "0",
                // while 12 shows "12" followed by the formatted size in parentheses.
                if (Status.UploadedFileCount > 0)
                {
                    lblFilesUploaded.Text += string.Format(" ({0})", SizeFormatter.FormatBytes(Status.UploadedFileSize));
                }

                lblBackupDuration.Text = SizeFormatter.FormatDuration(Status.ElapsedTime);
            }

            // From here on, a failed or running case can overwrite this default.
            State = PlanState.Idle;
            if (IsRunning)
            {
                // Status cannot be null here, because IsRunning was only assigned from
                // Status.IsRunning inside the non-null branch above.
                lblLastRunResult.Text = Status.Mode == ExecutionStatus.Paused ? Resources.strPaused : Resources.strRunning;
            }
            else if (Status != null && Status.LastRunTime != DateTime.MinValue)
            {
                // The stored result text is shown only for a plan that has run at least once;
                // otherwise the label is cleared.
                lblLastRunResult.Text = Status.LastRunResult;
            }
            else
            {
                lblLastRunResult.Text = string.Empty;
            }

            // Branch order decides which control fills the result cell: VSS error, then expected
            // error, then general error, then any other Error, then Interrupted, then the plain
            // label. Every branch calls SetLabel exactly once, so the cell always holds one
            // control.
            if (Status != null
                && (Status.Mode == ExecutionStatus.Error || Status.Mode == ExecutionStatus.Interrupted)
                && Status.Error != null 
                && Status.Error is VSSError)
            {
                SetLabel(lnkBackupFailed);

                VSSError vssError = Status.Error as VSSError;
                lnkBackupFailed.Text = string.Format(Resources.strBackupOpenFilesFailed, vssError.RedistributableName);
                // Only the redistributable name inside the formatted message is made clickable,
                // located by its first occurrence. A click reaches ErrorNavigate, which opens the
                // error's download link.
                lnkBackupFailed.LinkArea = new LinkArea(lnkBackupFailed.Text.IndexOf(vssError.RedistributableName), vssError.RedistributableName.Length);
                this.State = PlanState.Failed;
            }
            else if (Status != null
                && (Status.Mode == ExecutionStatus.Error || Status.Mode == ExecutionStatus.Interrupted || Status.Mode == ExecutionStatus.Warning)
                && Status.Error != null
                && Status.Error is ExpectedError)
            {
                // Strips the Windows extended-length path prefix so file paths in the message read
                // normally.
                lblLastRunResult.Text = Status.Error.Message.Replace(@"\\?\", string.Empty);

                SetLabel(lblLastRunResult);

                // Only Error mode marks the plan Failed. Interrupted or Warning with an expected
                // error shows the message but keeps State at Idle.
                if (Status.Mode == ExecutionStatus.Error)
                {
                    this.State = PlanState.Failed;
                }
            }
            else if (Status != null && Status.Mode == ExecutionStatus.Error && Status.Error != null && Status.Error is GeneralError)
            {
                GeneralError genericError = Status.Error as GeneralError;
                this.planUnexpected.Message = genericError.Message;

                SetLabel(planUnexpected);
                this.State = PlanState.Failed;
            }
            else if (Status != null && Status.Mode == ExecutionStatus.Error)
            {

                // Any remaining Error status gets the generic error control, whose buttons lead to
                // ErrorNavigate and feedback.
                SetLabel(planErrorControl);
                this.State = PlanState.Failed;
            }
            else if (Status != null && Status.Mode == ExecutionStatus.Interrupted)
            {
                // Interrupted without a VSS or expected error shows the failure link, and the
                // whole text is clickable. State is not set to Failed here.
                SetLabel(lnkBackupFailed);

                if (Status.Error != null)
                {
                    BaseError baseError = Status.Error;
                    lnkBackupFailed.Text = baseError.Message;
                }
                else
                {
                    // With no error object, a fixed resource message is shown in place of an error
                    // text.
                    lnkBackupFailed.Text = Resources.strWarningBackupPathDontExist;
                }

                lnkBackupFailed.LinkArea = new LinkArea(0, lnkBackupFailed.Text.Length);
            }
            else
            {
                // Default case: the plain result label set earlier stays in the cell.
                SetLabel(lblLastRunResult);
            }

            ///////////////////////////////////////////////////////////
            // Most of the status data is in progress panel
            //

            if (Status != null && IsRunning)
            {
                // While running, the run button turns into a stop button with matching images.
                RunButton.SetButtonTexts(Resources.strStopBackup, Resources.stop_button, Resources.stop_button_over, Resources.stop_button_pressed, Resources.stop_button_disabled);

                // Progress is clamped to 0–100 and written back into Status, so both progress
                // displays receive a value in range. For example, 130 becomes 100 and -5 becomes
                // 0.
                if (Status.Progress > 100)
                {
                    if (!m_warningLogged)
                    {
                        // Only the first bad value per instance is logged; later ones are clamped
                        // silently.
                        Log.WarnFormat5("Invalid progres value: {0}", Status.Progress);
                        m_warningLogged = true;
                    }

                    Status.Progress = 100;
                }
                else if (Status.Progress < 0)
                {
                    if (!m_warningLogged)
                    {
                        Log.WarnFormat5("Invalid progres value: {0}", Status.Progress);
                        m_warningLogged = true;
                    }

                    Status.Progress = 0;
                }

                progressControl.SetProgress(Status.Progress);
                Progress.Value = Status.Progress;

                ////////////////////////////////
                //

                if (Status.Mode == ExecutionStatus.Deleting || Status.Mode == ExecutionStatus.Suspending || Status.Mode == ExecutionStatus.Scanning)
                {
                    // In Deleting, Suspending and Scanning the percent text is blanked; in any
                    // other mode, a progress of 42 shows "42%".
                    progressControl.SetProgressPercent(string.Empty);
                }
                else
                {
                    progressControl.SetProgressPercent(Status.Progress + "%");
                }

                progressControl.SetTime(string.Format(Resources.strElapsed, SizeFormatter.FormatTime(Status.ElapsedTime)));


                // Time left shows the N/A text when any component is negative or the value equals
                // TimeSpan.MaxValue or MinValue.
                if (Status.TimeLeft.Hours < 0 ||
                    Status.TimeLeft.Minutes < 0 ||
                    Status.TimeLeft.Seconds < 0 ||
                    Status.TimeLeft == TimeSpan.MaxValue ||
                    Status.TimeLeft == TimeSpan.MinValue)
                {
                    progressControl.SetTimeLeft(string.Format(Resources.strLeft, Resources.strNA));
                }
                else
                {
                    progressControl.SetTimeLeft(string.Format(Resources.strLeft, SizeFormatter.FormatTime(Status.TimeLeft)));
                }
                progressControl.SetSpeed(Status.Speed);


                // The warning icon appears only for a PlanStatus whose file search is still
                // unfinished and whose file count has reached the engine's
                // UploadQueueMaximumItemsIn setting.
                if (Status is PlanStatus && !((PlanStatus)Status).SearchFinished && Status.FileCount >= EngineSettings.Instance.UploadQueueMaximumItemsIn)
                {
                    this.planControlFiles.SetWarningIconVisible(true);
                }
                else
                {
                    this.planControlFiles.SetWarningIconVisible(false);
                }

                this.planControlFiles.SetProgress(string.Format(Resources.strFilesInProgressString, Status.UploadedFileCount, Status.FileCount));
                // Called directly so the current file name refreshes on every status update.
                progressControl_ProgressChanged(this, EventArgs.Empty);

                State = PlanState.Running;
            }
            else
            {
                // Stopped layout: the run button is restored and every progress field, file
                // counter, file name and warning icon is reset.
                RunButton.SetButtonTexts(Resources.strRunBackupNow2, Resources.run_button, Resources.run_button_over, Resources.run_button_pressed, Resources.run_button_disabled);

                progressControl.SetProgress(0);

                Progress.Value = 0;
                progressControl.SetProgressPercent(string.Empty);
                progressControl.SetSpentPercent(string.Empty);
                progressControl.SetTime(string.Format(Resources.strElapsed, string.Empty));
                progressControl.SetTimeLeft(string.Format(Resources.strLeft, string.Empty));
                progressControl.SetSpeed(-1);
                planControlFiles.SetProgress(string.Empty);
                planControlFiles.SetWarningIconVisible(false);
                planControlFiles.SetFile(string.Empty);
            }

            // Picks the icon set by plan type, and the first matching type wins. Every branch adds
            // the same six keys, so the lookups below cannot miss.
            Dictionary<string, Bitmap> dt = new Dictionary<string, Bitmap>();
            if (Plan.Plan is BackupDatabasePlan)
            {
                dt.Add("error", Resources.db_error);
                dt.Add("pause", Resources.db_pause);
                dt.Add("start", Resources.db_start_plan);
                dt.Add("ok", Resources.db_ok);
                dt.Add("warn", Resources.db_warn);
                dt.Add("empty", Resources.db_empty);
            }
            else if (Plan.Plan is BackupExchangePlan)
            {
                dt.Add("error", Resources.exchange_error);
                dt.Add("pause", Resources.exchange_pause);
                dt.Add("start", Resources.exchange_start);
                dt.Add("ok", Resources.exchange_ok);
                dt.Add("warn", Resources.exchange_warn);
                dt.Add("empty", Resources.exchange_empty);
            }
            else if (Plan.Plan is BackupSystemImagePlan)
            {
                dt.Add("error", Resources.SystemImagePlanStatusFail);
                dt.Add("pause", Resources.exchange_pause);
                dt.Add("start", Resources.SystemImagePlanStatusRunning);
                dt.Add("ok", Resources.SystemImagePlanStatusSuccess);
                dt.Add("warn", Resources.SystemImagePlanStatusWarning);
                dt.Add("empty", Resources.SystemImagePlanStatusUnknown);
            }
            else if (Plan.Plan is CloudBackupPlan || Plan.Plan is Cloud2CloudBackupPlan)
            {
                dt.Add("error", Resources.cloudPlan_error);
                dt.Add("pause", Resources.cloudPlan_pause);
                dt.Add("start", Resources.cloudPlan_start);
                dt.Add("ok", Resources.cloudPlan_ok);
                dt.Add("warn", Resources.cloudPlan_warn);
                dt.Add("empty", Resources.cloudPlan_empty);
            }

            else if (Plan.Plan is BackupVirtualMachinesESXiPlan)
            {
                dt.Add("error", Resources.vmware_error);
                dt.Add("pause", Resources.vmware_pause);
                dt.Add("start", Resources.vmware_start);
                dt.Add("ok", Resources.vmware_ok);
                dt.Add("warn", Resources.vmware_warn);
                dt.Add("empty", Resources.vmware_empty);
            }

            else
            {
                dt.Add("error", Resources.error);
                dt.Add("pause", Resources.pause);
                dt.Add("start", Resources.start_backup_plan);
                dt.Add("ok", Resources.ok);
                dt.Add("warn", Resources.warn);
                dt.Add("empty", Resources.empty);
            }

            // Maps the mode to an icon. NeverRan shares the ok icon, Interrupted shares the warn
            // icon, and modes not listed (such as Starting, Stopping, Suspending or
            // Postprocessing) fall to the empty icon. A null Status also shows the empty icon.
            if (Status != null)
            {
                switch (Status.Mode)
                {
                    case ExecutionStatus.Error:
                        EmptyPicture.Image = dt["error"];
                        break;
                    case ExecutionStatus.Paused:
                        EmptyPicture.Image = dt["pause"];
                        break;
                    case ExecutionStatus.Running:
                    case ExecutionStatus.Scanning:
                    case ExecutionStatus.Uploading:
                    case ExecutionStatus.Preprocessing:
                    case ExecutionStatus.Deleting:
                    case ExecutionStatus.Initializing:
                    case ExecutionStatus.Analyzing:
                    case ExecutionStatus.ProcessingPreBackupAction:
                    case ExecutionStatus.ProcessingPostBackupAction:
                        EmptyPicture.Image = dt["start"];
                        break;
                    case ExecutionStatus.NeverRan:
                    case ExecutionStatus.Ok:
                    case ExecutionStatus.Succeeded:
                        EmptyPicture.Image = dt["ok"];
                        break;
                    case ExecutionStatus.Warning:
                    case ExecutionStatus.Interrupted:
                        EmptyPicture.Image = dt["warn"];
                        break;
                    case ExecutionStatus.Disabled:
                    default:
                        EmptyPicture.Image = dt["empty"];
                        break;
                }
            }
            else
            {
                EmptyPicture.Image = dt["empty"];
            }

            // Becomes true only in the default mode branch when Description is empty. That is the
            // one case where the data size is shown and SetPreprocessing gets true.
            bool updateProgress = false;
            if (Status != null)
            {
                switch (Status.Mode)
                {
                    case ExecutionStatus.Starting:
                        progressControl.SetProgressMessage(Resources.strStartingPleaseWait);
                        progressControl.SetProgressStyle(ProgressBarStyle.Marquee);
                        break;

                    case ExecutionStatus.Scanning:
                    case ExecutionStatus.Preprocessing:
                    case ExecutionStatus.Deleting:
                    case ExecutionStatus.Initializing:
                    case ExecutionStatus.Analyzing:
                        if (string.IsNullOrEmpty(Status.Description))
                        {
                            progressControl.SetProgressMessage(Resources.strSearchingPleaseWait);
                        }
                        else
                        {
                            progressControl.SetProgressMessage(Status.Description);
                        }
                        progressControl.SetProgressStyle(ProgressBarStyle.Marquee);
                        break;

                    case ExecutionStatus.ProcessingPreBackupAction:
                        progressControl.SetProgressMessage(Resources.strRunningPreBackupAction);
                        progressControl.SetProgressStyle(ProgressBarStyle.Marquee);
                        break;

                    case ExecutionStatus.ProcessingPostBackupAction:
                        progressControl.SetProgressMessage(Resources.strRunningPostBackupAction);
                        progressControl.SetProgressStyle(ProgressBarStyle.Marquee);
                        break;

                    case ExecutionStatus.Postprocessing:
                        // In Postprocessing the description is always shown. The bar turns
                        // continuous once progress is above zero and stays marquee at zero.
                        progressControl.SetProgressMessage(Status.Description);

                        // if there is progress  set continous style
                        if (Status.Progress > 0)
                        {
                            progressControl.SetProgressStyle(ProgressBarStyle.Continuous);
                        }
                        else
                        {
                            progressControl.SetProgressStyle(ProgressBarStyle.Marquee);
                        }
                        break;

                    case ExecutionStatus.Stopping:
                        progressControl.SetProgressMessage(Resources.strStoppingPleaseWait);
                        progressControl.SetProgressStyle(ProgressBarStyle.Marquee);
                        break;

                    case ExecutionStatus.Suspending:
                        progressControl.SetProgressMessage(Resources.strStoppingPleaseWait);
                        progressControl.SetProgressStyle(ProgressBarStyle.Marquee);
                        break;

                    // Covers Running, Uploading, Paused and other unlisted modes. A description
                    // forces marquee style with that message; without one the bar shows real
                    // progress.
                    default:
                        if (!string.IsNullOrEmpty(Status.Description))
                        {
                            progressControl.SetProgressStyle(ProgressBarStyle.Marquee);
                            progressControl.SetProgressMessage(Status.Description);
                        }
                        else
                        {
                            updateProgress = true;

                            // Continuous only if no description
                            progressControl.SetProgressStyle(ProgressBarStyle.Continuous);
                        }
                        break;
                }
            }

            if (updateProgress)
            {
                // Status is non-null here, because updateProgress can only be set inside the
                // non-null block.
                progressControl.SetSpentPercent(SizeFormatter.FormatBytes(Status.DataSize));
            }

            progressControl.SetPreprocessing(updateProgress);

            // The base update runs last, after this class has set State and the labels.
            base.SetStatus();
        }

        /// <summary>
        /// The two error controls are built before InitializeComponent and docked to fill, so they
        /// take the whole result cell whenever SetLabel inserts them.
        /// </summary>
        public PlanControl()
        {
            this.planErrorControl = new PlanErrorControl();
            this.planUnexpected = new PlanErrorUnexpectedControl();

            InitializeComponent();

            this.planErrorControl.Dock = DockStyle.Fill;
            this.planUnexpected.Dock = DockStyle.Fill;

            RunButton.SetButtonTexts(Resources.strRunBackupNow2, Resources.run_button, Resources.run_button_over, Resources.run_button_pressed, Resources.run_button_disabled);

            // Wires the error controls' buttons: changing the plan goes through ErrorNavigate, and
            // restore or diagnostic-log requests open feedback.
            this.planErrorControl.ChangePlanClick += this.ErrorNavigate;
            this.planErrorControl.RestoreClick += this.ShowFeedback;
            this.planUnexpected.AddSendDiagnosticLogHandler(this.ShowFeedback);
        }

        /// <summary>
        /// Keeps exactly one of four controls in the result cell at column 1, row 4. It removes
        /// every other candidate that is present, then adds the requested one if it is missing. For
        /// example, switching from lblLastRunResult to planErrorControl removes the label and adds
        /// the error control. Calling it again with the same control changes nothing.
        /// </summary>
        private void SetLabel(Control control)
        {
            if (tableLayoutInfo.Controls.Contains(this.planUnexpected) && control != this.planUnexpected)
            {
                tableLayoutInfo.Controls.Remove(this.planUnexpected);
            }

            if (tableLayoutInfo.Controls.Contains(lblLastRunResult) && control != lblLastRunResult)
            {
                tableLayoutInfo.Controls.Remove(lblLastRunResult);
            }

            if (tableLayoutInfo.Controls.Contains(planErrorControl) && control != planErrorControl)
            {
                tableLayoutInfo.Controls.Remove(planErrorControl);
            }

            if (tableLayoutInfo.Controls.Contains(lnkBackupFailed) && control != lnkBackupFailed)
            {
                tableLayoutInfo.Controls.Remove(lnkBackupFailed);
            }

            if (!tableLayoutInfo.Controls.Contains(control))
            {
                tableLayoutInfo.Controls.Add(control, 1, 4);
            }
        }

        /// <summary>
        /// Hides progress box for backup plan.
        /// </summary>
        public override void OnExtendedInfo()
        {
            // Only collapses the progress half; the next SetStatus reopens it if the plan is
            // running.
            SplitArea.Panel2Collapsed = true;
        }

        /// <summary>
        /// Set information on plan.
        /// </summary>
        public override void SetPlanInfo()
        {
            // Without a plan there is nothing to describe, so the labels keep their previous text.
            if (Plan == null || Plan.Plan == null)
            {
                return;
            }

            base.SetPlanInfo();

            lblSource.Text = string.Empty;

            StringBuilder files = new StringBuilder();

            // Chooses the source summary by plan type, and the first match wins. For Exchange
            // plans, each database name is followed by ", ", and the trailing separator is trimmed
            // below.
            if (Plan.Plan is BackupExchangePlan)
            {
                foreach (Database db in (Plan.Plan as BackupExchangePlan).Databases)
                {
                    files.Append(db.Name + ", ");
                }
            }
            else if (Plan.Plan is BackupSystemImagePlan)
            {
                // System image kinds other than these two add no text.
                switch ((Plan.Plan as BackupSystemImagePlan).SystemImageBackupKind)
                {
                    case WindowsServer.SystemImageBackupKinds.SystemState:
                        files.Append(Resources.strSystemImageBackupTypeSystemState);
                        break;
                    case WindowsServer.SystemImageBackupKinds.BareMetallRecovery:
                        files.Append(Resources.strSystemImageBackupTypeBareMetal);
                        break;
                }
            }
            else if (Plan.Plan is BackupDatabasePlan)
            {
                switch ((Plan.Plan as BackupDatabasePlan).DatabaseSelectionType)
                {
                    case DatabaseSelectionType.AllDatabases:
                        files.Append(Resources.summaryAllDatabases);
                        break;

                    case DatabaseSelectionType.AllUserDatabases:
                        files.Append(Resources.summaryAllUserDatabases);
                        break;

                    case DatabaseSelectionType.SelectedDatabases:
                        files.Append(Resources.summaryBackupDatabases);
                        files.Append(Environment.NewLine);

                        // Selected databases appear under a heading line as a comma-separated
                        // list.
                        files.Append(string.Join(", ", (Plan.Plan as BackupDatabasePlan).Databases.ToArray()));
                        break;
                }
            }
            else if (Plan.Plan is BackupVirtualMachinesPlan)
            {
                switch ((Plan.Plan as BackupVirtualMachinesPlan).VMBackupType)
                {
                    case VMBackupTypes.All:
                        files.Append(Resources.summaryAllVirtualMachines);
                        break;

                    case VMBackupTypes.PoweredOn:
                        files.Append(Resources.summaryAllRunningVirtualMachines);
                        break;

                    case VMBackupTypes.Selected:
                        files.Append(Resources.summaryBackupVirtualMachines);
                        files.Append(Environment.NewLine);
                        // Selected virtual machines appear under a heading line as a
                        // comma-separated list.
                        files.Append(string.Join(", ", (Plan.Plan as BackupVirtualMachinesPlan).VirtualMachines.ToArray()));
                        break;
                }
            }
            else if (Plan.Plan is Engine.Plan.Plan)
            {
                List<PlanItem> l = (Plan.Plan as Engine.Plan.Plan).Items;
                foreach (PlanItem s in l)
                {
                    // Item paths stop once the text passes 500 characters, so the result can
                    // overshoot by one path. For example, at 480 characters a 40-character path
                    // brings it to 522, and the next pass appends "..." and stops.
                    if (files.Length > 500)
                    {
                        files.Append("...");
                        break;
                    }

                    files.Append(s.Path);
                    files.Append(", ");
                }
            }

            // Removes extended-length path prefixes, then the trailing ", ". A list cut off with
            // "..." keeps its ", ..." ending because it no longer ends in ", ".
            lblSource.Text = files.ToString().Replace(@"\\?\", "");
            if (lblSource.Text.EndsWith(", "))
            {
                lblSource.Text = lblSource.Text.Remove(lblSource.Text.Length - 2, 2);
            }
            // A summary that trims to exactly "FILE:" is replaced with the no-files message.
            if (lblSource.Text.Trim().Equals("FILE:"))
            {
                lblSource.Text = Resources.strNoFilesWereFound;
            }

            if (Plan.Plan is BackupDatabasePlan)
            {
                // Database plans list the full schedule, then the differential and transaction-log
                // schedules, each on its own line but only when that schedule exists and is
                // enabled.
                string schedule = string.Format(Resources.strSimpleSheduleFull, Plan.Plan.Schedule);
                ScheduleSettings diffScheduleSettings = (Plan.Plan as BackupDatabasePlan).ScheduleDiff;
                if (diffScheduleSettings != null && diffScheduleSettings.Enabled)
                {
                    if (schedule.Length > 0)
                    {
                        schedule += Environment.NewLine;
                    }
                    schedule += string.Format(Resources.strSimpleSheduleDiff, diffScheduleSettings);
                }

                ScheduleSettings tlogScheduleSettings = (Plan.Plan as BackupDatabasePlan).ScheduleTLog;
                if (tlogScheduleSettings != null && tlogScheduleSettings.Enabled)
                {
                    if (schedule.Length > 0)
                    {
                        schedule += Environment.NewLine;
                    }
                    schedule += string.Format(Resources.strSimpleSheduleTLog, tlogScheduleSettings);
                }

                lblSchedule.Text = schedule;
            }
            else
            {
                // Other plans show their single schedule as text.
                lblSchedule.Text = Plan.Plan.Schedule.ToString();
            }

            UpdateBadge();

            if (Plan.Plan is Engine.Plan.Plan && (Plan.Plan as Engine.Plan.Plan).ImportSettings != null)
            {
                // The packing-slip link appears only for an Engine.Plan.Plan that has
                // ImportSettings.
                linkPrintPackingSlip.Visible = true;
            }
            else
            {
                linkPrintPackingSlip.Visible = false;
            }

            if (Plan.Plan is IFullSchedule && ((IFullSchedule)Plan.Plan).UseFullSchedule)
            {
                // The full-backup link appears only when the plan implements IFullSchedule with
                // UseFullSchedule set.
                this.linkStartFullBackup.Visible = true;
            }
            else
            {
                this.linkStartFullBackup.Visible = false;
            }
        }

        /// <summary>
        /// Remove link handler
        /// </summary>
        private void lnkRemove_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Deletion and its confirmation are handled by the presenter; any exception is
                // logged and shown instead of escaping the event.
                Plan.ConfirmDelete(FindForm());
            }
            catch (Exception ex)
            {
                Log.ErrorWithException("Upexpected error in PlanControl.editPlan_LinkClicked", ex);
                ConsoleActions.ShowError(ex);
            }
        }

        private void restoreLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The cast to OverviewPlanPresenter throws when Plan is another presenter type, and
            // that exception is logged and shown by the catch below.
            try
            {
                ((OverviewPlanPresenter)Plan).ShowPlan(FindForm());
            }
            catch (Exception ex)
            {
                Log.ErrorWithException("Upexpected error in PlanControl.restoreLink_LinkClicked", ex);
                ConsoleActions.ShowError(ex);
            }
        }

        /// <summary>
        /// Shared follow-up for an error, reached from planErrorControl.ChangePlanClick and from
        /// the failure link. It reads Plan.Plan.Status, not the control's Status. A VSSError opens
        /// its download link through the shell. An ImportError may restart the import. Any other
        /// error triggers OnRefreshed.
        /// </summary>
        private void ErrorNavigate(object sender, EventArgs e)
        {
            try
            {
                if (Plan.Plan.Status.Error != null && Plan.Plan.Status.Error is VSSError)
                {
                    Process.Start((Plan.Plan.Status.Error as VSSError).RedistributableDownloadLink);
                }
                else if (Plan.Plan.Status.Error != null && Plan.Plan.Status.Error is ImportError)
                {
                    // Import follow-up needs an Engine.Plan.Plan; any other plan type is logged
                    // and ignored.
                    if (Plan.Plan is Engine.Plan.Plan == false)
                    {
                        Log.Error2("Import error for the unexpected plan instance.");
                        return;
                    }

                    if ((Plan.Plan as Engine.Plan.Plan).ImportSettings == null)
                    {
                        // When import settings no longer exist, the user is only warned and
                        // nothing is restarted.
                        MessageBox.Show(this.ParentForm, Resources.strAWSImportWasRemovedForPlan, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Only OK marks the import as Started again; Cancel leaves it unchanged.
                    if (MessageBox.Show(this.ParentForm, Resources.strAWSImportNotAllFilesCopied, this.ParentForm.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                    {
                        ConsoleActions.SetImportStatus(Plan.Plan as Engine.Plan.Plan, ImportStatus.Started);
                    }
                }
                else
                {
                    base.OnRefreshed();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorWithException("Upexpected error in PlanControl.ErrorNavigate", ex);
                // This handler reports failures in its own warning box instead of through
                // ConsoleActions.ShowError.
                System.Windows.Forms.MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void lnkBackupFailed_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // ErrorNavigate already catches its own exceptions, so this outer catch only sees
                // failures outside that call.
                this.ErrorNavigate(sender, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Log.ErrorWithException("Upexpected error in PlanControl.restoreLink_LinkClicked2", ex);
                ConsoleActions.ShowError(ex);
            }
        }

        private void viewHistory_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.OnPlanChanged();
        }

        /// <summary>
        /// Before starting a database plan that has a differential or transaction-log schedule
        /// enabled, the user must answer Yes to the full-backup warning. No or Cancel aborts the
        /// start. Stopping a running plan is never prompted.
        /// </summary>
        protected override void RunOrStop()
        {
            if (!this.IsRunning)
            {
                if (Plan.Plan is BackupDatabasePlan)
                {
                    if ((Plan.Plan as BackupDatabasePlan).ScheduleDiff.Enabled || (Plan.Plan as BackupDatabasePlan).ScheduleTLog.Enabled)
                    {
                        if (MessageBox.Show(this.ParentForm, Resources.PlanControl_FullDatabaseBackupWillBeCreated_Warning, ConsoleActions.ProductTitle(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                }
            }
            base.RunOrStop();
        }

        /// <summary>
        /// Shows Status.LastFile in the files panel; SetStatus calls this on each running update.
        /// </summary>
        private void progressControl_ProgressChanged(object sender, EventArgs e)
        {
            if (Status != null)
            {
                planControlFiles.SetFile(Status.LastFile);
            }
        }

        private void printLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The lookup result for the import job ID is compared with ImportStatus.Finished,
                // and the slip is offered only while the job is not finished.
                Engine.Plan.Plan plan = Plan.Plan as Engine.Plan.Plan;
                if (plan.ImportSettings != null)
                {
                    if (TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor.BaseDatabaseUtil.B(plan.ImportSettings.JobID) != ImportStatus.Finished)
                    {
                        try
                        {
                            // The shipping address comes from the S3 connection's import job
                            // status. A failure here is only logged, so the user sees no dialog.
                            string shippingAddress = ((S3Connection)Plan.Plan.GetActualConnection()).GetImportJobStatus(plan.ImportSettings.JobID).AwsShippingAddress;

                            PrintPackingSlip form = new PrintPackingSlip();
                            form.SetDeviceID(plan.ImportSettings.DeviceID);
                            form.SetJobID(plan.ImportSettings.JobID);
                            form.SetAddress(shippingAddress);
                            form.ShowDialog(this);
                        }
                        catch (Exception ex)
                        {
                            Log.ErrorWithException("Unable to get job '{0}' shipping status for packing slip printing", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorWithException("Upexpected error in PlanControl.printLink_LinkClicked", ex);
                ConsoleActions.ShowError(ex);
            }
        }

        private void linkStartFullBackup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Starts the plan from the hosting form with the flags true and false.
            Plan.StartPlan(this.FindForm(), true, false);
        }

        private void linkClonePlan_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ClonePlan();
        }

        #region Dispose

        /// <summary>
        /// Method Dispose 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes only what the designer placed in components; the base class then disposes
            // the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Method InitializeComponent 
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlanControl));
            this.panelWithBorderInfo = new TorbeRo.Backup.Console.Controls.PanelWithBorder();
            this.tableLayoutInfo = new System.Windows.Forms.TableLayoutPanel();
            this.lblBackupTitle = new System.Windows.Forms.Label();
            this.lblSource = new System.Windows.Forms.Label();
            this.lblScheduleTitle = new System.Windows.Forms.Label();
            this.lblSchedule = new System.Windows.Forms.Label();
            this.lblCurrentStatusTitle = new System.Windows.Forms.Label();
            this.lblCurrentStatus = new System.Windows.Forms.Label();
            this.lblLastRunTitle = new System.Windows.Forms.Label();
            this.lblLastRunDate = new System.Windows.Forms.Label();
            this.lblResultTitle = new System.Windows.Forms.Label();
            this.lblFilesUploadedTitle = new System.Windows.Forms.Label();
            this.lblFilesUploaded = new System.Windows.Forms.Label();
            this.lblBackupDurationTitle = new System.Windows.Forms.Label();
            this.lblBackupDuration = new System.Windows.Forms.Label();
            this.lblLastRunResult = new System.Windows.Forms.Label();
            this.lnkBackupFailed = new System.Windows.Forms.LinkLabel();
            this.lnkEditPlan = new System.Windows.Forms.LinkLabel();
            this.lnkRemove = new System.Windows.Forms.LinkLabel();
            this.lnkRestore = new System.Windows.Forms.LinkLabel();
            this.lnkViewHistory = new System.Windows.Forms.LinkLabel();
            this.linkPrintPackingSlip = new System.Windows.Forms.LinkLabel();
            this.planControlFiles = new TorbeRo.Backup.Console.Controls.PlanControlFiles();
            this.progressControl = new TorbeRo.Backup.Console.Controls.PlanControlProgress();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.linkStartFullBackup = new System.Windows.Forms.LinkLabel();
            this.linkClonePlan = new System.Windows.Forms.LinkLabel();
            this.Header.SuspendLayout();
            this.BadgePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ScheduleIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EmptyPicture)).BeginInit();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitArea)).BeginInit();
            this.SplitArea.Panel1.SuspendLayout();
            this.SplitArea.Panel2.SuspendLayout();
            this.SplitArea.SuspendLayout();
            this.panelWithBorderInfo.SuspendLayout();
            this.tableLayoutInfo.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Body
            // 
            this.Body.Controls.Add(this.flowLayoutPanel);
            resources.ApplyResources(this.Body, "er");
            this.Body.Controls.SetChildIndex(this.RunButton, 0);
            this.Body.Controls.SetChildIndex(this.flowLayoutPanel, 0);
            this.Body.Controls.SetChildIndex(this.SplitArea, 0);
            // 
            // SplitArea
            // 
            this.SplitArea.Panel1.Controls.Add(this.panelWithBorderInfo);
            this.SplitArea.Panel2.Controls.Add(this.planControlFiles);
            this.SplitArea.Panel2.Controls.Add(this.progressControl);
            resources.ApplyResources(this.SplitArea, "eS");
            // 
            // panelWithBorderInfo
            // 
            this.panelWithBorderInfo.BackColor = System.Drawing.Color.Transparent;
            this.panelWithBorderInfo.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(194)))), ((int)(((byte)(194)))));
            this.panelWithBorderInfo.Controls.Add(this.tableLayoutInfo);
            resources.ApplyResources(this.panelWithBorderInfo, "panelWithBorderInfo");
            this.panelWithBorderInfo.FillColor = System.Drawing.Color.Transparent;
            this.panelWithBorderInfo.Name = "panelWithBorderInfo";
            this.panelWithBorderInfo.Radius = 0;
            // 
            // tableLayoutInfo
            // 
            this.tableLayoutInfo.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.tableLayoutInfo, "tableLayoutInfo");
            this.tableLayoutInfo.Controls.Add(this.lblBackupTitle, 0, 0);
            this.tableLayoutInfo.Controls.Add(this.lblSource, 1, 0);
            this.tableLayoutInfo.Controls.Add(this.lblScheduleTitle, 0, 1);
            this.tableLayoutInfo.Controls.Add(this.lblSchedule, 1, 1);
            this.tableLayoutInfo.Controls.Add(this.lblCurrentStatusTitle, 0, 2);
            this.tableLayoutInfo.Controls.Add(this.lblCurrentStatus, 1, 2);
            this.tableLayoutInfo.Controls.Add(this.lblLastRunTitle, 0, 3);
            this.tableLayoutInfo.Controls.Add(this.lblLastRunDate, 1, 3);
            this.tableLayoutInfo.Controls.Add(this.lblResultTitle, 0, 4);
            this.tableLayoutInfo.Controls.Add(this.lblFilesUploadedTitle, 0, 5);
            this.tableLayoutInfo.Controls.Add(this.lblFilesUploaded, 1, 5);
            this.tableLayoutInfo.Controls.Add(this.lblBackupDurationTitle, 0, 6);
            this.tableLayoutInfo.Controls.Add(this.lblBackupDuration, 1, 6);
            this.tableLayoutInfo.Controls.Add(this.lblLastRunResult, 1, 4);
            this.tableLayoutInfo.Name = "tableLayoutInfo";
            // 
            // lblBackupTitle
            // 
            resources.ApplyResources(this.lblBackupTitle, "label1");
            this.lblBackupTitle.Name = "label1";
            // 
            // lblSource
            // 
            this.lblSource.AutoEllipsis = true;
            resources.ApplyResources(this.lblSource, "lblSource");
            this.lblSource.Name = "lblSource";
            // 
            // lblScheduleTitle
            // 
            resources.ApplyResources(this.lblScheduleTitle, "label2");
            this.lblScheduleTitle.Name = "label2";
            // 
            // lblSchedule
            // 
            this.lblSchedule.AutoEllipsis = true;
            resources.ApplyResources(this.lblSchedule, "lblSchedule");
            this.lblSchedule.Name = "lblSchedule";
            // 
            // lblCurrentStatusTitle
            // 
            resources.ApplyResources(this.lblCurrentStatusTitle, "label4");
            this.lblCurrentStatusTitle.Name = "label4";
            // 
            // lblCurrentStatus
            // 
            this.lblCurrentStatus.AutoEllipsis = true;
            resources.ApplyResources(this.lblCurrentStatus, "lblCurrentStatus");
            this.lblCurrentStatus.Name = "lblCurrentStatus";
            // 
            // lblLastRunTitle
            // 
            resources.ApplyResources(this.lblLastRunTitle, "label5");
            this.lblLastRunTitle.Name = "label5";
            // 
            // lblLastRunDate
            // 
            this.lblLastRunDate.AutoEllipsis = true;
            resources.ApplyResources(this.lblLastRunDate, "lblLastRunDate");
            this.lblLastRunDate.Name = "lblLastRunDate";
            // 
            // lblResultTitle
            // 
            resources.ApplyResources(this.lblResultTitle, "label7");
            this.lblResultTitle.Name = "label7";
            // 
            // lblFilesUploadedTitle
            // 
            resources.ApplyResources(this.lblFilesUploadedTitle, "label9");
            this.lblFilesUploadedTitle.Name = "label9";
            // 
            // lblFilesUploaded
            // 
            this.lblFilesUploaded.AutoEllipsis = true;
            resources.ApplyResources(this.lblFilesUploaded, "lblFilesUploaded");
            this.lblFilesUploaded.Name = "lblFilesUploaded";
            // 
            // lblBackupDurationTitle
            // 
            resources.ApplyResources(this.lblBackupDurationTitle, "label10");
            this.lblBackupDurationTitle.Name = "label10";
            // 
            // lblBackupDuration
            // 
            this.lblBackupDuration.AutoEllipsis = true;
            resources.ApplyResources(this.lblBackupDuration, "lblBackupDuration");
            this.lblBackupDuration.Name = "lblBackupDuration";
            // 
            // lblLastRunResult
            // 
            this.lblLastRunResult.AutoEllipsis = true;
            resources.ApplyResources(this.lblLastRunResult, "lblLastRunResult");
            this.lblLastRunResult.Name = "lblLastRunResult";
            // 
            // lnkBackupFailed
            // 
            resources.ApplyResources(this.lnkBackupFailed, "linkBackupFailed");
            this.lnkBackupFailed.LinkColor = System.Drawing.Color.Red;
            this.lnkBackupFailed.Name = "linkBackupFailed";
            this.lnkBackupFailed.TabStop = true;
            this.lnkBackupFailed.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkBackupFailed_LinkClicked);
            // 
            // lnkEditPlan
            // 
            resources.ApplyResources(this.lnkEditPlan, "lnkEditPlan");
            this.lnkEditPlan.Name = "lnkEditPlan";
            this.lnkEditPlan.TabStop = true;
            this.lnkEditPlan.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OpenPlanFromLink);
            // 
            // lnkRemove
            // 
            resources.ApplyResources(this.lnkRemove, "linkRemove");
            this.lnkRemove.Name = "linkRemove";
            this.lnkRemove.TabStop = true;
            this.lnkRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemove_LinkClicked);
            // 
            // lnkRestore
            // 
            resources.ApplyResources(this.lnkRestore, "lnkRestore");
            this.lnkRestore.Name = "lnkRestore";
            this.lnkRestore.TabStop = true;
            this.lnkRestore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.restoreLink_LinkClicked);
            // 
            // lnkViewHistory
            // 
            resources.ApplyResources(this.lnkViewHistory, "linkViewHistory");
            this.lnkViewHistory.Name = "linkViewHistory";
            this.lnkViewHistory.TabStop = true;
            this.lnkViewHistory.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.viewHistory_LinkClicked);
            // 
            // linkPrintPackingSlip
            // 
            resources.ApplyResources(this.linkPrintPackingSlip, "linkPrintPackingSlip");
            this.linkPrintPackingSlip.Name = "linkPrintPackingSlip";
            this.linkPrintPackingSlip.TabStop = true;
            this.linkPrintPackingSlip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.printLink_LinkClicked);
            // 
            // planControlFiles
            // 
            resources.ApplyResources(this.planControlFiles, "planControlFiles");
            this.planControlFiles.Name = "planControlFiles";
            // 
            // progressControl
            // 
            this.progressControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(222)))), ((int)(((byte)(222)))));
            this.progressControl.BorderColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.progressControl, "progressControl");
            this.progressControl.FillColor = System.Drawing.Color.Transparent;
            this.progressControl.Name = "progressControl";
            this.progressControl.SetProgressStyle(System.Windows.Forms.ProgressBarStyle.Continuous);
            this.progressControl.Radius = 0;
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // flowLayoutPanel
            // 
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Controls.Add(this.lnkEditPlan);
            this.flowLayoutPanel.Controls.Add(this.lnkRemove);
            this.flowLayoutPanel.Controls.Add(this.lnkRestore);
            this.flowLayoutPanel.Controls.Add(this.lnkViewHistory);
            this.flowLayoutPanel.Controls.Add(this.linkPrintPackingSlip);
            this.flowLayoutPanel.Controls.Add(this.linkStartFullBackup);
            this.flowLayoutPanel.Controls.Add(this.linkClonePlan);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // linkStartFullBackup
            // 
            resources.ApplyResources(this.linkStartFullBackup, "linkStartFullBackup");
            this.linkStartFullBackup.Name = "linkStartFullBackup";
            this.linkStartFullBackup.TabStop = true;
            this.linkStartFullBackup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkStartFullBackup_LinkClicked);
            // 
            // linkClonePlan
            // 
            resources.ApplyResources(this.linkClonePlan, "linkClonePlan");
            this.linkClonePlan.Name = "linkClonePlan";
            this.linkClonePlan.TabStop = true;
            this.linkClonePlan.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkClonePlan_LinkClicked);
            // 
            // PlanControl
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Name = "PlanControl";
            this.Header.ResumeLayout(false);
            this.Header.PerformLayout();
            this.BadgePanel.ResumeLayout(false);
            this.BadgePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ScheduleIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EmptyPicture)).EndInit();
            this.Body.ResumeLayout(false);
            this.Body.PerformLayout();
            this.SplitArea.Panel1.ResumeLayout(false);
            this.SplitArea.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitArea)).EndInit();
            this.SplitArea.ResumeLayout(false);
            this.panelWithBorderInfo.ResumeLayout(false);
            this.tableLayoutInfo.ResumeLayout(false);
            this.tableLayoutInfo.PerformLayout();
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblBackupTitle;
        private System.Windows.Forms.Label lblSource;
        private System.Windows.Forms.Label lblScheduleTitle;
        private System.Windows.Forms.Label lblSchedule;
        private System.Windows.Forms.Label lblLastRunTitle;
        private System.Windows.Forms.Label lblCurrentStatusTitle;
        private System.Windows.Forms.Label lblCurrentStatus;
        private System.Windows.Forms.Label lblLastRunDate;
        /// <summary>
        /// Default occupant of the result cell, added at column 1, row 4 by InitializeComponent and
        /// swapped out by SetLabel.
        /// </summary>
        private System.Windows.Forms.Label lblLastRunResult;
        private TorbeRo.Backup.Console.Controls.PanelWithBorder panelWithBorderInfo;
        /// <summary>
        /// Holds the title/value grid. Row 4, column 1 is the result cell that SetLabel manages.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutInfo;
        private System.Windows.Forms.Label lblFilesUploadedTitle;
        private System.Windows.Forms.Label lblResultTitle;
        private System.Windows.Forms.LinkLabel lnkEditPlan;
        private System.Windows.Forms.LinkLabel lnkRemove;
        /// <summary>
        /// Red failure link used for VSS errors and interrupted runs. Its clickable range is set
        /// per status in SetStatus.
        /// </summary>
        private System.Windows.Forms.LinkLabel lnkBackupFailed;
        private System.Windows.Forms.LinkLabel lnkRestore;
        private System.Windows.Forms.LinkLabel lnkViewHistory;
        private System.Windows.Forms.Label lblFilesUploaded;
        private System.Windows.Forms.Label lblBackupDurationTitle;
        private System.Windows.Forms.Label lblBackupDuration;
        /// <summary>
        /// Visible only for plans with import settings, as decided in SetPlanInfo.
        /// </summary>
        private System.Windows.Forms.LinkLabel linkPrintPackingSlip;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.LinkLabel linkStartFullBackup;
        /// <summary>
        /// Detailed progress display in the lower split panel. SetStatus sets its value, percent,
        /// times, speed, message and style.
        /// </summary>
        private Console.Controls.PlanControlProgress progressControl;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.LinkLabel linkClonePlan;
        /// <summary>
        /// Shows the uploaded-of-total file count, the current file and the queue warning icon
        /// while a run is in progress.
        /// </summary>
        private Console.Controls.PlanControlFiles planControlFiles;

        #endregion
    }
}
