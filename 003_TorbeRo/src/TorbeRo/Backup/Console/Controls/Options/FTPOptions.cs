/*
 * Edits an FTP account in a WinForms panel. InitNewConnection copies the FTPConnection into the
 * text boxes and check boxes. While events are subscribed, every edit goes through ContentChanged,
 * which copies the whole form back into the connection and sets m_changed. The advanced-settings
 * dialog is one shared instance: it is initialized from the same connection and its settings are
 * applied on each edit. IsValid records an error message and a focus action, which
 * SetFocusToInvalidControl later uses. The import link can replace the whole connection with one
 * read by an import dialog.
 */
namespace TorbeRo.Backup.Console.Controls.Options
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using TorbeRo.Backup;
	using TorbeRo.Backup.Engine.Cloud.Connection;
	using TorbeRo.Backup.Console.Dialogs;
	using TorbeRo.Backup.Console.Dialogs.Import;
	using TorbeRo.Backup.Console.Properties;

	public class FTPOptions : BaseOptionsWithVirtualDiskPrompt, IAccountFormHost
	{
		/// <summary>
		/// Created once and reused by InitNewConnection, ContentChanged and the advanced-settings
		/// link, so it always reflects the current m_connection.
		/// </summary>
		private readonly AccountAdvancedSettings m_dlgAccountAdvancedSettings = new AccountAdvancedSettings();

		private FTPConnection m_connection;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.LinkLabel lnkOptions;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.TextBox txtApplicationPath;
		private System.Windows.Forms.Label lblApplicationPath;
		private System.Windows.Forms.TextBox txtDisplayName;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.LinkLabel lnkAdvancedSettings;
		private System.Windows.Forms.Label lblAccountPort;
		private System.Windows.Forms.TextBox txtServerName;
		private System.Windows.Forms.Label lblAccountName;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label lblAccessKey;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.CheckBox checkAnonymous;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox1;
		protected System.Windows.Forms.LinkLabel lnkImportFtp;
		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BaseConnection Connection
		{
			get { return m_connection ?? (m_connection = new FTPConnection()); }
			set { m_connection = (FTPConnection) value; }
		}

		public FTPOptions()
		{
			InitializeComponent();
		}

		protected override void InitNewConnection()
		{
			// Reading through the Connection getter creates m_connection if it is null, so the
			// direct field reads that follow never see null.
			txtDisplayName.Text = Connection.DisplayName;
			txtApplicationPath.Text = m_connection.Path;
			txtServerName.Text = m_connection.Server;
			// An empty server means a new account: the anonymous box is unchecked and the
			// credential boxes are cleared.
			if (string.IsNullOrEmpty(m_connection.Server))
			{
				checkAnonymous.Checked = false;
				textBox1.Text = string.Empty;
				txtPassword.Text = string.Empty;
			}
			else
			{
				// With a server set, an empty user name marks the account anonymous. For example,
				// server set and UserName empty gives a checked box and blank credentials.
				checkAnonymous.Checked = string.IsNullOrEmpty(m_connection.UserName);

				if (checkAnonymous.Checked)
				{
					textBox1.Text = string.Empty;
					txtPassword.Text = string.Empty;
				}
				else
				{
					textBox1.Text = m_connection.UserName;
					txtPassword.Text = m_connection.Password;
				}
			}
			checkBox1.Checked = m_connection.KeepAlive;
			checkBox2.Checked = m_connection.UsePassive;

			m_dlgAccountAdvancedSettings.Init(m_connection);
		}

		/// <summary>
		/// This list and UnsubscribeEvents must stay matched, or a handler stays attached and
		/// writes into the connection while it is being loaded.
		/// </summary>
		protected override void SubscribeEvents()
		{
			txtApplicationPath.TextChanged += ContentChanged;
			txtServerName.TextChanged += ContentChanged;
			textBox1.TextChanged += ContentChanged;
			txtPassword.TextChanged += ContentChanged;
			checkAnonymous.CheckedChanged += ContentChanged;
			checkBox1.CheckedChanged += ContentChanged;
			checkBox2.CheckedChanged += ContentChanged;
			txtDisplayName.TextChanged += txtDisplayName_TextChanged;
		}

		protected override void UnsubscribeEvents()
		{
			txtApplicationPath.TextChanged -= ContentChanged;
			txtServerName.TextChanged -= ContentChanged;
			textBox1.TextChanged -= ContentChanged;
			txtPassword.TextChanged -= ContentChanged;
			checkAnonymous.CheckedChanged -= ContentChanged;
			checkBox1.CheckedChanged -= ContentChanged;
			checkBox2.CheckedChanged -= ContentChanged;
			txtDisplayName.TextChanged -= txtDisplayName_TextChanged;
		}

		/// <summary>
		/// Copies every field on any single change. In anonymous mode the credentials are stored
		/// blank, but the text boxes keep what the user typed.
		/// </summary>
		private void ContentChanged(object sender, EventArgs e)
		{
			m_connection.Path = txtApplicationPath.Text;
			m_connection.KeepAlive = checkBox1.Checked;
			m_connection.UsePassive = checkBox2.Checked;
			if (checkAnonymous.Checked)
			{
				m_connection.UserName = string.Empty;
				m_connection.Password = string.Empty;
			}
			else
			{
				m_connection.UserName = textBox1.Text;
				m_connection.Password = txtPassword.Text;
			}
			m_connection.Server = txtServerName.Text;
			m_dlgAccountAdvancedSettings.ApplySettings();
			m_changed = true;
			RefreshPrompt(txtApplicationPath.Text);
		}

		/// <summary>
		/// The display name is stored trimmed, matching the trimmed comparison in IsValid.
		/// </summary>
		private void txtDisplayName_TextChanged(object sender, EventArgs e)
		{
			((BaseConnection)m_connection).DisplayName = txtDisplayName.Text.Trim();
			m_changed = true;
		}

		private void lnkProxySetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            Options options = new Options();
			options.ShowOnlyTab(TorbeRo.Backup.Console.Dialogs.Options.TabKind.Proxy);
			options.ShowDialog(this);
		}

		/// <summary>
		/// Assigns only when the text differs ignoring case, so a case-only difference raises no
		/// TextChanged and does not re-enter ContentChanged.
		/// </summary>
		private void RefreshPrompt(string newValue)
		{
			if ((string.Compare(txtApplicationPath.Text, newValue, StringComparison.OrdinalIgnoreCase) != 0))
			{
				txtApplicationPath.Text = newValue;
			}
		}

		[Browsable(false)]
		[Localizable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool IsValid
		{
			// The checks run in order: empty name, then duplicate name, then the base checks. The
			// first failure returns and leaves m_errorMessage and m_actionIfInvalid set for
			// SetFocusToInvalidControl.
			get
			{
				if (txtDisplayName.Text.Trim() == string.Empty)
				{
					m_errorMessage = Resources.strDisplayNameIsNotSpecified;
					m_actionIfInvalid = ActionIfInvalid.SetFocusToDisplayName;
					m_isValid = false;
					return m_isValid;
				}
				// Check if account with specified dysplay name exists
				BaseConnection conn = TorbeRo.Backup.Engine.EngineSettings.Instance.GetAccountByDisplayName(txtDisplayName.Text.Trim());
				// Finding the same account (equal ID) when re-saving its own name is not a
				// duplicate. Only a different account with that name fails.
				if (conn != null && Connection.ID != conn.ID)
				{
					m_errorMessage = Resources.strAccountIsAlreadyRegistered;
					m_actionIfInvalid = ActionIfInvalid.SetFocusToDisplayName;
					m_isValid = false;
					return m_isValid;
				}
				m_isValid = base.IsValid;
				return m_isValid;
			}
		}

		/// <summary>
		/// Only the display-name action is handled; any other string is ignored.
		/// </summary>
		public override void SetFocusTo(string control)
		{
			switch (control)
			{
				case ActionIfInvalid.SetFocusToDisplayName:
					txtDisplayName.Select();
					break;
			}
		}

		public override void SetFocusToInvalidControl()
		{
			switch (m_actionIfInvalid)
			{
				case ActionIfInvalid.SetFocusToDisplayName:
					txtDisplayName.Focus();
					txtDisplayName.SelectAll();
					break;
			}
		}

		private void lnkAdvancedSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			m_dlgAccountAdvancedSettings.HideAdvancedOption(true);
			// A clone taken before the dialog lets m_changed be set only when OK actually altered
			// the connection. If the dialog does not return OK, nothing is copied back.
			BaseConnection oldConnection = m_connection.Clone();
			m_dlgAccountAdvancedSettings.Init(m_connection);
			DialogResult result = m_dlgAccountAdvancedSettings.ShowDialog(FindForm());
			if (result != DialogResult.OK) return;
			m_connection.BackupPath = m_dlgAccountAdvancedSettings.BackupPath;
			m_connection.UseSSL = m_dlgAccountAdvancedSettings.UseSSL();
			if (!m_connection.IsEqual(oldConnection))
			{
				m_changed = true;
			}
		}

		/// <summary>
		/// Wired in InitializeComponent, so it toggles the credential controls even while
		/// ContentChanged is unsubscribed.
		/// </summary>
		private void checkAnonymous_CheckedChanged(object sender, EventArgs e)
		{
			textBox1.Enabled = !checkAnonymous.Checked;
			txtPassword.Enabled = !checkAnonymous.Checked;
			lblAccountName.Enabled = !checkAnonymous.Checked;
			lblAccessKey.Enabled = !checkAnonymous.Checked;
		}

		private void lnkImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The outer catch logs failures creating or showing the import dialog. The inner catch
			// logs failures applying the result, such as the FTPConnection cast in the Connection
			// setter. Neither rethrows.
			try
			{
				ImportFTP dlg = new ImportFTP();
				dlg.ResetImportInfo();
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						Connection = dlg.ImportedConnection;
						PreInit();
					}
					catch (Exception ex)
					{
						Log.ErrorWithException(Resources.strCannotFTPImport, ex);
					}
				}
			}
			catch (Exception generalEx)
			{
				Log.ErrorWithException(Resources.strCannotUseFTPImport, generalEx);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases designer components only on explicit disposal, then lets the base release
			// its own.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FTPOptions));
			this.lnkOptions = new System.Windows.Forms.LinkLabel();
			this.lblUserName = new System.Windows.Forms.Label();
			this.txtApplicationPath = new System.Windows.Forms.TextBox();
			this.lblApplicationPath = new System.Windows.Forms.Label();
			this.txtDisplayName = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.lnkAdvancedSettings = new System.Windows.Forms.LinkLabel();
			this.lblAccountPort = new System.Windows.Forms.Label();
			this.txtServerName = new System.Windows.Forms.TextBox();
			this.lblAccountName = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.lblAccessKey = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.checkAnonymous = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.lnkImportFtp = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// warningVirtualDisk
			// 
			resources.ApplyResources(this.warningVirtualDisk, "m_lblWarningVirtualDisk");
			// 
			// pictureBox
			// 
			this.pictureBox.Image = Resources.ftp32;
			resources.ApplyResources(this.pictureBox, "m_picMainImage");
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "m_lblMainDescription");
			// 
			// line
			// 
			resources.ApplyResources(this.line, "m_picLine");
			// 
			// lnkOptions
			// 
			resources.ApplyResources(this.lnkOptions, "lnkProxySetting");
			this.lnkOptions.Name = "lnkProxySetting";
			this.lnkOptions.TabStop = true;
			this.lnkOptions.UseCompatibleTextRendering = true;
			this.lnkOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkProxySetting_LinkClicked);
			// 
			// lblUserName
			// 
			resources.ApplyResources(this.lblUserName, "lblUserName");
			this.lblUserName.Name = "lblUserName";
			// 
			// txtApplicationPath
			// 
			resources.ApplyResources(this.txtApplicationPath, "txtApplicationPath");
			this.txtApplicationPath.Name = "txtApplicationPath";
			// 
			// lblApplicationPath
			// 
			resources.ApplyResources(this.lblApplicationPath, "lblApplicationPath");
			this.lblApplicationPath.Name = "lblApplicationPath";
			// 
			// txtDisplayName
			// 
			resources.ApplyResources(this.txtDisplayName, "txtDisplayName");
			this.txtDisplayName.Name = "txtDisplayName";
			// 
			// lblName
			// 
			resources.ApplyResources(this.lblName, "lblName");
			this.lblName.Name = "lblName";
			// 
			// lnkAdvancedSettings
			// 
			resources.ApplyResources(this.lnkAdvancedSettings, "lnkAdvancedSettings");
			this.lnkAdvancedSettings.Name = "lnkAdvancedSettings";
			this.lnkAdvancedSettings.TabStop = true;
			this.lnkAdvancedSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAdvancedSettings_LinkClicked);
			// 
			// lblAccountPort
			// 
			resources.ApplyResources(this.lblAccountPort, "lblAccountPort");
			this.lblAccountPort.Name = "lblAccountPort";
			// 
			// txtServerName
			// 
			resources.ApplyResources(this.txtServerName, "txtServerName");
			this.txtServerName.Name = "txtServerName";
			// 
			// lblAccountName
			// 
			resources.ApplyResources(this.lblAccountName, "lblAccountName");
			this.lblAccountName.Name = "lblAccountName";
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			// 
			// lblAccessKey
			// 
			resources.ApplyResources(this.lblAccessKey, "lblAccessKey");
			this.lblAccessKey.Name = "lblAccessKey";
			// 
			// txtPassword
			// 
			resources.ApplyResources(this.txtPassword, "txtPassword");
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.UseSystemPasswordChar = true;
			// 
			// checkAnonymous
			// 
			resources.ApplyResources(this.checkAnonymous, "checkAnonymous");
			this.checkAnonymous.Name = "checkAnonymous";
			this.checkAnonymous.UseVisualStyleBackColor = true;
			this.checkAnonymous.CheckedChanged += new System.EventHandler(this.checkAnonymous_CheckedChanged);
			// 
			// checkBox2
			// 
			resources.ApplyResources(this.checkBox2, "checkBox2");
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.UseVisualStyleBackColor = true;
			// 
			// checkBox1
			// 
			resources.ApplyResources(this.checkBox1, "checkBox1");
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// lnkImportFtp
			// 
			resources.ApplyResources(this.lnkImportFtp, "lnkImport");
			this.lnkImportFtp.Name = "lnkImport";
			this.lnkImportFtp.TabStop = true;
			this.lnkImportFtp.UseCompatibleTextRendering = true;
			this.lnkImportFtp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkImport_LinkClicked);
			// 
			// FTPOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lnkImportFtp);
			this.Controls.Add(this.lblUserName);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.checkAnonymous);
			this.Controls.Add(this.lnkAdvancedSettings);
			this.Controls.Add(this.lblAccessKey);
			this.Controls.Add(this.txtServerName);
			this.Controls.Add(this.lblAccountName);
			this.Controls.Add(this.checkBox2);
			this.Controls.Add(this.lblAccountPort);
			this.Controls.Add(this.txtDisplayName);
			this.Controls.Add(this.txtApplicationPath);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblApplicationPath);
			this.Controls.Add(this.lnkOptions);
			this.Name = "FTPOptions";
			this.Controls.SetChildIndex(this.lnkOptions, 0);
			this.Controls.SetChildIndex(this.lblApplicationPath, 0);
			this.Controls.SetChildIndex(this.lblName, 0);
			this.Controls.SetChildIndex(this.checkBox1, 0);
			this.Controls.SetChildIndex(this.txtApplicationPath, 0);
			this.Controls.SetChildIndex(this.txtDisplayName, 0);
			this.Controls.SetChildIndex(this.lblAccountPort, 0);
			this.Controls.SetChildIndex(this.checkBox2, 0);
			this.Controls.SetChildIndex(this.lblAccountName, 0);
			this.Controls.SetChildIndex(this.txtServerName, 0);
			this.Controls.SetChildIndex(this.lblAccessKey, 0);
			this.Controls.SetChildIndex(this.lnkAdvancedSettings, 0);
			this.Controls.SetChildIndex(this.checkAnonymous, 0);
			this.Controls.SetChildIndex(this.textBox1, 0);
			this.Controls.SetChildIndex(this.txtPassword, 0);
			this.Controls.SetChildIndex(this.lblUserName, 0);
			this.Controls.SetChildIndex(this.warningVirtualDisk, 0);
			this.Controls.SetChildIndex(this.pictureBox, 0);
			this.Controls.SetChildIndex(this.line, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.lnkImportFtp, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
