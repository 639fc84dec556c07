using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Console.Dialogs.Import
{
    /// <summary>
    /// Imports an account from the settings file of the freeware or PRO edition (written from its callers: the
    /// S3/Walrus option pages use it as it is, the FTP, SFTP and Google pages use the importers derived from it).
    /// The file lists Account elements whose first attribute is the service type, with DisplayName,
    /// AccessKeyID, SecretAccessKey (encrypted, under the master password when IsMasterPasswordEnabled is set in
    /// Settings) and UseSSL; other values are read from elements named after the connection's properties.
    /// </summary>
    public class ImportSettings : BaseDialog
    {
        protected PictureBox pictureBox;
        protected RadioButton rbFromFreeware;
        protected RadioButton rbFromPRO;
        protected Label lblSelectAccount;
        protected ComboBox cbxSelectAccount;
        protected Button btnOK;
        protected Button btnCancel;

        /// <summary>
        /// Set when another settings file is chosen; the account list is read again on the next drop-down.
        /// </summary>
        protected bool needsRefresh = true;

        /// <summary>
        /// The settings file accounts are read from.
        /// </summary>
        protected string importFile;

        protected virtual string freeVersionPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\TordaFen Lab\Tordafen Online Backup\TordaFen Online Backup Settings.xml";
            }
        }

        protected virtual string proVersionPath
        {
            get
            {
                // No settings location of a pro edition is known; the choice stays disabled.
                return string.Empty;
            }
        }

        /// <summary>
        /// Service types (first attribute of an Account) this importer lists.
        /// </summary>
        protected virtual string[] serviceTypes
        {
            get { return new[] { "S3", "Walrus" }; }
        }

        /// <summary>
        /// The connection built from the chosen account; set when the dialog closes with OK.
        /// </summary>
        public BaseConnection ImportedConnection { get; protected set; }

        public ImportSettings()
        {
            InitializeComponent();
            pictureBox.Image = Resources.amazon32;
        }

        /// <summary>
        /// Chooses the edition whose settings file exists and clears the account list and any earlier import.
        /// </summary>
        public void ResetSelection()
        {
            ImportedConnection = null;
            rbFromFreeware.Enabled = File.Exists(freeVersionPath);
            rbFromPRO.Enabled = File.Exists(proVersionPath);
            rbFromFreeware.Checked = rbFromFreeware.Enabled;
            rbFromPRO.Checked = !rbFromFreeware.Enabled && rbFromPRO.Enabled;
            SelectFile();
        }

        private void SelectFile()
        {
            importFile = rbFromPRO.Checked ? proVersionPath : freeVersionPath;
            cbxSelectAccount.Items.Clear();
            needsRefresh = true;
            btnOK.Enabled = false;
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                SelectFile();
            }
        }

        private void OnAccountChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = cbxSelectAccount.SelectedItem != null;
        }

        /// <summary>
        /// Refresh available accounts after changing PC
        /// </summary>
        protected virtual void OnSelectPC(object sender, EventArgs e)
        {
            if (!needsRefresh)
            {
                return;
            }
            try
            {
                cbxSelectAccount.Items.Clear();
                this.Cursor = Cursors.WaitCursor;
                XmlDocument doc = new XmlDocument();
                doc.Load(importFile);
                foreach (XmlNode account in doc.SelectNodes("//Accounts/Account"))
                {
                    if (account.Attributes.Count > 0 && Array.IndexOf(serviceTypes, account.Attributes[0].Value) >= 0)
                    {
                        XmlNode name = account.SelectSingleNode("DisplayName");
                        if (name != null)
                        {
                            cbxSelectAccount.Items.Add(name.InnerText);
                        }
                    }
                }
                this.Cursor = Cursors.Default;
                needsRefresh = false;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Builds the connection of the chosen account (OK button).
        /// </summary>
        protected virtual void OnSelectStorage(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                XmlDocument doc = new XmlDocument();
                doc.Load(importFile);

                XmlNode account = null;
                string displayName = Convert.ToString(cbxSelectAccount.SelectedItem);
                foreach (XmlNode node in doc.SelectNodes("//Accounts/Account"))
                {
                    XmlNode name = node.SelectSingleNode("DisplayName");
                    if (name != null && name.InnerText == displayName)
                    {
                        account = node;
                        break;
                    }
                }
                XmlNode settings = doc.DocumentElement == null ? null : doc.DocumentElement.GetElementsByTagName("Settings")[0];
                if (account == null || settings == null)
                {
                    MessageBox.Show(this, Resources.strFileIsNotValidConfig, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.DialogResult = DialogResult.None;
                    this.Cursor = Cursors.Default;
                    return;
                }

                string secret = ReadValue(account, "SecretAccessKey");
                XmlNode isMasterPasswordEnabled = settings.SelectSingleNode("IsMasterPasswordEnabled");
                if (isMasterPasswordEnabled != null && Convert.ToBoolean(isMasterPasswordEnabled.InnerText))
                {
                    AskMasterPassword askMasterPass = new AskMasterPassword(settings.SelectSingleNode("MasterPassword").InnerText);
                    if (askMasterPass.ShowDialog(this) != DialogResult.OK)
                    {
                        this.DialogResult = DialogResult.None;
                        this.Cursor = Cursors.Default;
                        return;
                    }
                    secret = Settings.Decrypt(secret, askMasterPass.MasterPassword);
                }
                string password = Settings.Decrypt(secret);

                string useSSL = ReadValue(account, "UseSSL");
                BaseConnection connection = CreateConnection(account.Attributes[0].Value, account, ReadValue(account, "AccessKeyID"), password);
                connection.DisplayName = displayName;
                if (useSSL.Length > 0)
                {
                    connection.UseSSL = bool.Parse(useSSL);
                }
                this.ImportedConnection = connection;
                Import();
                this.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Resources.strExceptionDuringImport, ex);
                MessageBox.Show(this, Resources.strFileIsNotValidConfig, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.None;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The connection of one account: S3 or Walrus here; the derived importers build their own kind.
        /// </summary>
        protected virtual BaseConnection CreateConnection(string serviceType, XmlNode account, string userName, string password)
        {
            S3CommonConnection connection = serviceType == "Walrus" ? (S3CommonConnection)new WalrusConnection() : new S3Connection();
            connection.Key = userName;
            connection.SecretKey = password;
            return connection;
        }

        /// <summary>
        /// The text of the account's child element, empty when it is missing.
        /// </summary>
        protected static string ReadValue(XmlNode account, string name)
        {
            XmlNode node = account.SelectSingleNode(name);
            return node == null ? string.Empty : node.InnerText;
        }

        /// <summary>
        /// Closes the dialog with the imported connection.
        /// </summary>
        protected void Import()
        {
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.pictureBox = new PictureBox();
            this.rbFromFreeware = new RadioButton();
            this.rbFromPRO = new RadioButton();
            this.lblSelectAccount = new Label();
            this.cbxSelectAccount = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            this.pictureBox.Location = new System.Drawing.Point(12, 12);
            this.pictureBox.Size = new System.Drawing.Size(32, 32);
            this.pictureBox.Name = "pictureBox";
            this.rbFromFreeware.Location = new System.Drawing.Point(56, 12);
            this.rbFromFreeware.Size = new System.Drawing.Size(260, 24);
            this.rbFromFreeware.Name = "rbFromFreeware";
            this.rbFromFreeware.Text = "rbFromFreeware";
            this.rbFromFreeware.CheckedChanged += new EventHandler(this.OnSourceChanged);
            this.rbFromPRO.Location = new System.Drawing.Point(56, 40);
            this.rbFromPRO.Size = new System.Drawing.Size(260, 24);
            this.rbFromPRO.Name = "rbFromPRO";
            this.rbFromPRO.Text = "rbFromPRO";
            this.rbFromPRO.CheckedChanged += new EventHandler(this.OnSourceChanged);
            this.lblSelectAccount.Location = new System.Drawing.Point(56, 72);
            this.lblSelectAccount.Size = new System.Drawing.Size(260, 20);
            this.lblSelectAccount.Name = "lblSelectAccount";
            this.lblSelectAccount.Text = "lblSelectAccount";
            this.cbxSelectAccount.Location = new System.Drawing.Point(56, 96);
            this.cbxSelectAccount.Size = new System.Drawing.Size(260, 21);
            this.cbxSelectAccount.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxSelectAccount.Name = "cbxSelectAccount";
            this.cbxSelectAccount.DropDown += new EventHandler(this.OnSelectPC);
            this.cbxSelectAccount.SelectedIndexChanged += new EventHandler(this.OnAccountChanged);
            this.btnOK.Location = new System.Drawing.Point(160, 132);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "btnOK";
            this.btnOK.Click += new EventHandler(this.OnSelectStorage);
            this.btnCancel.Location = new System.Drawing.Point(241, 132);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(330, 168);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.rbFromFreeware);
            this.Controls.Add(this.rbFromPRO);
            this.Controls.Add(this.lblSelectAccount);
            this.Controls.Add(this.cbxSelectAccount);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ImportSettings";
            this.Text = "ImportSettings";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        // The names the options pages call.
        public void ResetImportInfo() => ResetSelection();
        public void FillSettings() => ResetSelection();
        public void CustomInitialization() => ResetSelection();
        public void InitExternalParameters() => ResetSelection();
    }
}
