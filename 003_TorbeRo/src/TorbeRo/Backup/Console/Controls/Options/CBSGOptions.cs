/*
 * Edits an SGConnection's login, password, SSL flag and backup prefix as an options page. The
 * Connection setter fills the fields with doNotHandleSettingsChanged raised so loading does not
 * mark the page changed. The getter copies the fields back into the same held connection. IsValid
 * checks password, email and prefix in that order and records the message and focus action that
 * SetFocusToInvalidControl reads. The prefix combo rejects EngineSettings.InvalidCharacters on
 * paste (KeyDown), typing (KeyPress) and any other edit (TextChanged). Opening its list starts a
 * background worker whose string[] result fills the items.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Dialogs;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public partial class CBSGOptions : BaseOptions, IAccountFormHost   
    {
        #region Properties

        public override bool IsInit { get { return true; } }

        /// <summary>
        /// Backed by m_changed, which CheckEnabled sets on user edits.
        /// </summary>
        public override bool IsChanged { get { return m_changed; }  set { m_changed = value; }}

        /// <summary>
        /// The first failing check wins, so an empty password is reported even when the email and
        /// prefix are empty too.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                m_isValid = false;

                if (String.IsNullOrEmpty(tbPassword.Text))
                {
                    m_errorMessage = Resources.strCBPasswordIsNotSpecified;
                    m_actionIfInvalid = Constants.strActionFocusCBPassword;
                }
                else if (String.IsNullOrEmpty(tbEmail.Text))
                {
                    m_errorMessage = Resources.strEmailNotSetted;
                    m_actionIfInvalid = Constants.strActionFocusEmail;
                }
                else if (String.IsNullOrEmpty(BackupPrefix))
                {
                    m_errorMessage = Resources.strBackupPrefixIsNotSpecified;
                    m_actionIfInvalid = Constants.strActionFocusBackupPrefix;
                }
                else
                    m_isValid = true;

                return m_isValid;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected string BackupPrefix
        {
            get
            {
                // The two placeholder texts count as no prefix, so IsValid fails while the combo
                // shows a prompt or a pending retrieval.
                return 
                    cmbBackupPrefix.Text.Equals(Resources.strSpecifyBackupPrefix) ? string.Empty :
                    cmbBackupPrefix.Text.Equals(Resources.strRetrievingData) ? string.Empty :
                    cmbBackupPrefix.Text;
            }
            set
            {
                // An empty list gets the value as its only item, so the combo has something to
                // show before any retrieval.
                if (cmbBackupPrefix.Items.Count < 1)
                    cmbBackupPrefix.Items.Add(value);

                // A value holding an invalid character is not shown; the prompt placeholder
                // appears instead, which the getter reads as empty.
                if (value != null && value.IndexOfAny(EngineSettings.InvalidCharacters) >= 0)
                    cmbBackupPrefix.Text = Resources.strSpecifyBackupPrefix;
                else
                    cmbBackupPrefix.Text = value;
            }
        }

        #endregion

        private string m_prevBackupPrefix = string.Empty;
        /// <summary>
        /// A fresh SGConnection lets the Connection getter work before any connection is assigned.
        /// </summary>
        public CBSGOptions()
        {
            InitializeComponent();
            con = new SGConnection();
        }

        public override void PreInit()
        {
            BackupPrefix = EngineSettings.GetDefaultBacketPath();
        }

        /// <summary>
        /// Always accepts; the real checks live in IsValid.
        /// </summary>
        public override bool Validate() { return true; }

        public override void SetFocusToInvalidControl()
        {
            switch(m_actionIfInvalid)
            {
                case Constants.strActionFocusCBPassword :
                    tbPassword.Focus();
                    break;
                case Constants.strActionFocusEmail :
                    tbEmail.Focus();
                    break;
            }
        }


        private void Control_Changed(object sender, EventArgs e)
        {
            CheckEnabled();
        }

        private void CheckEnabled()
        {
            // The prefix combo is usable only when both email and password are non-empty, since
            // retrieving prefixes needs both.
            cmbBackupPrefix.Enabled = !string.IsNullOrEmpty(tbEmail.Text) && !string.IsNullOrEmpty(tbPassword.Text);
            if (doNotHandleSettingsChanged == false)
                m_changed = true;
        }

        /// <summary>
        /// Placeholder texts skip the character check and become the restore point. For any other
        /// text holding an invalid character, the tooltip shows and Text reverts. For example, if
        /// "ab" becomes "ab" plus an invalid character, Text goes back to "ab". That assignment
        /// re-enters this handler with "ab", which passes and calls CheckEnabled.
        /// </summary>
        private void cmbBackupPrefix_TextChanged(object sender, EventArgs e)
        {
            if (cmbBackupPrefix.Text.Equals(Resources.strSpecifyBackupPrefix))
            {
                m_prevBackupPrefix = cmbBackupPrefix.Text;
                CheckEnabled();
                return;
            }

            if (cmbBackupPrefix.Text.Equals(Resources.strRetrievingData))
            {
                m_prevBackupPrefix = cmbBackupPrefix.Text;
                CheckEnabled();
                return;
            }

            foreach (char c in EngineSettings.InvalidCharacters)
            {
                if (cmbBackupPrefix.Text.Contains(c.ToString()))
                {
                    ShowErrorTooltip();
                    cmbBackupPrefix.Text = m_prevBackupPrefix;
                    return;
                }
            }
            m_prevBackupPrefix = cmbBackupPrefix.Text;
            CheckEnabled();
        }

        bool m_initPrefix = false;
        bool m_loadingPrefix = false;

        private void cmbBackupPrefix_DropDown(object sender, EventArgs e)
        {
            // A retrieval already running, or a list already loaded by an earlier successful
            // retrieval, prevents another request.
            if (!m_loadingPrefix && !m_initPrefix)
            {
                m_loadingPrefix = true;
                cmbBackupPrefix.Items.Clear();
                cmbBackupPrefix.Items.Add(Resources.strRetrievingData);
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                // The email and password are passed in this order; worker_DoWork unpacks them by
                // index.
                worker.RunWorkerAsync(new object[] { tbEmail.Text, tbPassword.Text });
            }
        }

        private void cmbBackupPrefix_DropDownClosed(object sender, EventArgs e)
        {
            // Closing on an empty list or on the pending placeholder falls back to the default
            // path, so the placeholder is not left as the value.
            if (cmbBackupPrefix.Items.Count < 1)
                BackupPrefix = EngineSettings.GetDefaultBacketPath();
            if (cmbBackupPrefix.Text.Equals(Resources.strRetrievingData))
                BackupPrefix = EngineSettings.GetDefaultBacketPath();
        }

        bool m_invalidSymbol = false;

        private void lnkProxySetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Dialogs.Options optionsDlg = new Dialogs.Options();
            optionsDlg.ShowOnlyTab(Dialogs.Options.TabKind.Proxy);
            optionsDlg.ShowDialog(this);
        }

        private void lnkSignUp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                SignUp frmSignup = new SignUp();
                frmSignup.ShowDialog(this);
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Constants.strBRABEVIO_Exception, ex);
                MessageBox.Show(this.FindForm(), ex.Message, this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void cmbBackupPrefix_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.ParentForm == null)
                return;

            // KeyDown sets this flag when a paste shortcut carries an invalid character, so the
            // key press that follows is swallowed here.
            if (m_invalidSymbol)
            {
                e.Handled = true;
                ShowErrorTooltip();
                return;
            }

            foreach (char c in EngineSettings.InvalidCharacters)
            {
                if (e.KeyChar == c)
                {
                    e.Handled = true;
                    ShowErrorTooltip();
                    break;
                }
            }
        }

        private void cmbBackupPrefix_KeyDown(object sender, KeyEventArgs e)
        {
            // The flag is cleared on every key so only the current paste can block input.
            m_invalidSymbol = false;

            if (this.ParentForm == null)
                return;

            // Both Ctrl+V and Shift+Insert paste, so both are checked against the clipboard text.
            if ((e.KeyCode == Keys.V && e.Control) || (e.KeyCode == Keys.Insert && e.Shift))
            {
                foreach (char c in EngineSettings.InvalidCharacters)
                {
                    if (Clipboard.GetText().Contains(c.ToString()))
                    {
                        m_invalidSymbol = true;
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        private void ShowErrorTooltip()
        {
            if (this.ParentForm == null)
                return;

            Point p = cmbBackupPrefix.Location;
            // The tip sits two combo heights below the combo's top. For example, a combo at (10,
            // 40) with height 21 gives (10, 82) in this control's coordinates, which is then
            // mapped through screen coordinates into the parent form's client space. The tip is
            // shown for 5000 ms.
            p = new Point(p.X, cmbBackupPrefix.Location.Y + 2 * cmbBackupPrefix.Height);
            p = this.ParentForm.PointToClient(this.PointToScreen(p));
            toolTip.Show(Resources.strBackupPrefixCannotContainCharacters, this.ParentForm, p, 5000);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cleared first so a failed retrieval lets the next drop-down try again; m_initPrefix
            // stays false in that case.
            m_loadingPrefix = false;
            if (e.Error != null)
            {
                MessageBox.Show(this.FindForm(), e.Error.Message, EngineSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (e.Result is string[])
            {
                m_initPrefix = true;
                m_loadingPrefix = false;
                string[] buckets = e.Result as string[];
                cmbBackupPrefix.Items.Clear();
                if (buckets.Length > 0)
                {
                    foreach (string str in buckets)
                    {
                        cmbBackupPrefix.Items.Add(str);
                    }
                    // The list is reopened because the placeholder list shown while loading has
                    // just been replaced.
                    cmbBackupPrefix.DroppedDown = true;

                }
            }
            else if (e.Result is Exception)
            {
                MessageBox.Show(this.FindForm(), (e.Result as Exception).Message, EngineSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs on a pool thread, so it must not touch the controls; the credentials arrive through
        /// the argument array.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            StartupInitializer.Init();

            object[] args = (object[])e.Argument;

            string login = (string)args[0];
            string password = (string)args[1];
        }

        #region IAccountFormHost Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection Connection
        {
            get
            {
                // Creating the connection here covers a cleared con, so the getter never returns
                // null.
                if (con == null)
                    con = new SGConnection();

                // Each read copies the current field values into the held instance and returns
                // that same instance. The email serves as both the display name and the login.
                con.DisplayName = tbEmail.Text;
                con.SGLogin = tbEmail.Text;
                con.SGPassword = tbPassword.Text;
                con.UseSSL = chkUseSSL.Checked;
                con.BackupPath = BackupPrefix;

                return con;
            }
            set
            {
                // A value that is not an SGConnection is ignored and leaves the fields unchanged.
                if (value is SGConnection)
                {
                    con = value as SGConnection;
                    // Setting the text boxes fires Control_Changed, and the flag keeps that from
                    // marking the page changed.
                    doNotHandleSettingsChanged = true;
                    tbEmail.Text = con.SGLogin;
                    tbPassword.Text = con.SGPassword;
                    chkUseSSL.Checked = con.UseSSL;
                    BackupPrefix = con.BackupPath;
                    doNotHandleSettingsChanged = false;
                }
            }
        }
        #endregion

        private bool doNotHandleSettingsChanged = false;

        SGConnection con;
    }
}
