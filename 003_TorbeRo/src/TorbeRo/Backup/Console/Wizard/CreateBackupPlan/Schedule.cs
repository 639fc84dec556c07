/*
 * Wizard step where the user picks when a backup plan runs. It mirrors the chosen schedule as text
 * in a read-only box, builds the summary line for the wizard, and asks before moving forward past
 * a one-time date already gone. Each schedule change, share-usage update or settings dialog that
 * returns success runs UpdateWarnings. UpdateWarnings decides which warning prompts show and then
 * calls OnChanged. Handlers for the mapped-drive exclusion link are added and removed through
 * lock-free methods.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Controls.Schedule;
using TorbeRo.Backup.Console.Dialogs;
using System.Text;
using TorbeRo.Base;
using TorbeRo.Shared.Controls;
using TorbeRo.Shared;
using TorbeRo.Backup.Engine.Utils.Schedule;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    using AccountPrivileges = ServiceAccountManager;
    public partial class Schedule : WizardStep
    {
        /// <summary>
        /// Set only through SetShareUsage and read only by UpdateWarnings. Until that call both are
        /// false, so the non-admin warning stays hidden.
        /// </summary>
        private bool m_isShareFolderUsed;
        private bool m_isNetworkOrMappedShareUsed;
        /// <summary>
        /// Raised when the mapped-drive warning link is clicked. Subscribers come only through
        /// AddExcludeMappedDriveLinkClicked and RemoveExcludeMappedDriveLinkClicked.
        /// </summary>
        private EventHandler ExcludeMappedDriveLinkClicked;
        /// <summary>
        /// These three strings are protected so derived steps can change the summary wording.
        /// </summary>
        protected string m_strPlanIsNotScheduled = Resources.strBackupIsNotScheduled;
        protected string m_strSchedulePlan = Resources.strScheduleBackup;
        protected string m_strRunPlanOnStartup = Resources.summaryText_RunMissedBackupOnStart;

        public Schedule()
        {
            // Must run first, because the lines below read and format texts that
            // InitializeComponent loads from resources.
            InitializeComponent();

            Title = Resources.strScheduleTitle;
            Description = Resources.strScheduleDescription;
            noteDesktopRemoteShare.NoteText =
                string.Format(noteDesktopRemoteShare.NoteText, TorbeRo.Backup.Product.Resources.ServiceName);
            warningNonAdminAccount.WarningText = string.Format(warningNonAdminAccount.WarningText, TorbeRo.Backup.Product.Resources.strProductName);
            // Keeps the link start from resources but sets its length to the product name length,
            // so the link covers the name just placed into the text.
            warningNonAdminAccount.WarningLinkArea = new LinkArea(warningNonAdminAccount.WarningLinkArea.Start,
                TorbeRo.Backup.Product.Resources.strProductName.Length);
        }

        #region HostWizardStep Members

        public ScheduleSettings ScheduleObject
        {
            get { return scheduleControl.Schedule; }
            set
            {
                try
                {
                    // Unhooking the handler stops a programmatic assignment from running
                    // UpdateWarnings and OnChanged. A null value throws at ToString at the latest,
                    // and the finally block still re-subscribes.
                    scheduleControl.Changed -= scheduleControl_Changed;
                    scheduleControl.Schedule = value;
                    txtSchedule.Text = value.ToString();
                }
                finally
                {
                    scheduleControl.Changed += scheduleControl_Changed;
                }
            }
        }

        public bool ForceMissed
        {
            get { return scheduleControl.ForceMissedBackup; }
            set { scheduleControl.ForceMissedBackup = value; }
        }

        public override string SummaryText
        {
            // A disabled schedule gives one line. Otherwise the header line comes first, then the
            // prefix with the schedule text. An optional stop-after line follows when StopAfter is
            // not TimeSpan.MaxValue, and an optional missed-run line when ForceMissed is set. For
            // example, an enabled schedule with a 2-hour limit and no forced run gives header,
            // schedule and stop lines, ending with a newline.
            get
            {
                var c = new StringBuilder();

                if (!scheduleControl.Schedule.Enabled)
                {
                    c.AppendLine(m_strPlanIsNotScheduled);
                    return c.ToString();
                }

                c.AppendLine(m_strSchedulePlan);
                c.Append(Localization.ResourceKeys.C());
                c.Append(txtSchedule.Text);

                if (scheduleControl.Schedule.StopAfter != TimeSpan.MaxValue)
                {
                    c.AppendLine();
                    c.Append(Localization.ResourceKeys.C());
                    c.AppendFormat(Resources.strStopThePlan, scheduleControl.Schedule.StopAfter);
                }

                if (ForceMissed)
                {
                    c.AppendLine();
                    c.Append(Localization.ResourceKeys.C());
                    c.Append(this.m_strRunPlanOnStartup);
                }

                c.AppendLine();

                return c.ToString();
            }
        }

        public override bool IsValid
        {
            // This step never blocks the wizard on validity.
            get { return true; }
        }

        public bool InstantBackupVisible
        {
            get { return scheduleControl.InstantBackupVisible; }
            set { scheduleControl.InstantBackupVisible = value; }
        }

        #endregion HostWizardStep Members

        public override void MovedForward(CancelEventArgs c)
        {
            base.MovedForward(c);

            // Only one-time schedules are checked. The date is compared with the local time,
            // DateTime.Now.
            if (scheduleControl.Schedule.RecurType != RecurType.Once)
                return;
            if (scheduleControl.Schedule.OnceDate >= DateTime.Now)
                return;

            // No is the default button. Answering No cancels the move and keeps the user on this
            // step.
            if (MessageBox.Show(m_wizardForm, Resources.strScheduledDateInPast, m_wizardForm.Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
                == DialogResult.No)
            {
                c.Cancel = true;
            }
        }

        /// <summary>
        /// c says a share folder is used; d says a network or mapped share is used.
        /// </summary>
        public void SetShareUsage(bool c, bool d)
        {
            m_isShareFolderUsed = c;
            m_isNetworkOrMappedShareUsed = d;

            UpdateWarnings();
        }

        private void UpdateWarnings()
        {
            // Every prompt is reset to hidden first. The mapped-drive and remote-share notes are
            // never turned back on here.
            warningProxy.Visible = false;
            warningMappedDrive.Visible = false;
            warningNonAdminAccount.Visible = false;
            noteDesktopRemoteShare.Visible = false;
            noteWHSRemoteShare.Visible = false;

            warningProxy.Visible = EngineSettings.Instance.Proxer.UseDefault &&
                                        EngineSettings.Instance.Proxer.UseProxy;

            // The non-admin warning can show only when the proxy warning is hidden, o() is true,
            // p() is false, a share is in use, and C() returns false.
            if (!warningProxy.Visible && FeatureFlags.o() && !FeatureFlags.p())
            {
                if (m_isShareFolderUsed || m_isNetworkOrMappedShareUsed)
                {
                    if (!AccountPrivileges.C())
                    {
                        warningNonAdminAccount.Visible = true;
                    }
                }
            }

            // Runs on every path, so the wizard always hears about the change.
            OnChanged();
        }

        private void scheduleControl_Changed(object c, ScheduleChangedEventArgs d)
        {
            // Keeps the summary text box in step with the control and then re-checks the warnings.
            txtSchedule.Text = d.Schedule.ToString();

            UpdateWarnings();
        }

        private void warningProxy_LinkClicked(object c, LinkLabelLinkClickedEventArgs d)
        {
            try
            {
                Options proxyoptions = new Options();
                proxyoptions.ShowOnlyTab(Options.TabKind.Proxy);
                // Modal, so UpdateWarnings runs after the proxy settings may have been edited. If
                // the dialog throws, the error is logged, nothing is raised, and the warnings are
                // not refreshed.
                proxyoptions.ShowDialog(this);

                UpdateWarnings();
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.GL(), ex);
            }
        }

        private void warningMappedDrive_LinkClicked(object c, LinkLabelLinkClickedEventArgs d)
        {
            // Passes the original sender with EventArgs.Empty and does nothing when there are no
            // subscribers.
            if (ExcludeMappedDriveLinkClicked != null)
                ExcludeMappedDriveLinkClicked(c, EventArgs.Empty);
        }

        private void warningNonAdminAccount_LinkClicked(object c, LinkLabelLinkClickedEventArgs d)
        {
            // The warnings are refreshed only when ConfigureServiceLogon reports success. This
            // link passes false; the desktop note link below passes true.
            if (ConsoleActions.ConfigureServiceLogon(false))
                UpdateWarnings();
        }

        private void noteDesktopRemoteShare_LinkClicked(object c, LinkLabelLinkClickedEventArgs d)
        {
            if (ConsoleActions.ConfigureServiceLogon(true))
                UpdateWarnings();
        }

        public void AddExcludeMappedDriveLinkClicked(EventHandler value)
        {
            {
                var current = ExcludeMappedDriveLinkClicked;
                EventHandler previous;

                do
                {
                    previous = current;

                    var combined = (EventHandler)Delegate.Combine(previous, value);
                    // CompareExchange stores the combined delegate only if the field still equals
                    // the snapshot. Otherwise the loop retries with the newer value, so two
                    // concurrent adds both survive.
                    current = System.Threading.Interlocked.CompareExchange(ref ExcludeMappedDriveLinkClicked, (combined), previous);
                } while (current != previous);
            }
        }

        public void RemoveExcludeMappedDriveLinkClicked(EventHandler value)
        {
            {
                var current = ExcludeMappedDriveLinkClicked;
                EventHandler previous;

                do
                {
                    previous = current;

                    // Same retry loop as the add method. Removing a handler that is not subscribed
                    // leaves the list unchanged.
                    var removed = (EventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref ExcludeMappedDriveLinkClicked, (removed), previous);
                } while (current != previous);
            }
        }
    }
}
