/*
 * Lets the user enter a login and password for a storage account, optionally choose a backup
 * prefix, and verify the account in the background before it is stored in the engine settings. On
 * construction the step puts a default prefix into the combo, then loads the first stored account,
 * if any, into the controls; the Connection getter copies the controls back into the shared
 * m_connection object. SaveInput starts the verification worker, whose DoWork queries backup path
 * and license information away from the UI thread. It puts either the filled connection or an
 * exception into e.Result, and the completion handler on the UI thread saves the account and
 * raises OnCompleted. Opening the prefix drop-down starts a separate worker that lists existing
 * backup paths, while the key and text handlers keep characters from
 * EngineSettings.InvalidCharacters out of the prefix box.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Backup.Product;
using TorbeRo.Backup;
using Resources = TorbeRo.Backup.Product.Resources;

namespace TorbeRo.Backup.Console.Controls.Account
{
    /// <summary>
    /// Wizard step whose validity depends on both credential boxes being filled and on no
    /// verification running.
    /// </summary>
    public class SGAccount : Wizard.Base.WizardStep
    {
        #region Fields

        /// <summary>
        /// Created on first use by the EndUser property and shared by both background workers.
        /// </summary>
        private EndUser m_endUser;
        /// <summary>
        /// The account object these controls edit: taken from stored settings or created new in
        /// initialize, refreshed from the controls by the Connection getter, and changed directly
        /// by the virtual disk dialog.
        /// </summary>
        private SGConnection m_connection;
        private BackgroundWorker m_worker;
        /// <summary>
        /// Becomes true once a prefix list has arrived from the server; after that, drop-downs no
        /// longer reload it and the BackupPrefix setter keeps the fetched items.
        /// </summary>
        private bool m_initPrefix;
        /// <summary>
        /// True while the prefix listing worker runs, so a second drop-down does not start another
        /// one.
        /// </summary>
        private bool m_loadingPrefix;
        /// <summary>
        /// Set by KeyDown when a paste would bring in an invalid character, so the KeyPress that
        /// follows swallows the key; every KeyDown resets it first.
        /// </summary>
        private bool m_invalidSymbol;
        private VirtualDiskOptionsDialog m_virtualDiskOptionsDialog;

        public event EventHandler OnCompleted;
        /// <summary>
        /// Last accepted prefix text, restored when an edit brings in an invalid character.
        /// </summary>
        private string m_prevBackupPrefix = String.Empty;

        private IContainer components;
        private CheckBox chkUseSSL;
        private Label lblBackupPrefix;
        private ComboBox cmbBackupPrefix;
        protected LinkLabel lnkProxySetting;
        private TextBox tbPassword;
        private Label label3;
        private TextBox tbEmail;
        private Label label2;
        private ToolTip toolTip;
        protected Prompt prompt;
        protected internal Label lblNote;
        private LinkLabel linkAdvanced;
        private LinkLabel lnkForgetPassword;
        private LinkLabel lnkChangePassword;
        protected Panel warningVirtualDisk;
        private LinkLabel lnkVirtualDisk;
        private PictureBox pictureVirtualDisk;
        #endregion
        public SGAccount()
        {
            InitializeComponent();

            // In the designer, initialize is skipped so that no settings or accounts are loaded at
            // design time.
            if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            initialize();

            if (Resources.SignUpEnabled)
            {
                prompt.Visible = true;
            }
        }

        #region Public Properties
        /// <summary>
        /// Also false while a verification runs, so the step reads as invalid until the result is
        /// in.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(tbPassword.Text))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(tbEmail.Text))
                {
                    return false;
                }

                if (Worker.IsBusy)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion

        #region Protected Properties
        protected EndUser EndUser
        {
            get
            {
                if (m_endUser == null)
                {
                    m_endUser = new EndUser();
                }
                return m_endUser;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected string BackupPrefix
        {
            get
            {
                // Both placeholder texts read as empty, so neither can end up as a connection's
                // BackupPath.
                if (cmbBackupPrefix.Text.Equals(Properties.Resources.strSpecifyBackupPrefix))
                {
                    return string.Empty;
                }
                if (cmbBackupPrefix.Text.Equals(Properties.Resources.strRetrievingData))
                {
                    return string.Empty;
                }
                return cmbBackupPrefix.Text;
            }
            set
            {
                // The list is replaced by the single value until a fetched list exists; after
                // that, only the text changes and the fetched entries stay.
                if (!m_initPrefix || (cmbBackupPrefix.Items.Count == 0))
                {
                    cmbBackupPrefix.Items.Clear();
                    cmbBackupPrefix.Items.Add(value);
                }

                // A value with any invalid character shows the placeholder instead, so the getter
                // returns empty; the value may still sit in the list added just above.
                if (value != null && value.IndexOfAny(EngineSettings.InvalidCharacters) >= 0)
                {
                    cmbBackupPrefix.Text = Properties.Resources.strSpecifyBackupPrefix;
                    return;
                }

                cmbBackupPrefix.Text = value;
            }
        }

        /// <summary>
        /// The login doubles as the display name, and BackupPath takes the filtered BackupPrefix,
        /// so a placeholder yields an empty path.
        /// </summary>
        private void FillConnection(SGConnection connection)
        {
            connection.DisplayName = tbEmail.Text;
            connection.SGLogin = tbEmail.Text;           
            
            connection.SGPassword = tbPassword.Text;
            connection.UseSSL = chkUseSSL.Checked;
            connection.BackupPath = BackupPrefix;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseConnection Connection
        {
            get
            {
                // Every read refreshes m_connection from the current input and returns that same
                // shared object, which is what the worker and the settings receive.
                FillConnection(m_connection);
                return m_connection;
            }
            protected set
            {
                // Values of other connection types are ignored, so m_connection keeps its previous
                // value.
                if (value is SGConnection)
                {
                    m_connection = value as SGConnection;
                    tbEmail.Text = m_connection.SGLogin;
                    tbPassword.Text = m_connection.SGPassword;
                    chkUseSSL.Checked = m_connection.UseSSL;
                    BackupPrefix = m_connection.BackupPath;
                }
            }
        }

        /// <summary>
        /// One worker with cancellation support is reused for every verification; IsValid and
        /// StopTasks also read it, which creates it on first access.
        /// </summary>
        protected BackgroundWorker Worker
        {
            get
            {
                if (m_worker == null)
                {
                    m_worker = new BackgroundWorker();
                    m_worker.WorkerSupportsCancellation = true;
                    m_worker.DoWork += SignUpWorker_DoWork;
                    m_worker.RunWorkerCompleted += SignUpWorker_RunWorkerCompleted;
                }
                return m_worker;
            }
        }

        #endregion

        #region Public Methods

        public void VirtualDiskUpdated()
        {
            // Does nothing until the virtual disk link has opened the dialog at least once.
            if (m_virtualDiskOptionsDialog == null)
            {
                return;
            }
            m_virtualDiskOptionsDialog.UpdateDriveLetters();
            if (m_virtualDiskOptionsDialog.ShowWarning)
            {
                Utils.CheckDriveLetters();
            }
        }
        #endregion

        #region Private Methods

        private void initialize()
        {
            // The default prefix is set first so the combo has a value even when no account is
            // stored; a stored account then overwrites it through the Connection setter.
            BackupPrefix = EngineSettings.GetDefaultEMailBackupPrefix();
            if (EngineSettings.Instance.Accounts.Count > 0)
            {
                // Only the first stored account is loaded.
                Connection = EngineSettings.Instance.Accounts[0];
            }
            if (m_connection == null)
            {
                // With no stored SGConnection account, a new connection is still created, so the Connection
                // getter and the virtual disk link always have an object to work on.
                m_connection = new SGConnection();
            }
        }

        private bool CheckInputData(out String error)
        {
            error = String.Empty;

            return true;
        }

        private void EnableAll(bool enable)
        {
            // Disabling the whole control locks every child input while the check runs.
            Enabled = enable;
        }

        #endregion

        #region Handle Events


        protected override void OnInputChanged()
        {
            // Listing prefixes needs the credentials, so the combo is enabled only when IsValid
            // holds.
            cmbBackupPrefix.Enabled = IsValid;
            base.OnInputChanged();
        }

        private void onStateChanged(object sender, EventArgs e)
        {
            // Both credential boxes raise this on every text change.
            CheckValid();
        }

        private void linkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var options = new Options();
            options.SelectSection(Options.Section.Backup);
            options.ShowDialog(this);
        }

        /// <summary>
        /// Must not be called while a check is running, because RunWorkerAsync throws
        /// InvalidOperationException on a busy BackgroundWorker.
        /// </summary>
        public void SaveInput()
        {
            String error;

            if (!CheckInputData(out error))
            {
                MessageBox.Show(this, error, Utils.ExceptionCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            EnableAll(false);
            // Reading Connection here fills m_connection from the controls on the UI thread before
            // the worker thread gets it.
            Worker.RunWorkerAsync(Connection);
            // Runs after the worker starts, so IsValid sees IsBusy and reports the step invalid.
            CheckValid();
        }

        private void SignUpWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run returns here without re-enabling the control.
            if (e.Cancelled)
            {
                return;
            }

            // A null result, which the worker leaves when it received no connection, matches
            // neither branch and just re-enables the control.
            if (e.Result is Exception)
            {
                MessageBox.Show(this, ((Exception)e.Result).Message, FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (e.Result is BaseConnection)
            {
                try
                {
                    // OnCompleted is raised only after the account was added and saved; a failure
                    // there shows the error instead.
                    EngineSettings.Instance.AddBackupAccount((BaseConnection)e.Result);
                    EngineSettings.Save();                    
                    if (OnCompleted != null)
                    {
                        OnCompleted(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    ErrorForm.ShowInfo(this, Properties.Resources.strErrorIsOccurred, ex);
                }
            }
            EnableAll(true);
            CheckValid();
        }

        private void SignUpWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Requests through the WinApi wrapper that the system stay awake while the network
            // calls run.
            WinApi.SetThreadExecutionState(WinApi.ExecutionFlag.System | WinApi.ExecutionFlag.Continuous);
            var thisWorker = (BackgroundWorker)sender;
            // This is m_connection itself, so the folder and bucket written below land in the
            // object that gets saved.
            SGConnection conn = (SGConnection)e.Argument;

            try
            {
                if (conn != null)
                {
                    // A null reply means the credentials were rejected; only after this and the
                    // license check both pass does the connection become the result.
                    BackupPathInfoResult result = EndUser.GetBackupPathInfo(new Guid(EngineSettings.SGAccountID), conn.SGLogin, conn.SGPassword);
                    if (result == null)
                    {                        
                        Tracer.Error(Translations.SOAPRequestError_EmailOrPasswordInvalid());
                        throw new Exception(Properties.Resources.strEmailOrPasswordInvalid);
                    }
                    conn.SGFolderPath = result.FolderPath;                    
                    conn.Bucket = result.BucketName;
                    
                    UserLicenseInfo info = Licensing.GetLicenseInfo(conn.SGLogin, conn.SGPassword);
                    if (info == null)
                    {
                        throw new Exception(Translations.SOAPRequestError_ProviderNotServedSubscription());
                    }                   
                    e.Result = conn;
                }
            }
            catch (SoapException ex)
            {
                e.Result = EndUserException.GetException(ex);
                if (e.Result == null)
                {
                    Tracer.Error(Translations.SOAPRequestError_Unexpected(), ex);
                    e.Result = ex;
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(Translations.SOAPRequestError_Unexpected(), ex);
                e.Result = ex;
            }

            // Cancellation is checked only after the calls finish; CancelAsync does not interrupt
            // a request, it only makes the completion handler discard the result.
            if (thisWorker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        private void cmbBackupPrefix_TextChanged(object sender, EventArgs e)
        {
            // Placeholder texts are accepted as they are and become the previous value.
            if (cmbBackupPrefix.Text.Equals(Properties.Resources.strSpecifyBackupPrefix))
            {
                m_prevBackupPrefix = cmbBackupPrefix.Text;
                CheckValid();
                return;
            }
            if (cmbBackupPrefix.Text.Equals(Properties.Resources.strRetrievingData))
            {
                m_prevBackupPrefix = cmbBackupPrefix.Text;
                CheckValid();
                return;
            }

            // Text with an invalid character is reverted; for example, with "abc" accepted before,
            // an edit that adds an invalid character puts "abc" back, and the TextChanged raised
            // by that assignment passes the check.
            foreach (char c in EngineSettings.InvalidCharacters)
            {
                if (cmbBackupPrefix.Text.Contains(c.ToString()))
                {
                    showInvalidSymbols();
                    cmbBackupPrefix.Text = m_prevBackupPrefix;
                    return;
                }
            }
            m_prevBackupPrefix = cmbBackupPrefix.Text;
            CheckValid();
        }

        private void cmbBackupPrefix_DropDown(object sender, EventArgs e)
        {
            // The list loads at most once at a time, and not at all after a successful load; after
            // a failed load, m_initPrefix stays false and the next drop-down retries.
            if (m_loadingPrefix || m_initPrefix)
            {
                return;
            }

            SGConnection conn = new SGConnection();
            FillConnection(conn);
            m_loadingPrefix = true;
            cmbBackupPrefix.Items.Clear();
            cmbBackupPrefix.Items.Add(Properties.Resources.strRetrievingData);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += GetAccessKeyCompleted_DoWork;
            worker.RunWorkerCompleted += GetAccessKeyCompleted_RunWorkerCompleted;
            // Login and password go in as plain strings, along with a fresh connection, so the
            // worker never reads the controls from its thread.
            worker.RunWorkerAsync(new object[] { tbEmail.Text, tbPassword.Text, conn });
        }

        private void cmbBackupPrefix_DropDownClosed(object sender, EventArgs e)
        {
            // An empty list, or a list closed while the loading placeholder still shows, falls
            // back to the default prefix.
            if(cmbBackupPrefix.Items.Count<1)
            {
                BackupPrefix = EngineSettings.GetDefaultEMailBackupPrefix();
            }
            if (cmbBackupPrefix.Text.Equals(Properties.Resources.strRetrievingData))
            {
                BackupPrefix = EngineSettings.GetDefaultEMailBackupPrefix();
            }
        }

        private void cmbBackupPrefix_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Without a parent form nothing is blocked, as the tooltip needs a form to appear on.
            if (ParentForm == null)
            {
                return;
            }

            // Swallows the character of a Ctrl+V or Shift+Insert that KeyDown flagged.
            if (m_invalidSymbol)
            {
                e.Handled = true;                
                showInvalidSymbols();
                return;
            }

            foreach(char c in EngineSettings.InvalidCharacters)
            {
                if (e.KeyChar == c)
                {
                    e.Handled = true;
                    showInvalidSymbols();
                    break;
                }
            }
        }

        private void cmbBackupPrefix_KeyDown(object sender, KeyEventArgs e)
        {
            m_invalidSymbol = false;
            if (ParentForm == null)
            {
                return;
            }

            // Both paste shortcuts are checked against the clipboard text; other paste routes are
            // still caught by the TextChanged revert.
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

        void showInvalidSymbols()
        {
            if (ParentForm == null)
            {
                return;
            }
            Point toolTipPoint;
            Point point = cmbBackupPrefix.Location;
            // The point lies one combo height below the combo's bottom edge, in this control's
            // coordinates; for example, a combo at (10, 40) with height 21 gives (10, 82), which
            // is then converted to ParentForm coordinates, and the tooltip shows for 5000 ms.
            toolTipPoint = new Point(point.X, cmbBackupPrefix.Location.Y + 2 * cmbBackupPrefix.Height);
            toolTipPoint = ParentForm.PointToClient(PointToScreen(toolTipPoint));
            toolTip.Show(Properties.Resources.strBackupPrefixCannotContainCharacters, ParentForm, toolTipPoint, 5000);
        }

        private void GetAccessKeyCompleted_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {            
            // Cleared first, so later drop-downs can retry even after a failure.
            m_loadingPrefix = false;
            if (e.Result is StringCollection)
            {
                // Set even for an empty collection, which leaves the list empty, so it is not
                // fetched again.
                m_initPrefix = true;
                StringCollection result = (StringCollection)e.Result;
                cmbBackupPrefix.Items.Clear();
                if (result.Count > 0)
                {
                    var strings = new string[result.Count];
                    result.CopyTo(strings, 0);
                    cmbBackupPrefix.Items.AddRange(strings);
                    // Reopens the list, since it may have been closed while loading.
                    cmbBackupPrefix.DroppedDown = true;
                }
            }
            else if (e.Result is Exception)
            {
                MessageBox.Show(this, ((Exception)e.Result).Message, Utils.ExceptionCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void GetAccessKeyCompleted_DoWork(object sender, DoWorkEventArgs e)
        {
            WinApi.SetThreadExecutionState(WinApi.ExecutionFlag.System | WinApi.ExecutionFlag.Continuous);
            // The array holds login, password and the temporary connection, in that order, as
            // packed by cmbBackupPrefix_DropDown.
            object[] values = (object[])e.Argument;
            string login = (string)values[0];
            string password = (string)values[1];

            SGConnection conn = (SGConnection)values[2];
            try
            {
                BackupPathInfoResult result = EndUser.GetBackupPathInfo(new Guid(EngineSettings.SGAccountID), login, password);
                if (result == null)
                {
                    throw new Exception(Properties.Resources.strEmailOrPasswordInvalid);
                }
                // Bucket and folder must be on the connection before GetAllBackupPaths runs on it.
                conn.Bucket = result.BucketName;
                conn.SGFolderPath = result.FolderPath;
                e.Result = conn.GetAllBackupPaths(result.BucketName);
            }
            catch (SoapException ex)
            {
                // Same SOAP fault mapping as the verification worker, but nothing is traced here
                // and there is no cancellation check.
                e.Result = EndUserException.GetException(ex);
                if (e.Result == null)
                {
                    e.Result = ex;
                }
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }
        }


        public void StopTasks()
        {
            // Only the verification worker is cancelled; the prefix listing worker keeps running.
            if (Worker.IsBusy)
            {
                Worker.CancelAsync();
            }
        }
        #region Prompt

        private void hyperlinkButton_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var dlg = new SignUp();

                // On OK the new credentials fill the boxes, and CheckValid re-evaluates the step.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    tbEmail.Text = dlg.Email;
                    tbPassword.Text = dlg.Password;
                    CheckValid();
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(Translations.SOAPRequestError_Unexpected(), ex);
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #endregion  
      
        private void linkAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Reveals the prefix and SSL options; the link then hides itself, so this happens
            // once.
            lblBackupPrefix.Visible = true;
            cmbBackupPrefix.Visible = true;
            lblNote.Visible = true;
            chkUseSSL.Visible = true;
            linkAdvanced.Visible = false;
        }

        private void lnkChangePassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var dlg = new ChangePassword();
            dlg.Email = tbEmail.Text;
            dlg.Password = tbPassword.Text;
            // Only the password is taken back, which raises TextChanged and so onStateChanged.
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                tbPassword.Text = dlg.Password;
            }
        }

        private void lnkForgetPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show(this, Properties.Resources.strMsgPleaseContactYourStorageProvider, Utils.ExceptionCaption);
        }

        private void lnkVirtualDisk_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Kept after the first opening so VirtualDiskUpdated can reach it later.
            if (m_virtualDiskOptionsDialog == null)
            {
                m_virtualDiskOptionsDialog = new VirtualDiskOptionsDialog();
            }

            // The mapped drive settings are read from and written to m_connection, which
            // initialize keeps non-null; they are stored along with the account when SaveInput
            // saves it.
            m_virtualDiskOptionsDialog.Enabled = m_connection.MappedDriveEnabled;
            m_virtualDiskOptionsDialog.DriveLetter = m_connection.MappedDriveLetter;
            if (m_virtualDiskOptionsDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            m_connection.MappedDriveEnabled = m_virtualDiskOptionsDialog.Enabled;
            m_connection.MappedDriveLetter = m_virtualDiskOptionsDialog.DriveLetter;
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // The components container owns the tooltip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text and layout come from the resource file through ApplyResources; the handler wiring
        /// here links both credential boxes to onStateChanged and five combo events to the prefix
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SGAccount));
            chkUseSSL = new CheckBox();
            lblBackupPrefix = new Label();
            cmbBackupPrefix = new ComboBox();
            lnkProxySetting = new LinkLabel();
            tbPassword = new TextBox();
            label3 = new Label();
            tbEmail = new TextBox();
            label2 = new Label();
            toolTip = new ToolTip(components);
            lblNote = new Label();
            linkAdvanced = new LinkLabel();
            lnkForgetPassword = new LinkLabel();
            lnkChangePassword = new LinkLabel();
            prompt = new Prompt();
            warningVirtualDisk = new Panel();
            lnkVirtualDisk = new LinkLabel();
            pictureVirtualDisk = new PictureBox();
            warningVirtualDisk.SuspendLayout();
            ((ISupportInitialize)pictureVirtualDisk).BeginInit();
            SuspendLayout();
            // 
            // chkUseSSL
            // 
            resources.ApplyResources(chkUseSSL, "chkUseSSL");
            chkUseSSL.Name = "chkUseSSL";
            chkUseSSL.UseVisualStyleBackColor = true;
            // 
            // lblBackupPrefix
            // 
            resources.ApplyResources(lblBackupPrefix, "lblBackupPrefix");
            lblBackupPrefix.Name = "lblBackupPrefix";
            // 
            // cmbBackupPrefix
            // 
            resources.ApplyResources(cmbBackupPrefix, "cmbBackupPrefix");
            cmbBackupPrefix.FormattingEnabled = true;
            cmbBackupPrefix.Name = "cmbBackupPrefix";
            cmbBackupPrefix.DropDown += cmbBackupPrefix_DropDown;
            cmbBackupPrefix.DropDownClosed += cmbBackupPrefix_DropDownClosed;
            cmbBackupPrefix.TextChanged += cmbBackupPrefix_TextChanged;
            cmbBackupPrefix.KeyDown += cmbBackupPrefix_KeyDown;
            cmbBackupPrefix.KeyPress += cmbBackupPrefix_KeyPress;
            // 
            // lnkProxySetting
            // 
            resources.ApplyResources(lnkProxySetting, "lnkProxySetting");
            lnkProxySetting.Name = "lnkProxySetting";
            lnkProxySetting.TabStop = true;
            lnkProxySetting.LinkClicked += linkLinkClicked;
            // 
            // tbPassword
            // 
            resources.ApplyResources(tbPassword, "tbPassword");
            tbPassword.Name = "tbPassword";
            tbPassword.TextChanged += onStateChanged;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // tbEmail
            // 
            resources.ApplyResources(tbEmail, "tbEmail");
            tbEmail.Name = "tbEmail";
            tbEmail.TextChanged += onStateChanged;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // lblNote
            // 
            resources.ApplyResources(lblNote, "lblNote");
            lblNote.Name = "lblNote";
            // 
            // linkAdvanced
            // 
            resources.ApplyResources(linkAdvanced, "linkAdvanced");
            linkAdvanced.Name = "linkAdvanced";
            linkAdvanced.TabStop = true;
            linkAdvanced.LinkClicked += linkAdvanced_LinkClicked;
            // 
            // lnkForgetPassword
            // 
            resources.ApplyResources(lnkForgetPassword, "lnkForgetPassword");
            lnkForgetPassword.Name = "lnkForgetPassword";
            lnkForgetPassword.TabStop = true;
            lnkForgetPassword.LinkClicked += lnkForgetPassword_LinkClicked;
            // 
            // lnkChangePassword
            // 
            resources.ApplyResources(lnkChangePassword, "lnkChangePassword");
            lnkChangePassword.Name = "lnkChangePassword";
            lnkChangePassword.TabStop = true;
            lnkChangePassword.LinkClicked += lnkChangePassword_LinkClicked;
            // 
            // prompt
            // 
            prompt.BackColor = Color.FromArgb(234, 255, 204);
            prompt.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(prompt, "prompt");
            prompt.Name = "prompt";
            prompt.LinkClicked += hyperlinkButton_LinkClicked;
            // 
            // warningVirtualDisk
            // 
            warningVirtualDisk.Controls.Add(lnkVirtualDisk);
            warningVirtualDisk.Controls.Add(pictureVirtualDisk);
            resources.ApplyResources(warningVirtualDisk, "warningVirtualDisk");
            warningVirtualDisk.Name = "warningVirtualDisk";
            // 
            // lnkVirtualDisk
            // 
            resources.ApplyResources(lnkVirtualDisk, "lnkVirtualDisk");
            lnkVirtualDisk.Name = "lnkVirtualDisk";
            lnkVirtualDisk.TabStop = true;
            lnkVirtualDisk.UseCompatibleTextRendering = true;
            lnkVirtualDisk.LinkClicked += lnkVirtualDisk_LinkClicked;
            // 
            // pictureVirtualDisk
            // 
            resources.ApplyResources(pictureVirtualDisk, "pictureVirtualDisk");
            pictureVirtualDisk.Image = Properties.Resources.VirtualDisk;
            pictureVirtualDisk.Name = "pictureVirtualDisk";
            pictureVirtualDisk.TabStop = false;
            // 
            // SGAccount
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lnkProxySetting);
            Controls.Add(lnkChangePassword);
            Controls.Add(lnkForgetPassword);
            Controls.Add(lblNote);
            Controls.Add(linkAdvanced);
            Controls.Add(prompt);
            Controls.Add(chkUseSSL);
            Controls.Add(lblBackupPrefix);
            Controls.Add(cmbBackupPrefix);
            Controls.Add(tbPassword);
            Controls.Add(label3);
            Controls.Add(tbEmail);
            Controls.Add(label2);
            Controls.Add(warningVirtualDisk);
            Name = "SGAccount";
            warningVirtualDisk.ResumeLayout(false);
            warningVirtualDisk.PerformLayout();
            ((ISupportInitialize)pictureVirtualDisk).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
