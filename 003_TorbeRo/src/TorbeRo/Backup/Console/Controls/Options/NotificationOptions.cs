/*
 * Edits where notification emails go and how they are sent, working against the shared
 * EngineSettings.Instance.NotificationSettings object. PreInit copies the address, user name and
 * SMTP choice into the controls, and Validate writes them back. SMTP server details are edited
 * through the SMTPSettings dialog on a working clone held in m_tempSMTPSettings. That clone
 * reaches the shared settings only when Validate runs with the custom-SMTP radio checked. Checking
 * that radio opens the dialog by itself when no server is known yet, and a flag suppresses this
 * while PreInit sets the radio from code.
 */
#region Using Directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Engine;
using TorbeRo.Wizard;

#endregion

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class NotificationOptions : BaseOptions
    {
        #region Data

        private bool m_allowMySMTP;
        /// <summary>
        /// Set to true only around the programmatic check in PreInit. While it is set,
        /// rdbMySMTP_CheckedChanged still updates the link but does not open the SMTP dialog during
        /// loading.
        /// </summary>
        private bool m_skipMySMTPCheckedChanged;
        /// <summary>
        /// Working copy of the SMTP fields. It stays null until the link handler first runs, then
        /// is cloned from the shared settings, so dialog edits stay off the shared object until
        /// Validate copies them.
        /// </summary>
        private GlobalNotificationSettings m_tempSMTPSettings;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblSpecifyEmailAddress;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label line2;
        private System.Windows.Forms.Label lblHowSend;
        private System.Windows.Forms.RadioButton rdbCBLService;
        private System.Windows.Forms.RadioButton rdbMySMTP;
        private System.Windows.Forms.LinkLabel lnkSMTPSettings;

        #endregion Data

        #region Properties
        /// <summary>
        /// Indicates whether is all entries valid
        /// </summary>
        public override bool IsInit
        {
            // Always true: the page never reports invalid entries, whatever the fields contain.
            get { return true;}
        }

        /// <summary>
        /// Indicates whether was any change in options in this instance of control
        /// </summary>
        public override bool IsChanged
        {
            // Always true, so the page reports a change even when nothing was edited.
            get { return true; }
        }
        #endregion Properties

        #region .ctor
        /// <summary>
        /// Constructor
        /// </summary>
        public NotificationOptions()
        {
            InitializeComponent();

            // The feature check runs once per control instance; when it fails, the custom-SMTP
            // radio can never be selected.
            m_allowMySMTP = FeatureFlags.IsCustomSmtpAllowed();
            rdbMySMTP.Enabled = m_allowMySMTP;
            // The designer leaves rdbCBLService checked, so rdbMySMTP is unchecked here and the
            // link starts disabled. rdbMySMTP_CheckedChanged enables it later when the radio is
            // checked.
            lnkSMTPSettings.Enabled = m_allowMySMTP && rdbMySMTP.Checked;
        }

        #endregion .ctor

        #region Main Methods

        /// <summary>
        /// Load notification settings and apply them to the UI
        /// </summary>
        public override void PreInit()
        {
            txtEmail.Text = EngineSettings.Instance.NotificationSettings.Email;
            txtUserName.Text = EngineSettings.Instance.NotificationSettings.UserName;
            // Otherwise the designer default, rdbCBLService, stays checked. Setting Checked raises
            // rdbMySMTP_CheckedChanged synchronously, and the flag limits that handler to enabling
            // the link.
            if (EngineSettings.Instance.NotificationSettings.UseSMTPServer)
            {
                m_skipMySMTPCheckedChanged = true;
                rdbMySMTP.Checked = true;
                m_skipMySMTPCheckedChanged = false;
            }
        }

        /// <summary>
        /// Saves settings
        /// </summary>
        /// <returns>false in case of failure.</returns>
        public override bool Validate()
        {
            try
            {
                // Values are stored trimmed, and empty strings are accepted without any format
                // check.
                EngineSettings.Instance.NotificationSettings.Email = this.txtEmail.Text.Trim();
                EngineSettings.Instance.NotificationSettings.UserName = this.txtUserName.Text.Trim();

                // The choice is saved even when m_tempSMTPSettings is null. In that case the
                // server fields already stored stay as they were.
                EngineSettings.Instance.NotificationSettings.UseSMTPServer = rdbMySMTP.Checked;
                // Server fields are copied only when the custom option is selected and the dialog
                // has been opened at least once in this instance. Choosing rdbCBLService leaves
                // previously stored server details untouched.
                if (rdbMySMTP.Checked && m_tempSMTPSettings != null)
                {
                    EngineSettings.Instance.NotificationSettings.Server = m_tempSMTPSettings.Server;
                    EngineSettings.Instance.NotificationSettings.Port = m_tempSMTPSettings.Port;
                    EngineSettings.Instance.NotificationSettings.EmailFrom = m_tempSMTPSettings.EmailFrom;
                    EngineSettings.Instance.NotificationSettings.UseSSL = m_tempSMTPSettings.UseSSL;
                    EngineSettings.Instance.NotificationSettings.SMTPRequiresAuthentication = m_tempSMTPSettings.SMTPRequiresAuthentication;
                    EngineSettings.Instance.NotificationSettings.SMTPUser = m_tempSMTPSettings.SMTPUser;
                    EngineSettings.Instance.NotificationSettings.SMTPPassword = m_tempSMTPSettings.SMTPPassword;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the assignments is shown in a message box captioned with the
                // owning form's title, and failure is reported by returning false.
                MessageBox.Show(this.FindForm(), ex.Message, this.FindForm().Text, 
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Show dialog with SMTP Settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lnkSMTPSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The clone is made lazily on first use, so reopening the dialog shows the unsaved
            // values from earlier opens.
            if (m_tempSMTPSettings == null)
            {
                m_tempSMTPSettings = (GlobalNotificationSettings)EngineSettings.Instance.NotificationSettings.Clone();
            }

            SMTPSettings dlg = new SMTPSettings();
            dlg.SetServer(m_tempSMTPSettings.Server);
            dlg.SetPort(m_tempSMTPSettings.Port);
            dlg.SetEmailFrom(m_tempSMTPSettings.EmailFrom);
            dlg.SetUseSsl(m_tempSMTPSettings.UseSSL);
            dlg.SetAuthRequired(m_tempSMTPSettings.SMTPRequiresAuthentication);
            dlg.SetUser(m_tempSMTPSettings.SMTPUser);
            dlg.SetPassword(m_tempSMTPSettings.SMTPPassword);
            dlg.RecipientEmail = txtEmail.Text.Trim();

            // Any result other than OK discards the dialog values. If the working copy still has
            // no server, the radio falls back to rdbCBLService. That unchecks rdbMySMTP and,
            // through its CheckedChanged handler, disables the link again.
            if (DialogResult.OK!=dlg.ShowDialog(this))
            {
                if (string.IsNullOrEmpty(m_tempSMTPSettings.Server))
                {
                    rdbCBLService.Checked = true;
                }
                return;
            }
            // Values are taken only after OK, and only into the working copy; Validate publishes
            // them later.
            m_tempSMTPSettings.Server = dlg.GetServer();
            m_tempSMTPSettings.Port = dlg.GetPort();
            m_tempSMTPSettings.EmailFrom = dlg.GetEmailFrom();
            m_tempSMTPSettings.UseSSL = dlg.GetUseSsl();
            m_tempSMTPSettings.SMTPRequiresAuthentication = dlg.GetAuthRequired();
            m_tempSMTPSettings.SMTPUser = dlg.GetUser();
            m_tempSMTPSettings.SMTPPassword = dlg.GetPassword();
        }

        /// <summary>
        /// Disable or enable smtp settings link
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdbMySMTP_CheckedChanged(object sender, EventArgs e)
        {
            // The link state follows the radio before the skip check, so it is also correct while
            // PreInit is loading.
            lnkSMTPSettings.Enabled = rdbMySMTP.Checked;
            if (m_skipMySMTPCheckedChanged) return;

            if (rdbMySMTP.Checked)
            {
                // The dialog opens by itself only when neither the saved settings nor the working
                // copy has a server; otherwise the user opens it through the link. The handler
                // does not read its event args, so passing null is harmless there.
                if (String.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.Server))
                {
                    //if settings were loaded - do not show dialog
                    if (m_tempSMTPSettings == null || String.IsNullOrEmpty(m_tempSMTPSettings.Server))
                    {
                        lnkSMTPSettings_LinkClicked(sender, null);
                    }
                }
            }
        }

        #endregion Main Methods


        #region Component Designer generated code
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationOptions));
            this.lblSpecifyEmailAddress = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.line2 = new System.Windows.Forms.Label();
            this.lblHowSend = new System.Windows.Forms.Label();
            this.rdbCBLService = new System.Windows.Forms.RadioButton();
            this.rdbMySMTP = new System.Windows.Forms.RadioButton();
            this.lnkSMTPSettings = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // line
            // 
            resources.ApplyResources(this.line, "line");
            // 
            // lblSpecifyEmailAddress
            // 
            resources.ApplyResources(this.lblSpecifyEmailAddress, "lblSpecifyEmailAddress");
            this.lblSpecifyEmailAddress.Name = "lblSpecifyEmailAddress";
            // 
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            this.txtEmail.Name = "txtEmail";
            // 
            // txtUserName
            // 
            resources.ApplyResources(this.txtUserName, "txtUserName");
            this.txtUserName.Name = "txtUserName";
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // lblUserName
            // 
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.Name = "lblUserName";
            // 
            // line2
            // 
            resources.ApplyResources(this.line2, "line2");
            this.line2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.line2.Name = "line2";
            // 
            // lblHowSend
            // 
            resources.ApplyResources(this.lblHowSend, "lblHowSend");
            this.lblHowSend.Name = "lblHowSend";
            // 
            // rdbCBLService
            // 
            resources.ApplyResources(this.rdbCBLService, "rdbCBLService");
            this.rdbCBLService.Checked = true;
            this.rdbCBLService.Name = "rdbCBLService";
            this.rdbCBLService.TabStop = true;
            this.rdbCBLService.UseVisualStyleBackColor = true;
            // 
            // rdbMySMTP
            // 
            resources.ApplyResources(this.rdbMySMTP, "rdbMySMTP");
            this.rdbMySMTP.Name = "rdbMySMTP";
            this.rdbMySMTP.UseVisualStyleBackColor = true;
            this.rdbMySMTP.CheckedChanged += new System.EventHandler(this.rdbMySMTP_CheckedChanged);
            // 
            // lnkSMTPSettings
            // 
            resources.ApplyResources(this.lnkSMTPSettings, "lnkSMTPSettings");
            this.lnkSMTPSettings.Name = "lnkSMTPSettings";
            this.lnkSMTPSettings.TabStop = true;
            this.lnkSMTPSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSMTPSettings_LinkClicked);
            // 
            // NotificationOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkSMTPSettings);
            this.Controls.Add(this.rdbMySMTP);
            this.Controls.Add(this.rdbCBLService);
            this.Controls.Add(this.lblHowSend);
            this.Controls.Add(this.line2);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblSpecifyEmailAddress);
            this.Name = "NotificationOptions";
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.line,0);
            this.Controls.SetChildIndex(this.lblDescription,0);
            this.Controls.SetChildIndex(this.lblSpecifyEmailAddress, 0);
            this.Controls.SetChildIndex(this.lblUserName, 0);
            this.Controls.SetChildIndex(this.lblEmail, 0);
            this.Controls.SetChildIndex(this.txtUserName, 0);
            this.Controls.SetChildIndex(this.txtEmail, 0);
            this.Controls.SetChildIndex(this.line2, 0);
            this.Controls.SetChildIndex(this.lblHowSend, 0);
            this.Controls.SetChildIndex(this.rdbCBLService, 0);
            this.Controls.SetChildIndex(this.rdbMySMTP, 0);
            this.Controls.SetChildIndex(this.lnkSMTPSettings, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
