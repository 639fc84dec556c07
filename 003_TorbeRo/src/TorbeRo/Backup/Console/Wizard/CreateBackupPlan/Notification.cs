/*
 * A wizard page that collects a backup plan's email and Windows event log notification options.
 * Two objects back it. m_notificationSettings holds the account-wide email and SMTP settings and
 * must be supplied through the NotificationSettings setter before that getter, MovedForward or the
 * SMTP handlers read it. m_planNotificationSettings holds the per-plan choices exposed through
 * NotificationObject. Each getter copies the controls into its object and each setter pushes
 * values into the controls, while m_skipMySMTPCheckedChanged stops the SMTP dialog from opening
 * during those assignments. Feature flags hide fields or give the receive checkbox a second role,
 * and MovedForward asks a web service to confirm the addresses before the page is left.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Options;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.WebService;
using System.Text;
using System.Drawing;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    public class Notification : WizardStep
    {
        /// <summary>
        /// Read once in the constructor; when false, UpdateControlsState keeps the SMTP checkbox
        /// and settings link disabled.
        /// </summary>
        private readonly bool m_allowMySMTP;
        /// <summary>
        /// Null until the NotificationSettings setter runs; the getter, OnSMTPChanged and StartSMTP
        /// dereference it without a check.
        /// </summary>
        private GlobalNotificationSettings m_notificationSettings;
        /// <summary>
        /// While true, OnSMTPChanged only refreshes the link state and never opens the SMTP dialog;
        /// it is set during construction and cleared by either settings setter.
        /// </summary>
        private bool m_skipMySMTPCheckedChanged;
        /// <summary>
        /// Replaced by a clone on each NotificationObject assignment, so edits on this page never
        /// reach the caller's object.
        /// </summary>
        private NotificationSettings m_planNotificationSettings = new NotificationSettings();
        /// <summary>
        /// Starts false; while false, UpdateControlsState leaves the detailed-report checkbox
        /// disabled.
        /// </summary>
        private bool m_isSupportGenerateDetailedReport;
        private IContainer components;

        public Notification()
        {
            InitializeComponent();
            Title = Resources.strNotification;
            Description = Resources.strNotificationDescription;
            // Keeps the Checked assignments below from opening the SMTP dialog before any settings
            // have been loaded.
            m_skipMySMTPCheckedChanged = true;
            // Under IsMBS the address, name, subject and own-SMTP fields are hidden; SummaryText
            // and IsValid account for this.
            if (FeatureFlags.IsMBS())
            {
                lblEmail.Visible = false;
                txtEmail.Visible = false;
                lblName.Visible = false;
                txtName.Visible = false;
                chkUseMySMTP.Visible = false;

                lnkSMTPSettings.Visible = false;
                lblSubject.Visible = false;
                textSubject.Visible = false;
                totalFileSizeTooltip.Visible = false;
            }
            m_allowMySMTP = FeatureFlags.IsAllowMySMTP();
            // Under IsNASBackup the receive checkbox is relabelled as the own-SMTP switch, and
            // chkUseMySMTP is hidden and fixed checked. Toggling the receive box then runs
            // OnSMTPChanged as well as OnClickNotification. Unchecking it here changes the
            // designer default of checked, so both handlers fire, but the skip flag makes
            // OnSMTPChanged return early.
            if (FeatureFlags.IsNASBackup())
            {
                cbxReceiveNotification.Text = Resources.strUseMySMTPServer;

                chkUseMySMTP.Visible = false;
                chkUseMySMTP.Checked = true;
                cbxReceiveNotification.CheckedChanged += OnSMTPChanged;
                cbxReceiveNotification.Checked = false;
            }

            chkUseMySMTP.Enabled = m_allowMySMTP;
            // The link needs all three conditions, the same rule UpdateControlsState applies
            // later.
            lnkSMTPSettings.Enabled = m_allowMySMTP && chkUseMySMTP.Checked && cbxReceiveNotification.Checked;
        }

        protected RadioButton rbAllCases;
        private Label lblEmail;
        private TextBox txtEmail;
        private TextBox txtName;
        private Label lblName;

        protected CheckBox chkUseMySMTP;
        private LinkLabel lnkSMTPSettings;
        private Panel panelEventLog;
        private RadioButton rdbEventLogAllCases;
        protected CheckBox checkGenerateDetailedReport;

        /// <summary>
        /// rbFail and rbAllCases share this control as container, so checking one unchecks the
        /// other; setting false therefore selects "all cases".
        /// </summary>
        protected bool OnlyOnFailure
        {
            get
            {
                return rbFail.Checked;
            }
            set
            {
                if (value)
                {
                    rbFail.Checked = true;
                }
                else
                {
                    rbAllCases.Checked = true;
                }
            }
        }

        protected string NotificationEmail { 
            get
            {
                return txtEmail.Text;
            }
            set
            {
                txtEmail.Text = value;                    
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         Localizable(false), Browsable(false)]
        public GlobalNotificationSettings NotificationSettings
        {
            // Writes the current field values into the stored object and returns that same
            // instance, not a copy. Under IsNASBackup UseSMTPServer is always reported true.
            get
            {
                m_notificationSettings.Email = txtEmail.Text;
                m_notificationSettings.UserName = txtName.Text;
                m_notificationSettings.UseSMTPServer = FeatureFlags.IsNASBackup() || chkUseMySMTP.Checked;
                return m_notificationSettings;
            }
            set
            {
                // A null value is ignored and the previous object is kept.
                if (value == null)
                {
                    return;
                }
                // Keeps the caller's reference, so later getter calls change the caller's object.
                m_notificationSettings = value;
                txtEmail.Text = m_notificationSettings.Email;
                txtName.Text = m_notificationSettings.UserName;
                // Assigned before the skip flag is cleared, so if the flag is still set from
                // construction, the CheckedChanged this raises cannot open the SMTP dialog.
                chkUseMySMTP.Checked = FeatureFlags.IsNASBackup() || m_notificationSettings.UseSMTPServer;
                m_skipMySMTPCheckedChanged = false;
            }
        }

        public override string SummaryText
        {
            get
            {

                StringBuilder summary = new StringBuilder();
                summary.AppendLine(Resources.strNotificationOptions);
                var email = txtEmail.Text;
                // Under IsMBS the recipient shown is the connection's SGLogin when a connection
                // exists, otherwise the hidden email field.
                if (FeatureFlags.IsMBS())
                {
                    var ms = EngineSettings.Instance.GetMBSConnection();
                    if (ms != null)
                    {
                        email = ms.SGLogin;
                    }
                }
                // With notifications on, failure-only and report on, and the event log set to all
                // cases, the result is the header followed by four padded lines: recipient,
                // "failure only", detailed report, and the event log text.
                if (cbxReceiveNotification.Checked)
                {
                    summary.Append(Constants.SummaryPadding);
                    summary.AppendFormat(Resources.strSendNotificationTo, email);
                    summary.AppendLine();

                    summary.Append(Constants.SummaryPadding);
                    if (OnlyOnFailure)
                    {
                        summary.Append(Resources.strFailureOnly);
                    }
                    else
                    {
                        summary.Append(Resources.strInAllCases);
                    }
                    if (checkGenerateDetailedReport.Checked)
                    {
                        summary.AppendLine();
                        summary.Append(Constants.SummaryPadding);
                        summary.Append(Resources.strBackupPlanOverviewGenerateDetailedReport);
                    }
                    
                }
                else
                {
                    summary.Append(Constants.SummaryPadding);
                    summary.Append(Resources.strNotSendNotification);
                }

                if (chkAddToEventLog.Checked)
                {
                    summary.AppendLine();
                    summary.Append(Constants.SummaryPadding);
                    if (rdbEventLogAllCases.Checked)
                    {
                        summary.Append(Resources.strNotificationSummaryAddToWinEventLogWhenCompletes);
                    }
                    else
                    {
                        summary.Append(Resources.strNotificationSummaryAddToWinEventLogIfFails);
                    }
                }

                return summary.ToString();
            }
        }

        public NotificationSettings NotificationObject
        {
            get 
            {
                m_planNotificationSettings.SendNotification = cbxReceiveNotification.Checked;
                // OnlyOnFailure is copied only while sending is enabled; otherwise the value from
                // the last assignment is kept.
                if(m_planNotificationSettings.SendNotification)
                {
                    m_planNotificationSettings.OnlyOnFailure = OnlyOnFailure;
                }                
                m_planNotificationSettings.GenerateReport = checkGenerateDetailedReport.Checked;
                m_planNotificationSettings.Subject = textSubject.Text;
                return m_planNotificationSettings; 
            }
            set
            {
                // Null means the plan has no settings: defaults are loaded, then notifications are
                // switched off.
                if (value == null)
                {
                    LoadDefaults();
                    cbxReceiveNotification.Checked = false;
                    return;
                }
                m_skipMySMTPCheckedChanged = true;
                m_planNotificationSettings = value.Clone();
                // These assignments raise CheckedChanged, and under IsNASBackup that includes
                // OnSMTPChanged, which the flag set above turns into a no-op.
                cbxReceiveNotification.Checked = value.SendNotification;
                checkGenerateDetailedReport.Checked = value.GenerateReport;
                if(value.SendNotification)                
                {
                    // The radio buttons are only updated when sending is on, so they otherwise
                    // keep their current state.
                    OnlyOnFailure = value.OnlyOnFailure;
                } 
                textSubject.Text = m_planNotificationSettings.Subject;
                // After this the flag is false even if NotificationSettings was never assigned.
                m_skipMySMTPCheckedChanged = false;
            }
        }

        [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public WindowsEventLogNotificationSettings WindowsEventLogNotificationSettings
        {
            get
            {
                // Builds a new object on each read; "only on failure" follows rdbEventLogFails
                // even when event logging is off.
                return new WindowsEventLogNotificationSettings() {SendNotification = chkAddToEventLog.Checked, OnlyOnFailure = rdbEventLogFails.Checked};
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                chkAddToEventLog.Checked = value.SendNotification;
                if(value.OnlyOnFailure)
                {
                    rdbEventLogFails.Checked = true;
                }
                else
                {
                    rdbEventLogAllCases.Checked = true;
                }
            }
        }        

        private Label lblSubject;
        private TextBox textSubject;
        private PictureBox totalFileSizeTooltip;
        private ToolTip toolTip;
        protected RadioButton rbFail;

        protected CheckBox cbxReceiveNotification;
        protected CheckBox chkAddToEventLog;
        protected RadioButton rdbEventLogFails;


        public bool IsSupportGenerateDetailedReport
        {
            get
            {
                return m_isSupportGenerateDetailedReport;
            }
            set
            {
                m_isSupportGenerateDetailedReport = value;                
                // Turning support off also clears the checkbox, so NotificationObject then reports
                // GenerateReport false.
                if(!value )
                {
                    checkGenerateDetailedReport.Checked = false;
                }
                UpdateControlsState();
            }
        }
        /// <summary>
        /// Persists only the failure-only choice to the console's defaults; LoadDefaults reads it
        /// back.
        /// </summary>
        public void SaveDefaults()
        {
            var nd = SettingsManager.GetConsoleOptions().NotificationDefaults;
            nd.OnlyOnFailure = OnlyOnFailure;
            AppSettingsStore.Save();
        }
        public override void MovedForward(CancelEventArgs e)
        {
            // Confirmation only runs when the account's own SMTP server is not used; under
            // IsNASBackup UseSMTPServer is always true, so this block is skipped.
            if(!NotificationSettings.UseSMTPServer)
            {
                m_wizardForm.Cursor = Cursors.WaitCursor;
                try
                {
                    NotificationSettings ns = NotificationObject;
                    if (ns.SendNotification)
                    {
                        string error;

                        // Separators are normalised first: EmailSeparatorStr becomes
                        // EmailSeparator, and any ';' left afterwards becomes ','. The field is
                        // rewritten only when the text actually differs.
                        string newValue = NotificationEmail.Replace(Constants.EmailSeparatorStr, Constants.EmailSeparator).Replace(';', ',');
                        if (string.CompareOrdinal(newValue, NotificationEmail) != 0)
                        {
                            NotificationEmail = newValue;
                        }

                        var result = WebServiceFactory.GetNotification().IsEmailAddressesConfirmed(NotificationEmail,
                            txtName.Text, EngineSettings.ProductAlias, out error);

                        // An unconfirmed address only produces an informational message; e is not
                        // cancelled, so the wizard still moves on and the defaults are still
                        // saved.
                        if(!result)
                        {
                            MessageBox.Show(m_wizardForm, string.Format(Resources.strConfirmationNotification, error),
                                EngineSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        SaveDefaults();
                    }
                }
                catch(Exception ex)
                {
                    Log.ErrorWithException(Resources.strIOErrorOccured, ex);
                }
                m_wizardForm.Cursor = Cursors.Default;
            }
            base.MovedForward(e);
        }

        /// <summary>
        /// Everything hinges on the receive checkbox. The report option also requires
        /// IsSupportGenerateDetailedReport, and the SMTP controls also require m_allowMySMTP. The
        /// link additionally needs chkUseMySMTP checked.
        /// </summary>
        private void UpdateControlsState()
        {
            var enabled = cbxReceiveNotification.Checked;
            rbFail.Enabled = enabled;
            rbAllCases.Enabled = enabled;

            lblEmail.Enabled = enabled;
            lblName.Enabled = enabled;
            txtEmail.Enabled = enabled;
            txtName.Enabled = enabled;
            lblSubject.Enabled = enabled;
            textSubject.Enabled = enabled;
            checkGenerateDetailedReport.Enabled = enabled && IsSupportGenerateDetailedReport;

            chkUseMySMTP.Enabled = m_allowMySMTP ? enabled : false;
            lnkSMTPSettings.Enabled = m_allowMySMTP && enabled && chkUseMySMTP.Checked;
        }

        public override bool IsValid
        {
            get
            {
                // Under IsMBS the address field is hidden, so the page always passes.
                if(FeatureFlags.IsMBS())
                {
                    return true;
                }
                // The page fails only when notifications are on and the address box is empty;
                // whitespace counts as filled in.
                return !cbxReceiveNotification.Checked || !string.IsNullOrEmpty(txtEmail.Text);                
            }
        }



        public override void FocusEmail()
        {
            base.FocusEmail();
            txtEmail.Focus();
        }        

        /// <summary>
        /// Address and name come from the engine's global notification settings, and the
        /// failure-only choice from the console defaults written by SaveDefaults.
        /// </summary>
        private void LoadDefaults()
        {
            var nd = SettingsManager.GetConsoleOptions().NotificationDefaults;
            txtEmail.Text = EngineSettings.Instance.NotificationSettings.Email;
            txtName.Text = EngineSettings.Instance.NotificationSettings.UserName;
            OnlyOnFailure = nd.OnlyOnFailure;
        }

        /// <summary>
        /// Wired to the receive checkbox's CheckedChanged, so control states are recomputed before
        /// OnChanged reports the edit.
        /// </summary>
        private void OnClickNotification(object sender, EventArgs e)
        {
            UpdateControlsState();
            OnChanged();
        }

        /// <summary>
        /// Only the address box is wired here, so name and subject edits do not call OnChanged.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        /// <summary>
        /// The link state is refreshed on every call. The dialog opens only when not suppressed,
        /// both checkboxes are checked and no server is stored yet. Under IsNASBackup this handler
        /// also serves the receive checkbox, and chkUseMySMTP is fixed checked.
        /// </summary>
        private void OnSMTPChanged(object sender, EventArgs e)
        {
            lnkSMTPSettings.Enabled = chkUseMySMTP.Checked && cbxReceiveNotification.Checked;
            if(m_skipMySMTPCheckedChanged)
            {
                return;
            }
            if (!chkUseMySMTP.Checked)
            {
                return;
            }
            if (!cbxReceiveNotification.Checked)
            {
                return;
            }

            if(string.IsNullOrEmpty(m_notificationSettings.Server))
            {
                StartSMTP(sender, null);
            }
        }

        /// <summary>
        /// Also the link's click handler. It pre-fills the dialog from the account settings and
        /// passes the trimmed recipient address.
        /// </summary>
        private void StartSMTP(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SMTPSettings frm = new SMTPSettings();
            frm.SetServer(m_notificationSettings.Server);
            frm.SetPort(m_notificationSettings.Port);
            frm.SetEmailFrom(m_notificationSettings.EmailFrom);
            frm.SetUseSsl(m_notificationSettings.UseSSL);
            frm.SetAuthRequired(m_notificationSettings.SMTPRequiresAuthentication);
            frm.SetUser(m_notificationSettings.SMTPUser);
            frm.SetPassword(m_notificationSettings.SMTPPassword);
            frm.RecipientEmail = txtEmail.Text.Trim();
            // On cancel an existing server is kept. Without one, the switch that led here is
            // turned back off: the receive box under IsNASBackup, otherwise chkUseMySMTP. The
            // resulting CheckedChanged returns early because that box is now unchecked.
            if (frm.ShowDialog(this) != DialogResult.OK)
            {
                if(string.IsNullOrEmpty(m_notificationSettings.Server))
                {
                    if (FeatureFlags.IsNASBackup())
                    {
                        cbxReceiveNotification.Checked = false;
                        return;
                    }
                    chkUseMySMTP.Checked = false;
                }
                return;
            }
            // Only a confirmed dialog overwrites the account settings, and every SMTP field is
            // copied back.
            m_notificationSettings.Server = frm.GetServer();
            m_notificationSettings.Port = frm.GetPort();
            m_notificationSettings.EmailFrom = frm.GetEmailFrom();
            m_notificationSettings.UseSSL = frm.GetUseSsl();
            m_notificationSettings.SMTPRequiresAuthentication = frm.GetAuthRequired();
            m_notificationSettings.SMTPUser = frm.GetUser();
            m_notificationSettings.SMTPPassword = frm.GetPassword();
        }

        private void OnEventLogNotificationChanged(object sender, EventArgs e)
        {
            // The event log radio buttons can only be changed while their checkbox is both enabled
            // and checked; the designer starts it checked with "fails" selected.
            panelEventLog.Enabled = chkAddToEventLog.Enabled && chkAddToEventLog.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Notification));
            this.panelEventLog = new System.Windows.Forms.Panel();
            this.rdbEventLogAllCases = new System.Windows.Forms.RadioButton();
            this.rdbEventLogFails = new System.Windows.Forms.RadioButton();
            this.chkAddToEventLog = new System.Windows.Forms.CheckBox();
            this.lnkSMTPSettings = new System.Windows.Forms.LinkLabel();
            this.chkUseMySMTP = new System.Windows.Forms.CheckBox();
            this.rbFail = new System.Windows.Forms.RadioButton();
            this.rbAllCases = new System.Windows.Forms.RadioButton();
            this.cbxReceiveNotification = new System.Windows.Forms.CheckBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.checkGenerateDetailedReport = new System.Windows.Forms.CheckBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.textSubject = new System.Windows.Forms.TextBox();
            this.totalFileSizeTooltip = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelEventLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.totalFileSizeTooltip)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEventLog
            // 
            this.panelEventLog.Controls.Add(this.rdbEventLogAllCases);
            this.panelEventLog.Controls.Add(this.rdbEventLogFails);
            resources.ApplyResources(this.panelEventLog, "panelEventLog");
            this.panelEventLog.Name = "panelEventLog";
            // 
            // rdbEventLogAllCases
            // 
            resources.ApplyResources(this.rdbEventLogAllCases, "rdbEventLogAllCases");
            this.rdbEventLogAllCases.Name = "rdbEventLogAllCases";
            this.rdbEventLogAllCases.TabStop = true;
            this.rdbEventLogAllCases.UseVisualStyleBackColor = true;
            // 
            // rdbEventLogFails
            // 
            resources.ApplyResources(this.rdbEventLogFails, "rdbEventLogFails");
            this.rdbEventLogFails.Checked = true;
            this.rdbEventLogFails.Name = "rdbEventLogFails";
            this.rdbEventLogFails.TabStop = true;
            this.rdbEventLogFails.UseVisualStyleBackColor = true;
            // 
            // chkAddToEventLog
            // 
            resources.ApplyResources(this.chkAddToEventLog, "chkAddToEventLog");
            this.chkAddToEventLog.Checked = true;
            this.chkAddToEventLog.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAddToEventLog.Name = "chkAddToEventLog";
            this.chkAddToEventLog.UseVisualStyleBackColor = true;
            this.chkAddToEventLog.CheckedChanged += new System.EventHandler(this.OnEventLogNotificationChanged);
            // 
            // lnkSMTPSettings
            // 
            resources.ApplyResources(this.lnkSMTPSettings, "lnkSMTPSettings");
            this.lnkSMTPSettings.Name = "lnkSMTPSettings";
            this.lnkSMTPSettings.TabStop = true;
            this.lnkSMTPSettings.UseCompatibleTextRendering = true;
            this.lnkSMTPSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.StartSMTP);
            // 
            // chkUseMySMTP
            // 
            resources.ApplyResources(this.chkUseMySMTP, "chkUseMySMTP");
            this.chkUseMySMTP.Name = "chkUseMySMTP";
            this.chkUseMySMTP.UseVisualStyleBackColor = true;
            this.chkUseMySMTP.CheckedChanged += new System.EventHandler(this.OnSMTPChanged);
            // 
            // rbFail
            // 
            resources.ApplyResources(this.rbFail, "rbFail");
            this.rbFail.Checked = true;
            this.rbFail.Name = "rbFail";
            this.rbFail.TabStop = true;
            this.rbFail.UseVisualStyleBackColor = true;
            // 
            // rbAllCases
            // 
            resources.ApplyResources(this.rbAllCases, "rbAllCases");
            this.rbAllCases.Name = "rbAllCases";
            this.rbAllCases.UseVisualStyleBackColor = true;
            // 
            // cbxReceiveNotification
            // 
            resources.ApplyResources(this.cbxReceiveNotification, "cbxReceiveNotification");
            this.cbxReceiveNotification.Checked = true;
            this.cbxReceiveNotification.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxReceiveNotification.Name = "cbxReceiveNotification";
            this.cbxReceiveNotification.UseVisualStyleBackColor = true;
            this.cbxReceiveNotification.CheckedChanged += new System.EventHandler(this.OnClickNotification);
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // checkGenerateDetailedReport
            // 
            resources.ApplyResources(this.checkGenerateDetailedReport, "checkGenerateDetailedReport");
            this.checkGenerateDetailedReport.Name = "checkGenerateDetailedReport";
            this.checkGenerateDetailedReport.UseVisualStyleBackColor = true;
            // 
            // lblSubject
            // 
            resources.ApplyResources(this.lblSubject, "lblSubject");
            this.lblSubject.Name = "lblSubject";
            // 
            // textSubject
            // 
            resources.ApplyResources(this.textSubject, "textSubject");
            this.textSubject.Name = "textSubject";
            // 
            // totalFileSizeTooltip
            // 
            resources.ApplyResources(this.totalFileSizeTooltip, "totalFileSizeTooltip");
            this.totalFileSizeTooltip.Image = global::TorbeRo.Backup.Console.Properties.Resources.tooltip;
            this.totalFileSizeTooltip.Name = "totalFileSizeTooltip";
            this.totalFileSizeTooltip.TabStop = false;
            this.toolTip.SetToolTip(this.totalFileSizeTooltip, resources.GetString("totalFileSizeTooltip.ToolTip"));
            // 
            // Notification
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.totalFileSizeTooltip);
            this.Controls.Add(this.checkGenerateDetailedReport);
            this.Controls.Add(this.panelEventLog);
            this.Controls.Add(this.chkAddToEventLog);
            this.Controls.Add(this.lnkSMTPSettings);
            this.Controls.Add(this.chkUseMySMTP);
            this.Controls.Add(this.textSubject);
            this.Controls.Add(this.lblSubject);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.cbxReceiveNotification);
            this.Controls.Add(this.rbAllCases);
            this.Controls.Add(this.rbFail);
            this.Name = "Notification";
            this.panelEventLog.ResumeLayout(false);
            this.panelEventLog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.totalFileSizeTooltip)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
