/*
 * Imports a cloud storage account from another installation's XML settings file into a
 * NirvanixConnection. The ImportSettings base dialog drives it: OnSelectPC fills the account combo
 * box with the display names of matching accounts in importFile. OnSelectStorage then finds the
 * chosen name, reads its credentials, asks for a master password if the file says one is set,
 * decrypts the secret and stores the result in ImportedConnection. The inherited needsRefresh flag
 * keeps the account list from being rebuilt until it is set again. On failure, a message box is
 * shown and DialogResult is reset to None so the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Console.Dialogs.Import
{
    public class ImportNirvanixSettings : ImportSettings
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Location of the free edition's settings file, under the current user's local application
        /// data folder.
        /// </summary>
        protected override string freeVersionPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\TordaFen Lab\Tordafen Online Backup\TordaFen Online Backup Settings.xml";
            }
        }

        protected override string proVersionPath
        {
            get
            {
                // Returns an empty string, so no professional-edition file path is supplied.
                return string.Empty;
            }
        }
        
        public ImportNirvanixSettings()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refresh available accounts after changing PC
        /// </summary>
        protected override void OnSelectPC(object sender, EventArgs e)
        {
            // Skips the re-read when the list is already current. The flag is cleared only after a
            // full successful pass, so a failed read is tried again on the next selection.
            if (!needsRefresh)
            {
                return;
            }
            try
            {
                cbxSelectAccount.Items.Clear();

                this.Cursor = Cursors.WaitCursor;
                FileStream fs = new FileStream(this.importFile, FileMode.Open, FileAccess.Read);
                XmlReader xmlReader = XmlReader.Create(fs);
                // Moves the reader past the Accounts element so the loop below only sees the
                // Account entries that follow it.
                xmlReader.ReadToFollowing("Accounts");
                while (xmlReader.ReadToFollowing("Account"))
                {
                    // The service type is taken from the first attribute of Account by position,
                    // not by name. Only entries whose value matches add a DisplayName to the list.
                    String stringServiceType = xmlReader.GetAttribute(0);
                    if (stringServiceType == "Nirvanix")
                    {
                        // Reads the next DisplayName after the matched Account;
                        // ReadElementContentAsString also moves the reader past that element.
                        xmlReader.ReadToFollowing("DisplayName");
                        string name = xmlReader.ReadElementContentAsString();
                        cbxSelectAccount.Items.Add(name);
                    }
                }
                this.Cursor = Cursors.Default;
                needsRefresh = false;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;

                MessageBox.Show(this, ex.Message, Constants.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.None;
            }
        }

        protected override void OnSelectStorage(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                string strUserName = "";
                string strPassword = "";
                string strEncryptedPassword = "";
                string Key = "";

                XmlDocument doc = new XmlDocument();
                doc.Load(importFile);

                // Finds the DisplayName equal to the chosen combo box text and steps up to its
                // Account. ToXPathLiteral quotes the text so apostrophes or double quotes in a
                // name cannot break the expression.
                XmlNode nodeByDisplayName = doc.SelectSingleNode(string.Format("//Account/DisplayName[. ={0}]/..", ToXPathLiteral(Convert.ToString(cbxSelectAccount.SelectedItem))));

                // Each child element is optional and is read only if present; otherwise its local
                // keeps the empty or false default set above.
                XmlNode elememtAccessKeyID = nodeByDisplayName.SelectSingleNode("AccessKeyID");
                if (elememtAccessKeyID != null)
                {
                    strUserName = elememtAccessKeyID.InnerText;
                }

                elememtAccessKeyID = nodeByDisplayName.SelectSingleNode("SecretAccessKey");
                if (elememtAccessKeyID != null)
                {
                    strEncryptedPassword = elememtAccessKeyID.InnerText;
                }

                bool useSSL = false;
                elememtAccessKeyID = nodeByDisplayName.SelectSingleNode("UseSSL");
                if (elememtAccessKeyID != null)
                {
                    // bool.Parse accepts only true or false text in any case. Other text throws
                    // and lands in the catch, which reports the file as not a valid configuration.
                    useSSL = bool.Parse(elememtAccessKeyID.InnerText);
                }

                elememtAccessKeyID = nodeByDisplayName.SelectSingleNode("ApplicationKey");
                if (elememtAccessKeyID != null)
                {
                    Key = elememtAccessKeyID.InnerText;
                }

                bool isMasterPasswordUsed = false;
                bool isValid = true;
                XmlElement root = doc.DocumentElement;
                XmlNode nodeSettings = null;
                XmlNode isMasterPasswordEnabled = null;
                if (root != null)
                {
                    // Takes the first Settings element anywhere under the root, the place where
                    // the master-password flag and stored value are read from.
                    nodeSettings = root.GetElementsByTagName("Settings")[0];
                }
                else
                {
                    isValid = false;
                }
                if (nodeSettings != null)
                {
                    isMasterPasswordEnabled = nodeSettings.SelectSingleNode("IsMasterPasswordEnabled");
                }
                else
                {
                    isValid = false;
                }
                if (isMasterPasswordEnabled != null)
                {
                    isMasterPasswordUsed = System.Convert.ToBoolean(isMasterPasswordEnabled.InnerText);
                }

                if (!isValid)
                {
                    MessageBox.Show(this, Resources.strFileIsNotValidConfig, Constants.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.DialogResult = DialogResult.None;
                    this.Cursor = Cursors.Default;
                }

                if (isMasterPasswordUsed)
                {
                    XmlNode masterPassword = nodeSettings.SelectSingleNode("MasterPassword");
                    string savedMasterPassword = masterPassword.InnerText;

                    AskMasterPassword askMasterPass = new AskMasterPassword(savedMasterPassword);
                    if (DialogResult.OK == askMasterPass.ShowDialog(this))
                    {
                        // With a master password, the stored secret is first decrypted with the
                        // password the user entered. The result then goes through the same
                        // single-argument Decrypt used when no master password is set.
                        strEncryptedPassword = Settings.Decrypt(strEncryptedPassword, askMasterPass.MasterPassword);

                        strPassword = Settings.Decrypt(strEncryptedPassword);
                        Import();
                    }
                    this.Cursor = Cursors.Default;
                }
                else
                {
                    strPassword = Settings.Decrypt(strEncryptedPassword);
                    Import();
                    this.Cursor = Cursors.Default;
                }

                // The connection is assembled from the locals gathered above and handed back
                // through ImportedConnection.
                NirvanixConnection connection = new NirvanixConnection();
                connection.ApplicationKey = Key;
                connection.Password = strPassword;
                connection.UserName = strUserName;
                connection.UseSSL = useSSL;
                connection.DisplayName = cbxSelectAccount.SelectedItem.ToString();


                this.ImportedConnection = connection;
            }
            catch (Exception ex)
            {
                FileLogger.Error(Resources.strExceptionDuringImport, ex);

                MessageBox.Show(this, Resources.strFileIsNotValidConfig, Constants.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.None;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds a quoted XPath string literal for the given value
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            // Picks the simplest quoting that works: single quotes when the value has no
            // apostrophe, double quotes when it has no double quote. For example, It's becomes
            // "It's".
            if (value.IndexOf('\'') < 0)
            {
                return "'" + value + "'";
            }
            if (value.IndexOf('"') < 0)
            {
                return "\"" + value + "\"";
            }
            // The value holds both kinds of quote, so it is split at each apostrophe and rejoined
            // with concat. For example, a'b"c becomes concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Dispose Elements
        /// </summary>
        /// <param name="disposing">Disposing Flag</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize components, setup localization
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportNirvanixSettings));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.nirvanix32;
            // 
            // rbFromFreeware
            // 
            resources.ApplyResources(this.rbFromFreeware, "rbFromFreeware");
            // 
            // rbFromPRO
            // 
            resources.ApplyResources(this.rbFromPRO, "rbFromPRO");
            // 
            // ImportNirvanixSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ImportNirvanixSettings";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
