/*
 * Edits the account credentials for one wizard step and checks them against the storage service
 * before saving. The Connection setter copies an SGConnection into the text boxes, and the
 * Connection getter writes the fields back into it. Save then hands that object to a background
 * worker that calls GetBackupPathInfo. If that succeeds, the completion handler stores the account
 * in EngineSettings and raises OnCompleted. Opening the prefix combo box starts a second worker
 * that lists the bucket's existing prefixes. Typed or pasted prefix text is held free of
 * EngineSettings.InvalidCharacters by the key and text handlers together.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Base;

namespace TorbeRo.Backup.Console.Wizard.Common {
    using LicenseManager = System.ComponentModel.LicenseManager;
    [System.Reflection.Obfuscation]
    public class SGAccount:TorbeRo.Wizard.WizardStep {

        /// <summary>
        /// The account being edited; it is replaced by a clone on every email or password edit and
        /// read back through the Connection getter.
        /// </summary>
        private SGConnection m_connection;

        /// <summary>
        /// Created lazily by Worker and used only for the Save check; Cancel only affects this
        /// worker, not the prefix-listing ones.
        /// </summary>
        private BackgroundWorker m_worker;                        
        /// <summary>
        /// True once a prefix list came back from the server; it stops further drop-down reloads
        /// and keeps the BackupPrefix setter from replacing the list. Credential edits reset it.
        /// </summary>
        private bool m_initPrefix;
        /// <summary>
        /// True while a prefix-listing worker runs, so a second drop-down does not start another.
        /// </summary>
        private bool m_loadingPrefix;
        /// <summary>
        /// Set by KeyDown when a paste would bring in an invalid character, and read by the
        /// KeyPress that follows.
        /// </summary>
        private bool m_invalidSymbol;
        /// <summary>
        /// Kept after its first use so ApplyVirtualDiskOptions can later save what the user chose.
        /// </summary>
        private VirtualDiskOptionsDialog m_virtualDiskOptionsDialog;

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

        public event EventHandler OnCompleted;

        public SGAccount() {
            InitializeComponent();

            // At design time the step is only laid out, so Init and the settings lookup are
            // skipped.
            if( LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Designtime ) {
                return;
            }

            Init();

            if (Product.Resources.SignUpEnabled) {
                prompt.Visible = true;
                prompt.PromptText = string.Format(Properties.Resources.strAccount, Product.Resources.ProductPublisher);
            }

        }


        /// <summary>
        /// Besides needing both fields filled in, the step counts as invalid while the Save worker
        /// is running, which also disables the prefix box through OnChanged.
        /// </summary>
        public override bool IsValid {
            get {
                if (string.IsNullOrEmpty(tbPassword.Text))
                    return false;
                if (string.IsNullOrEmpty(tbEmail.Text)) {
                    return false;
                }
                if ( Worker.IsBusy)
                    return false;
                return true;
            }
        }

        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        protected string BackupPrefix {
            // Both placeholder texts count as no prefix, so they never reach BackupPath.
            get {
                if (cmbBackupPrefix.Text.Equals(Properties.Resources.strSpecifyBackupPrefix))
                    return string.Empty;
                if (cmbBackupPrefix.Text.Equals(Properties.Resources.strRetrievingData))
                    return string.Empty;
                
                return cmbBackupPrefix.Text;
            }
            set {
                // Until the server list is loaded, or when it is empty, the list is reset to just
                // the given value.
                if (!m_initPrefix || cmbBackupPrefix.Items.Count == 0) {
                    cmbBackupPrefix.Items.Clear();
                    cmbBackupPrefix.Items.Add(value);
                }

                // A value containing an invalid character is not shown; the placeholder appears
                // instead, which the getter reads as empty.
                if(value!=null &&value.IndexOfAny(EngineSettings.InvalidCharacters)>=0)
                    cmbBackupPrefix.Text = Properties.Resources.strSpecifyBackupPrefix;
                else
                    cmbBackupPrefix.Text = value;
            }
        }

        /// <summary>
        /// Copies the current field values into the given connection; the email serves as both
        /// login and display name.
        /// </summary>
        private void SaveConnection(SGConnection connection) {
            connection.DisplayName = tbEmail.Text;
            connection.SGLogin = tbEmail.Text;
            connection.SGPassword = tbPassword.Text;            
            connection.UseSSL = chkUseSSL.Checked;
            connection.BackupPath = BackupPrefix;
        }

        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection Connection {
            get {
                // Reading the property writes the UI fields into m_connection first, so callers
                // always get the values on screen.
                SaveConnection(m_connection);
                return m_connection;
            }
            protected set {
                // Values that are not SGConnection are ignored and leave the fields unchanged.
                if( value is SGConnection ) {
                    // The handlers are detached while the fields are filled so loading an account
                    // does not clone it or reset m_initPrefix.
                    tbPassword.TextChanged -= onChanged;
                    tbEmail.TextChanged -= onChanged;

                    m_connection = value as SGConnection;                    
                    tbEmail.Text = m_connection.SGLogin ?? string.Empty;
                    tbPassword.Text = m_connection.SGPassword ?? string.Empty;
                    chkUseSSL.Checked = m_connection.UseSSL;
                    BackupPrefix = m_connection.BackupPath ?? string.Empty;

                    tbPassword.TextChanged += onChanged;
                    tbEmail.TextChanged += onChanged;
                }
            }
        }

        /// <summary>
        /// The handlers are attached once, on first access, so repeated Save calls reuse one
        /// worker.
        /// </summary>
        protected BackgroundWorker Worker {
            get {
                if( m_worker == null ) {
                    m_worker = new BackgroundWorker();
                    m_worker.WorkerSupportsCancellation = true;
                    m_worker.DoWork += m_worker_DoWork;
                    m_worker.RunWorkerCompleted += m_worker_RunWorkerCompleted;
                }
                return m_worker;
            }
        }
        public void ApplyVirtualDiskOptions() {
            // Does nothing if the virtual disk dialog was never opened.
            if (m_virtualDiskOptionsDialog == null) {
                return;
            }
            m_virtualDiskOptionsDialog.SaveOptions();
            if (m_virtualDiskOptionsDialog.OnLoaded()) {
                ConsoleActions.RefreshInBackground();
            }
        }
        private void Init() {
            // The default prefix is set first so the combo box has a value even if no account is
            // stored.
            BackupPrefix = EngineSettings.GetDefaultBacketPath();

            BaseConnection mbsAccount = EngineSettings.Instance.GetMBSConnection();
            if( mbsAccount != null ) {
                // A stored account is loaded as a clone; OnChanged then updates validity for the
                // filled-in fields.
                Connection = mbsAccount.Clone();
                OnChanged();
                return;
            }
            Connection = new SGConnection();
        }

        private bool Check(out string message) {
            message = string.Empty;

            return true;
        }

        private void Switch(bool switcher) {
            this.Enabled = switcher;
        }

        protected override void OnChanged() {
            // The prefix box can only be used once credentials are present, because listing
            // prefixes needs them.
            cmbBackupPrefix.Enabled = IsValid;
            base.OnChanged();
        }

        private void onChanged( object sender, EventArgs e ) {
            OnChanged();
            // New credentials may point at a different account, so the loaded prefix list no
            // longer counts and the next drop-down asks the server again.
            m_initPrefix = false;
            if ( m_connection != null ) {
                m_connection = (SGConnection)m_connection.Clone();
            } else {
                m_connection = new SGConnection();
            }
        }

        private void lnkProxySetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Options options = new Options();
            options.ShowOnlyTab(Options.TabKind.Proxy);
            options.ShowDialog(this);
        }

        public void Save() {
            string message;
            if( !Check(out message) ) {
                MessageBox.Show( this, message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Warning );
                return;
            }
            // The whole step is disabled until the completion handler turns it back on.
            Switch(false);
            // Passing Connection rather than m_connection makes the getter save the on-screen
            // values first.
            Worker.RunWorkerAsync(Connection);
            // Called after the worker starts, so IsValid now sees it busy and reports the step as
            // invalid.
            OnChanged();
        }

        private void m_worker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e ) {
            // Result must not be read when Cancelled is set, because
            // RunWorkerCompletedEventArgs.Result throws then. This return comes before
            // Switch(true), so the step stays disabled after a cancel.
            if( e.Cancelled ) {
                return;
            }
            if( e.Result is Exception ) {
                MessageBox.Show( this, ((Exception)e.Result).Message, this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
            } else if( e.Result is BaseConnection ) {
                BaseConnection account = (BaseConnection)e.Result;
                try {
                    // The order is: offer path recovery, record the account, persist the settings,
                    // then notify listeners. A failure in any of these is logged and shown, and
                    // OnCompleted is not raised.
                    ConsoleActions.OfferRecoverBackupPaths(this, this.Text, account);
                    EngineSettings.Instance.UpdateAccounts(account, true);
                    EngineSettings.Save();

                    if (OnCompleted != null)
                        OnCompleted(this, EventArgs.Empty);
                } catch( Exception ex ) {
                    Log.ErrorWithException("Error on updating account", ex);
                    ErrorForm.ShowDialogEx(this, Properties.Resources.strErrorIsOccurred, ex);
                }
            }
            Switch(true);
            OnChanged();
        }

        private void m_worker_DoWork( object sender, DoWorkEventArgs e ) {
            // The account is saved only once the gateway has handed out its folder and the storage
            // answers; any failure goes to the completion handler as the result.
            SGConnection connection = (SGConnection)e.Argument;
            try {
                connection.GetBackupPathInfo();
                e.Result = connection;
            } catch (Exception ex) {
                e.Result = ex;
            }
            // Cancellation is only checked after GetBackupPathInfo returns, so a cancel does not
            // stop the call; it only makes the completion handler discard the result.
            if (((BackgroundWorker)sender).CancellationPending)
                e.Cancel = true;
        }
        /// <summary>
        /// The last accepted prefix text, which the text handler restores when invalid text
        /// appears.
        /// </summary>
        private string m_prevBackupPrefix = string.Empty;

        /// <summary>
        /// drop-down box is closing
        /// </summary>
        private void cmbBackupPrefix_DropDownClosed( object sender, EventArgs e ) {            
            // If the list is empty, or still shows the loading placeholder because the user closed
            // it early, the default prefix is put back.
            if( cmbBackupPrefix.Items.Count < 1 )
                BackupPrefix = EngineSettings.GetDefaultBacketPath();
            if (cmbBackupPrefix.Text.Equals(Properties.Resources.strRetrievingData))
                BackupPrefix = EngineSettings.GetDefaultBacketPath();            
        }

        private void cmbBackupPrefix_TextChanged(object sender, EventArgs e) {
            // The two placeholders are accepted as they are and remembered, so a later rollback
            // can return to them.
            if (cmbBackupPrefix.Text.Equals(Properties.Resources.strSpecifyBackupPrefix)) {
                m_prevBackupPrefix = cmbBackupPrefix.Text;
                OnChanged();
                return;
            }
            
            if (cmbBackupPrefix.Text.Equals(Properties.Resources.strRetrievingData)) {
                m_prevBackupPrefix = cmbBackupPrefix.Text;
                OnChanged();
                return;
            }

            // If any invalid character appears, for example when the text goes from "Docs" to
            // "Docs" plus such a character, the text is reset to "Docs". That reset fires this
            // handler again with valid text.
            foreach (char c in EngineSettings.InvalidCharacters) {
                if (cmbBackupPrefix.Text.Contains(c.ToString())) {
                    ShowToolTip();
                    cmbBackupPrefix.Text = m_prevBackupPrefix;                    
                    return;
                }
            }
            m_prevBackupPrefix = cmbBackupPrefix.Text;            
            OnChanged();
        }

        private void cmbBackupPrefix_DropDown( object sender, EventArgs e ) {
            // No reload while one is running or after the list has been loaded.
            if( m_loadingPrefix || m_initPrefix )
                return;

            // A fresh connection built from the current fields, so the lookup does not use or
            // change m_connection.
            SGConnection connection = new SGConnection();
            SaveConnection(connection);

            m_loadingPrefix = true;

            cmbBackupPrefix.Items.Clear();
            cmbBackupPrefix.Items.Add(Properties.Resources.strRetrievingData);

            // A new worker for each drop-down; only element 2 of the argument array is read by
            // worker_DoWorkPath.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += worker_DoWorkPath;
            worker.RunWorkerCompleted += worker_RunWorkerCompletedPath;
            worker.RunWorkerAsync(new object[] { tbEmail.Text, tbPassword.Text, connection });                        
        }

        private void cmbBackupPrefix_KeyPress( object sender, KeyPressEventArgs e ) {
            // Without a parent form the tooltip cannot be placed, so input is not filtered here.
            if (this.ParentForm == null)
                return;

            // KeyDown runs before KeyPress, so a paste flagged there is blocked here too.
            if (m_invalidSymbol) {
                e.Handled = true;
                ShowToolTip();
                return;
            }

            foreach (char c in EngineSettings.InvalidCharacters) {
                if (e.KeyChar == c) {
                    e.Handled = true;
                    ShowToolTip();
                    break;
                }
            }
        }

        private void cmbBackupPrefix_KeyDown(object sender, KeyEventArgs e) {

            // The flag is cleared on every key-down so it only covers the key that set it.
            m_invalidSymbol = false;
            if (this.ParentForm == null)
                return;

            // Ctrl+V and Shift+Insert are both checked, since each pastes clipboard text.
            if ((e.KeyCode == Keys.V && e.Control) || (e.KeyCode == Keys.Insert && e.Shift)) {
                foreach (char c in EngineSettings.InvalidCharacters) {
                    if (Clipboard.GetText().Contains(c.ToString())) {
                        m_invalidSymbol = true;
                        e.Handled = true;
                        break;
                    }
                }
            }
        }

        private void ShowToolTip() {

            if (this.ParentForm == null)
                return;


            Point pt = cmbBackupPrefix.Location;
            // The tooltip is placed two control heights below the combo box's top edge. For
            // example, a location of (10, 40) and a height of 21 give (10, 82). That point is
            // converted through screen coordinates into the parent form's client coordinates and
            // shown for 5000 ms.
            pt = new Point(pt.X, cmbBackupPrefix.Location.Y + 2 * cmbBackupPrefix.Height);
            pt = this.ParentForm.PointToClient(this.PointToScreen(pt));

            toolTip.Show(Properties.Resources.strBackupPrefixCannotContainCharacters, this.ParentForm, pt, 5000);
        }

        private void worker_RunWorkerCompletedPath( object sender, RunWorkerCompletedEventArgs e ) {
            // Cleared first so that a failed lookup can be retried on the next drop-down.
            m_loadingPrefix = false;
            if (e.Result is string[]) {
                // Set on any string array, even an empty one, so no further reload happens until
                // the credentials change.
                m_initPrefix = true;
                string[] resultArray = (string[])e.Result;

                cmbBackupPrefix.Items.Clear();
                if (resultArray.Length > 0) {
                    foreach (string prefix in resultArray)
                        cmbBackupPrefix.Items.Add(prefix);
                    // The list is opened again because it was showing only the loading placeholder
                    // while the worker ran.
                    cmbBackupPrefix.DroppedDown = true;
                    return;
                }
            } else if (e.Result is Exception) {
                MessageBox.Show(this, ((Exception)e.Result).Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void worker_DoWorkPath( object sender, DoWorkEventArgs e ) {
            // The backup prefixes already in the account's bucket.
            SGConnection connection = (SGConnection)((object[])e.Argument)[2];
            try {
                connection.GetBackupPathInfo();
                e.Result = connection.GetAllBackupPaths(connection.Bucket);
            } catch (Exception ex) {
                e.Result = ex;
            }
        }
        public void Cancel() {
            // Only the Save worker is cancelled; prefix-listing workers run to completion.
            if( Worker.IsBusy )
                Worker.CancelAsync();
        }

        private void prompt_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
        }

        private void linkAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            // A one-way switch: the advanced controls are shown and the link that revealed them is
            // hidden.
            bool visible = true;
            lblBackupPrefix.Visible = visible;
            cmbBackupPrefix.Visible = visible;
            lblNote.Visible = visible;
            chkUseSSL.Visible = visible;
            linkAdvanced.Visible = !visible;
        }

        private void lnkChangePassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            ChangePassword dialog = new ChangePassword();
            dialog.Email = tbEmail.Text;
            dialog.Password = tbPassword.Text;
            if (dialog.ShowDialog(this) == DialogResult.OK) {
                // Setting the password fires onChanged, so the connection is cloned and the prefix
                // list will be reloaded.
                tbPassword.Text = dialog.Password;
            }
        }

        private void lnkForgetPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            MessageBox.Show(this, Properties.Resources.strMsgPleaseContactYourStorageProvider, ConsoleActions.ProductTitle());
        }

        private void lnkVirtualDisk_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (m_virtualDiskOptionsDialog == null) {
                m_virtualDiskOptionsDialog = new VirtualDiskOptionsDialog();
            }
            // The dialog starts from the current connection's drive settings, and these are
            // written back only when the user confirms with OK.
            m_virtualDiskOptionsDialog.IsVirtualDiskEnabled = m_connection.MappedDriveEnabled;
            m_virtualDiskOptionsDialog.VirtualDiskName = m_connection.MappedDriveLetter;
            if (m_virtualDiskOptionsDialog.ShowDialog(this) != DialogResult.OK) {
                return;
            }
            m_connection.MappedDriveEnabled = m_virtualDiskOptionsDialog.IsVirtualDiskEnabled;
            m_connection.MappedDriveLetter = m_virtualDiskOptionsDialog.VirtualDiskName;
        }

        protected override void Dispose(bool disposing) {
            // components owns the tooltip, so it is disposed with this control.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the combo box's key, text and drop-down events and connects both credential boxes
        /// to onChanged. That connection is why the Connection setter detaches these handlers while
        /// it fills the fields.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SGAccount));
            this.chkUseSSL = new System.Windows.Forms.CheckBox();
            this.lblBackupPrefix = new System.Windows.Forms.Label();
            this.cmbBackupPrefix = new System.Windows.Forms.ComboBox();
            this.lnkProxySetting = new System.Windows.Forms.LinkLabel();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbEmail = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblNote = new System.Windows.Forms.Label();
            this.linkAdvanced = new System.Windows.Forms.LinkLabel();
            this.lnkForgetPassword = new System.Windows.Forms.LinkLabel();
            this.lnkChangePassword = new System.Windows.Forms.LinkLabel();
            this.prompt = new Prompt();
            this.warningVirtualDisk = new System.Windows.Forms.Panel();
            this.lnkVirtualDisk = new System.Windows.Forms.LinkLabel();
            this.pictureVirtualDisk = new System.Windows.Forms.PictureBox();
            this.warningVirtualDisk.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureVirtualDisk)).BeginInit();
            this.SuspendLayout();
            // 
            // chkUseSSL
            // 
            resources.ApplyResources(this.chkUseSSL, "chkUseSSL");
            this.chkUseSSL.Name = "chkUseSSL";
            this.chkUseSSL.UseVisualStyleBackColor = true;
            // 
            // lblBackupPrefix
            // 
            resources.ApplyResources(this.lblBackupPrefix, "lblBackupPrefix");
            this.lblBackupPrefix.Name = "lblBackupPrefix";
            // 
            // cmbBackupPrefix
            // 
            resources.ApplyResources(this.cmbBackupPrefix, "cmbBackupPrefix");
            this.cmbBackupPrefix.FormattingEnabled = true;
            this.cmbBackupPrefix.Name = "cmbBackupPrefix";
            this.cmbBackupPrefix.DropDown += new System.EventHandler(this.cmbBackupPrefix_DropDown);
            this.cmbBackupPrefix.DropDownClosed += new System.EventHandler(this.cmbBackupPrefix_DropDownClosed);
            this.cmbBackupPrefix.TextChanged += new System.EventHandler(this.cmbBackupPrefix_TextChanged);
            this.cmbBackupPrefix.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbBackupPrefix_KeyDown);
            this.cmbBackupPrefix.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbBackupPrefix_KeyPress);
            // 
            // lnkProxySetting
            // 
            resources.ApplyResources(this.lnkProxySetting, "lnkProxySetting");
            this.lnkProxySetting.Name = "lnkProxySetting";
            this.lnkProxySetting.TabStop = true;
            this.lnkProxySetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkProxySetting_LinkClicked);
            // 
            // tbPassword
            // 
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.TextChanged += new System.EventHandler(this.onChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tbEmail
            // 
            resources.ApplyResources(this.tbEmail, "tbEmail");
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.TextChanged += new System.EventHandler(this.onChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lblNote
            // 
            resources.ApplyResources(this.lblNote, "lblNote");
            this.lblNote.Name = "lblNote";
            // 
            // linkAdvanced
            // 
            resources.ApplyResources(this.linkAdvanced, "linkAdvanced");
            this.linkAdvanced.Name = "linkAdvanced";
            this.linkAdvanced.TabStop = true;
            this.linkAdvanced.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkAdvanced_LinkClicked);
            // 
            // lnkForgetPassword
            // 
            resources.ApplyResources(this.lnkForgetPassword, "lnkForgetPassword");
            this.lnkForgetPassword.Name = "lnkForgetPassword";
            this.lnkForgetPassword.TabStop = true;
            this.lnkForgetPassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkForgetPassword_LinkClicked);
            // 
            // lnkChangePassword
            // 
            resources.ApplyResources(this.lnkChangePassword, "lnkChangePassword");
            this.lnkChangePassword.Name = "lnkChangePassword";
            this.lnkChangePassword.TabStop = true;
            this.lnkChangePassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkChangePassword_LinkClicked);
            // 
            // prompt
            // 
            this.prompt.BackColor = System.Drawing.Color.FromArgb(234, 255, 204);
            this.prompt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.prompt, "prompt");
            this.prompt.Name = "prompt";
            this.prompt.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.prompt_LinkClicked);
            // 
            // warningVirtualDisk
            // 
            this.warningVirtualDisk.Controls.Add(this.lnkVirtualDisk);
            this.warningVirtualDisk.Controls.Add(this.pictureVirtualDisk);
            resources.ApplyResources(this.warningVirtualDisk, "warningVirtualDisk");
            this.warningVirtualDisk.Name = "warningVirtualDisk";
            // 
            // lnkVirtualDisk
            // 
            resources.ApplyResources(this.lnkVirtualDisk, "lnkVirtualDisk");
            this.lnkVirtualDisk.Name = "lnkVirtualDisk";
            this.lnkVirtualDisk.TabStop = true;
            this.lnkVirtualDisk.UseCompatibleTextRendering = true;
            this.lnkVirtualDisk.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkVirtualDisk_LinkClicked);
            // 
            // pictureVirtualDisk
            // 
            resources.ApplyResources(this.pictureVirtualDisk, "pictureVirtualDisk");
            this.pictureVirtualDisk.Image = Properties.Resources.VirtualDisk;
            this.pictureVirtualDisk.Name = "pictureVirtualDisk";
            this.pictureVirtualDisk.TabStop = false;
            // 
            // SGAccount
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkUseSSL);
            this.Controls.Add(this.lnkProxySetting);
            this.Controls.Add(this.lnkChangePassword);
            this.Controls.Add(this.lnkForgetPassword);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.linkAdvanced);
            this.Controls.Add(this.prompt);
            this.Controls.Add(this.lblBackupPrefix);
            this.Controls.Add(this.cmbBackupPrefix);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbEmail);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.warningVirtualDisk);
            this.Name = "SGAccount";
            this.warningVirtualDisk.ResumeLayout(false);
            this.warningVirtualDisk.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureVirtualDisk)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Adding and removing handlers are passed to AddChangedHandler and RemoveChangedHandler.
        /// </summary>
        public event EventHandler ChangeOptionsStateChanged { add { AddChangedHandler(value); } remove { RemoveChangedHandler(value); } }
    }
}
