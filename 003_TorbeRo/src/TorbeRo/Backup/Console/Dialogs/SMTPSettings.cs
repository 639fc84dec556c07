/*
 * Dialog that edits outgoing mail server settings and can send a test message with them. The
 * Get/Set pairs read and write the controls directly, trimming text on read. Edits to the server,
 * port and sender boxes re-run Validate, which enables OK and the check button together. The check
 * button copies the fields and RecipientEmail into a new GlobalNotificationSettings, then starts a
 * BackgroundWorker running DoTestSend. It keeps an ErrorForm open modally until RunWorkerCompleted
 * reports the outcome into it, and each click replaces the shared err and bwSendTestMessage
 * fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Dialogs
{
    using TestMailSender = NotificationReporter;
    public class SMTPSettings : BaseDialog
    {
        BackgroundWorker bwSendTestMessage;
        /// <summary>
        /// Progress and result form of the latest test send; the completion handler writes into it,
        /// so it is assigned before the worker starts.
        /// </summary>
        ErrorForm err;
        /// <summary>
        /// Address the test message goes to; it must be set before the check button is used, and a
        /// null or empty value stops the test with a warning.
        /// </summary>
        public string RecipientEmail;

        private IContainer components;
        private TextBox tbServerAddress;
        private Label lblServerAddress;
        private TextBox tbPort;
        private Label lblPort;
        private TextBox tbDefaultEmailFrom;
        private Label lblDefaultEmailFrom;
        private TextBox tbUserName;
        private Label lblUserName;
        private TextBox tbPassword;
        private Label lblPassword;
        private CheckBox cbUseSSL;
        private CheckBox cbIsAuthRequired;
        private Button btnCheck;

        /// <summary>
        /// Validate data.
        /// </summary>
        /// <returns>True, if data is correct.</returns>
        bool Validate()
        {
            // Only server, port and sender take part in this check; the credential fields do not.
            if (string.IsNullOrEmpty(GetServer()))
            {
                return false;
            }

            // GetPort returns -1 for text that is not an integer, so this rejects non-numeric and
            // negative entries alike, while 0 and any larger int pass.
            if (GetPort() < 0)
            {
                return false;
            }

            if (string.IsNullOrEmpty(GetEmailFrom()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets server address.
        /// </summary>
        public string GetServer()
        {
            return tbServerAddress.Text.Trim();
        }

        /// <summary>
        /// Sets server address.
        /// </summary>
        public void SetServer(string value)
        {
            tbServerAddress.Text = value;
        }

        /// <summary>
        /// Gets server port.
        /// </summary>
        public int GetPort()
        {
            // Example: " 587 " trims to "587" and returns 587; "abc" or an empty box fails
            // TryParse and returns -1, the same value as a typed "-1".
            int port = -1;

            if (int.TryParse(this.tbPort.Text.Trim(), out port))
            {
                return port;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Sets server port.
        /// </summary>
        public void SetPort(int value)
        {
            this.tbPort.Text = value.ToString();
        }

        /// <summary>
        /// Gets DefaultEmailFrom setting.
        /// </summary>
        public string GetEmailFrom()
        {
            return tbDefaultEmailFrom.Text.Trim();
        }

        /// <summary>
        /// Sets DefaultEmailFrom setting.
        /// </summary>
        public void SetEmailFrom(string value)
        {
            tbDefaultEmailFrom.Text = value;
        }

        /// <summary>
        /// True, if SSL should be used.
        /// </summary>
        public bool GetUseSsl()
        {
            return cbUseSSL.Checked;
        }

        public void SetUseSsl(bool value)
        {
            cbUseSSL.Checked = value;
        }

        /// <summary>
        /// True, if authentication required.
        /// </summary>
        public bool GetAuthRequired()
        {
            return cbIsAuthRequired.Checked;
        }

        public void SetAuthRequired(bool value)
        {
            cbIsAuthRequired.Checked = value;
        }

        /// <summary>
        /// SMTP User name.
        /// </summary>
        public string GetUser()
        {
            return tbUserName.Text.Trim();
        }

        public void SetUser(string value)
        {
            tbUserName.Text = value;
        }

        /// <summary>
        /// SMTP User password.
        /// </summary>
        public string GetPassword()
        {
            return tbPassword.Text.Trim();
        }

        public void SetPassword(string value)
        {
            tbPassword.Text = value;
        }

        public SMTPSettings()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Validates entered data.
        /// </summary>
        void ValidateData()
        {
            // One result drives both buttons, so a test send is possible exactly when the dialog
            // could be accepted.
            btnCheck.Enabled = btnOK.Enabled = Validate();
        }

        /// <summary>
        /// Handles the TextChanged event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void TextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }

        void cbIsAuthRequired_CheckedChanged(object sender, EventArgs e)
        {
            lblUserName.Enabled = this.cbIsAuthRequired.Checked;
            tbUserName.Enabled = this.cbIsAuthRequired.Checked;
            lblPassword.Enabled = this.cbIsAuthRequired.Checked;
            tbPassword.Enabled = this.cbIsAuthRequired.Checked;            
        }

        void btnCheck_Click(object sender, EventArgs e)
        {
            GlobalNotificationSettings settings = new GlobalNotificationSettings();
            // A missing recipient ends the click before the progress form or the worker is
            // created.
            if (string.IsNullOrEmpty(RecipientEmail))
            {
                MessageBox.Show(this, Resources.strYouShouldSpecifyEmail, Resources.strTestSMTPSettings, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The values are copied here on the UI thread because the worker thread must not read
            // the controls; DoTestSend sees only this copy.
            settings.Server = GetServer();
            settings.Port = GetPort();
            settings.EmailFrom = GetEmailFrom();
            settings.UseSSL = GetUseSsl();

            settings.SMTPRequiresAuthentication = GetAuthRequired();
            settings.SMTPUser = GetUser();
            settings.SMTPPassword = GetPassword();

            settings.Email = RecipientEmail;

            //Testing 
            err = new ErrorForm();

            err.Text = Resources.strTestSMTPSettings;
            err.Picture = LinkOpener.ClientForum;
            err.MessageText = Resources.strSendingTestMessage;
            err.ShowProgressBar = true;
            err.ShowDetailsButton = false;
            err.ShowAbortButton = false;
            err.CloseButtonText = Resources.strCancel;

            err.Start();

            bwSendTestMessage = new BackgroundWorker();

            bwSendTestMessage.DoWork += DoTestSend;
            bwSendTestMessage.WorkerSupportsCancellation = true;
            bwSendTestMessage.RunWorkerCompleted += bwSendTestMessage_RunWorkerCompleted;

            // The settings travel wrapped in an object array and DoTestSend unpacks element 0, so
            // both sides must keep this shape.
            bwSendTestMessage.RunWorkerAsync(new object[] { settings });

            // ShowDialog blocks this handler until the progress form closes, which is why the
            // worker is started first; meanwhile its completion handler runs on the UI thread and
            // calls err.Finish.
            if (err.ShowDialog(this) == DialogResult.Abort)
            {
                bwSendTestMessage.CancelAsync();
            }
        }

        void bwSendTestMessage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancelled must be tested first, because reading Result of a cancelled run throws
            // InvalidOperationException; a cancelled run gets no Finish call.
            if (e.Cancelled)
            {
                return;
            }

            // DoTestSend catches its own exceptions and returns them as Result, so a failed send
            // arrives here as a Result value, not in e.Error.
            if (e.Result is Exception)
            {
                err.Finish(Resources.strSendingMessageFailed, (Exception)e.Result);
            }
            else
            {
                err.Finish(Resources.strMessageSent);
            }
        }

        protected virtual void DoTestSend(object sender, DoWorkEventArgs e)
        {
            StartupInitializer.ApplyProxySettings();

            BackgroundWorker worker = (BackgroundWorker)sender;

            try
            {
                object[] args = (object[])e.Argument;
                GlobalNotificationSettings settings = (GlobalNotificationSettings)args[0];

                TestMailSender.A(settings);
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }

            // Cancellation is checked only after the send has returned or failed, so a cancel
            // request does not interrupt a send; it only suppresses the outcome message.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// TextChanged is wired on the server, port and sender boxes only, so edits to user name or
        /// password never re-run validation.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SMTPSettings));
            this.tbServerAddress = new TextBox();
            this.lblServerAddress = new Label();
            this.tbPort = new TextBox();
            this.lblPort = new Label();
            this.tbDefaultEmailFrom = new TextBox();
            this.lblDefaultEmailFrom = new Label();
            this.tbUserName = new TextBox();
            this.lblUserName = new Label();
            this.tbPassword = new TextBox();
            this.lblPassword = new Label();
            this.cbUseSSL = new CheckBox();
            this.cbIsAuthRequired = new CheckBox();
            this.btnCheck = new Button();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.btnCancel, Localization.ResourceKeys.Dx());
            resources.ApplyResources(this.btnOK, Localization.ResourceKeys.DY());
            resources.ApplyResources(this.bottomLine, Localization.ResourceKeys.Dy());
            resources.ApplyResources(this.ButtonsPanel, Localization.ResourceKeys.DZ());
            resources.ApplyResources(this.tbServerAddress, Localization.ResourceKeys.LU());
            this.tbServerAddress.Name = Localization.ResourceKeys.LU();
            this.tbServerAddress.TextChanged += new EventHandler(this.TextBox_TextChanged);
            resources.ApplyResources(this.lblServerAddress, Localization.ResourceKeys.Lu());
            this.lblServerAddress.Name = Localization.ResourceKeys.Lu();
            resources.ApplyResources(this.tbPort, Localization.ResourceKeys.Jb());
            this.tbPort.Name = Localization.ResourceKeys.Jb();
            this.tbPort.TextChanged += new EventHandler(this.TextBox_TextChanged);
            resources.ApplyResources(this.lblPort, Localization.ResourceKeys.cC());
            this.lblPort.Name = Localization.ResourceKeys.cC();
            resources.ApplyResources(this.tbDefaultEmailFrom, Localization.ResourceKeys.LV());
            this.tbDefaultEmailFrom.Name = Localization.ResourceKeys.LV();
            this.tbDefaultEmailFrom.TextChanged += new EventHandler(this.TextBox_TextChanged);
            resources.ApplyResources(this.lblDefaultEmailFrom, Localization.ResourceKeys.Lv());
            this.lblDefaultEmailFrom.Name = Localization.ResourceKeys.Lv();
            resources.ApplyResources(this.tbUserName, Localization.ResourceKeys.ca());
            this.tbUserName.Name = Localization.ResourceKeys.ca();
            resources.ApplyResources(this.lblUserName, Localization.ResourceKeys.cA());
            this.lblUserName.Name = Localization.ResourceKeys.cA();
            resources.ApplyResources(this.tbPassword, Localization.ResourceKeys.cB());
            this.tbPassword.Name = Localization.ResourceKeys.cB();
            this.tbPassword.UseSystemPasswordChar = true;
            resources.ApplyResources(this.lblPassword, Localization.ResourceKeys.cH());
            this.lblPassword.Name = Localization.ResourceKeys.cH();
            resources.ApplyResources(this.cbUseSSL, Localization.ResourceKeys.Ij());
            this.cbUseSSL.Name = Localization.ResourceKeys.Ij();
            this.cbUseSSL.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cbIsAuthRequired, Localization.ResourceKeys.LW());
            this.cbIsAuthRequired.Name = Localization.ResourceKeys.LW();
            this.cbIsAuthRequired.UseVisualStyleBackColor = true;
            this.cbIsAuthRequired.CheckedChanged += new EventHandler(this.cbIsAuthRequired_CheckedChanged);
            resources.ApplyResources(this.btnCheck, Localization.ResourceKeys.ko());
            this.btnCheck.Name = Localization.ResourceKeys.ko();
            this.btnCheck.UseVisualStyleBackColor = true;
            this.btnCheck.Click += new EventHandler(this.btnCheck_Click);
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.cbIsAuthRequired);
            this.Controls.Add(this.cbUseSSL);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbUserName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.tbDefaultEmailFrom);
            this.Controls.Add(this.lblDefaultEmailFrom);
            this.Controls.Add(this.tbPort);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.tbServerAddress);
            this.Controls.Add(this.lblServerAddress);
            this.Name = Localization.ResourceKeys.Lw();
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.lblServerAddress, 0);
            this.Controls.SetChildIndex(this.tbServerAddress, 0);
            this.Controls.SetChildIndex(this.lblPort, 0);
            this.Controls.SetChildIndex(this.tbPort, 0);
            this.Controls.SetChildIndex(this.lblDefaultEmailFrom, 0);
            this.Controls.SetChildIndex(this.tbDefaultEmailFrom, 0);
            this.Controls.SetChildIndex(this.lblUserName, 0);
            this.Controls.SetChildIndex(this.tbUserName, 0);
            this.Controls.SetChildIndex(this.lblPassword, 0);
            this.Controls.SetChildIndex(this.tbPassword, 0);
            this.Controls.SetChildIndex(this.cbUseSSL, 0);
            this.Controls.SetChildIndex(this.cbIsAuthRequired, 0);
            this.Controls.SetChildIndex(this.btnCheck, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
