using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// Sends a report to support through the engine's ReportSubmitter (name, e-mail, company, the
    /// log files unless anonymous). Opened as "report an issue" (IsError) from error dialogs and
    /// plan tiles, and for licence problems with a prepared MessageText and without the
    /// log/anonymous choices (IsHideCheckboxes). The message is shown for the user to read; the
    /// report carries the user's details and the logs.
    /// </summary>
    public class FeedbackForm : Form
    {
        private readonly Label lblName;
        private readonly TextBox txtName;
        private readonly Label lblEmail;
        private readonly TextBox txtEmail;
        private readonly Label lblCompany;
        private readonly TextBox txtCompany;
        private readonly TextBox txtMessage;
        private readonly CheckBox chkIncludeLogs;
        private readonly CheckBox chkAnonymous;
        private readonly Button btnSend;
        private readonly Button btnCancel;
        private ReportSubmitter m_submitter;
        private bool m_isError;

        public FeedbackForm()
        {
            Name = "FeedbackForm";
            Text = "FeedbackForm";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 330);

            lblName = new Label { Name = "lblName", Text = "lblName", Location = new Point(12, 15), Size = new Size(100, 20) };
            txtName = new TextBox { Name = "txtName", Location = new Point(118, 12), Size = new Size(290, 20) };
            lblEmail = new Label { Name = "lblEmail", Text = "lblEmail", Location = new Point(12, 43), Size = new Size(100, 20) };
            txtEmail = new TextBox { Name = "txtEmail", Location = new Point(118, 40), Size = new Size(290, 20) };
            lblCompany = new Label { Name = "lblCompany", Text = "lblCompany", Location = new Point(12, 71), Size = new Size(100, 20) };
            txtCompany = new TextBox { Name = "txtCompany", Location = new Point(118, 68), Size = new Size(290, 20) };
            txtMessage = new TextBox { Name = "txtMessage", Multiline = true, ScrollBars = ScrollBars.Vertical, Location = new Point(12, 100), Size = new Size(396, 130) };
            chkIncludeLogs = new CheckBox { Name = "chkIncludeLogs", Text = "chkIncludeLogs", Checked = true, Location = new Point(12, 240), Size = new Size(396, 20) };
            chkAnonymous = new CheckBox { Name = "chkAnonymous", Text = "chkAnonymous", Location = new Point(12, 264), Size = new Size(396, 20) };
            btnSend = new Button { Name = "btnSend", Text = "btnSend", Location = new Point(252, 294), Size = new Size(75, 25) };
            btnCancel = new Button { Name = "btnCancel", Text = "btnCancel", Location = new Point(333, 294), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btnSend.Click += btnSend_Click;
            Controls.AddRange(new Control[] { lblName, txtName, lblEmail, txtEmail, lblCompany, txtCompany, txtMessage, chkIncludeLogs, chkAnonymous, btnSend, btnCancel });
            CancelButton = btnCancel;

            if (LicenseData.Instance != null)
            {
                txtName.Text = LicenseData.Instance.UserName ?? string.Empty;
                txtEmail.Text = LicenseData.Instance.UserEmail ?? string.Empty;
            }
        }

        /// <summary>Opened to report an error: the log files are always sent.</summary>
        public bool IsError
        {
            get { return m_isError; }
            set
            {
                m_isError = value;
                if (value)
                {
                    chkIncludeLogs.Checked = true;
                    chkIncludeLogs.Enabled = false;
                }
            }
        }

        public string MessageText
        {
            get { return txtMessage.Text; }
            set { txtMessage.Text = value ?? string.Empty; }
        }

        public bool IsHideCheckboxes
        {
            get { return !chkIncludeLogs.Visible; }
            set
            {
                chkIncludeLogs.Visible = !value;
                chkAnonymous.Visible = !value;
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (!chkAnonymous.Checked && !LicenseManager.IsValidEmail(txtEmail.Text.Trim()))
            {
                MessageBox.Show(this, Properties.Resources.strSpecifyValidEmail, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            m_submitter = new ReportSubmitter();
            m_submitter.Name = txtName.Text.Trim();
            m_submitter.Email = txtEmail.Text.Trim();
            m_submitter.Company = txtCompany.Text.Trim();
            m_submitter.IncludeLogFile = chkIncludeLogs.Checked;
            m_submitter.Anonymous = chkAnonymous.Checked;
            m_submitter.Completed += submitter_Completed;
            btnSend.Enabled = false;
            UseWaitCursor = true;
            m_submitter.SendInBackground();
        }

        private void submitter_Completed(object sender, ReportSubmitter.CompletedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ReportSubmitter.CompletedEventArgs>(submitter_Completed), sender, e);
                return;
            }
            UseWaitCursor = false;
            btnSend.Enabled = true;
            if (e.Cancelled)
                return;
            if (!e.Succeeded)
            {
                MessageBox.Show(this, e.Error != null ? e.Error.Message : Text, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (m_submitter != null && !btnSend.Enabled)
                m_submitter.Cancel();
            base.OnFormClosing(e);
        }
    }
}
