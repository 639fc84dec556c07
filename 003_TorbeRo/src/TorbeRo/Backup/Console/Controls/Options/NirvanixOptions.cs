/*
 * Edits one cloud storage account on an options page: display name, user name, password,
 * application key and a bucket picked in the embedded bucket-and-path selector. Typing in a
 * credential box copies all three credentials into the held connection, creating it if needed, and
 * tells the selector the account changed. PreInit goes the other way and fills the boxes from a
 * connection. IsValid is checked before Save, which puts the connection into the engine's account
 * list and persists settings. When IsValid fails it records an error message and a focus key, and
 * SetFocusToInvalidControl later uses that key.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.Import;
using TorbeRo.Backup.Console.Helpers;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Controls.Options
{
	public class NirvanixOptions : BaseOptions, IOptionControl
	{
		/// <summary>
		/// The account being edited; null until the Connection getter, ValueChanged or an import
		/// creates or sets it.
		/// </summary>
		private Engine.Cloud.Connection.NirvanixConnection m_connection;
		private IContainer components;
		private Label lblAccount;
		private TextBox txtDisplayName;
		private Label lblDisplayName;
		protected LinkLabel lnkProxySetting;
		private TorbeRo.Backup.Console.Controls.Account.SelectBucketAndPath nirvanixSelectBucketAndPath;
		private TextBox txtApplicationKey;
		private Label lblAppKey;
		private TextBox txtPassword;
		private Label lblPassword;
		private TextBox txtUserName;
		private Label lblUserName;
		private LinkLabel lnkImport;

		public override bool IsInit
		{
			get { return true; }
		}

		public override bool IsValid
		{
			get
			{
				// Checks run in order and the first failure wins: empty display name, a name
				// already used by another account, then the selector's own validity.
				if (txtDisplayName.Text.Trim() == string.Empty)
				{
					m_errorMessage = Resources.strDisplayNameIsNotSpecified;
					m_actionIfInvalid = FocusableControlNames.DISPLAY_NAME_TEXT_BOX;
					m_isValid = false;
					return false;
				}

				Engine.Cloud.Connection.BaseConnection existedBaseConnection = EngineSettings.Instance.GetAccountByDisplayName(txtDisplayName.Text);
				if (existedBaseConnection != null)
				{
					// A matching name only counts as a conflict when it belongs to a different
					// account, so saving the edited account under its own name passes because the
					// IDs match.
					if (m_connection == null || (m_connection.ID != existedBaseConnection.ID))
					{
						m_errorMessage = Resources.strAccountIsAlreadyRegistered;
						m_actionIfInvalid = FocusableControlNames.DISPLAY_NAME_TEXT_BOX;
						m_isValid = false;
						return false;
					}
				}

				// A valid selector is enough to pass, and the credential boxes are not checked on
				// this path; the chosen bucket is also copied into the connection here, so
				// validation has this side effect.
				if (nirvanixSelectBucketAndPath.IsValid)
				{
					m_connection.Bucket = nirvanixSelectBucketAndPath.BucketName;
					m_isValid = true;
					return true;
				}

				// With the selector invalid, the first empty credential box is reported in the
				// order user name, password, application key; if all three are filled, the bucket
				// choice is blamed. Example: user name filled and password blank gives the
				// password message and the password focus key.
				m_isValid = false;
				if (string.IsNullOrEmpty(txtUserName.Text.Trim()))
				{
					m_errorMessage = Resources.strUserNameIsNotSpecified;
					m_actionIfInvalid = FocusableControlNames.USER_NAME_TEXT_BOX;
				}
				else if (string.IsNullOrEmpty(txtPassword.Text.Trim()))
				{
					m_errorMessage = Resources.strCBPasswordIsNotSpecified;
					m_actionIfInvalid = FocusableControlNames.PASSWORD_TEXT_BOX;
				}
				else if (string.IsNullOrEmpty(txtApplicationKey.Text.Trim()))
				{
					m_errorMessage = Resources.strApplicationKeyIsNotSpecified;
					m_actionIfInvalid = FocusableControlNames.APPLICATION_KEY_TEXT_BOX;
				}
				else
				{
					m_errorMessage = Resources.strRootNameIsNotSpecified;
					m_actionIfInvalid = FocusableControlNames.BUCKET_COMBO_BOX;
				}
				return false;
			}
		}

		/// <summary>
		/// Hidden from the designer so it is not serialized into designer code. The getter creates
		/// an empty connection on first read, so callers never get null; the setter casts, so a
		/// connection of another type throws InvalidCastException.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Engine.Cloud.Connection.BaseConnection Connection
		{
			get
			{
				if (m_connection == null)
				{
					m_connection = new Engine.Cloud.Connection.NirvanixConnection();
				}

				return m_connection;
			}
			set
			{
				m_connection = (Engine.Cloud.Connection.NirvanixConnection) value;
			}
		}

		public NirvanixOptions()
		{
            InitializeComponent();
			// The import link is shown only when Registration reports an OEM version.
			lnkImport.Visible = Registration.IsOemVersion();
        }

		public override void SetFocusTo(string actionIfInvalid)
		{
			switch (actionIfInvalid)
			{
				case FocusableControlNames.DISPLAY_NAME_TEXT_BOX:
					txtDisplayName.Select();
					break;
			}
		}

		public override bool Save()
		{
			// Stores the account in the engine's list and persists settings before the base
			// class's save runs.
			EngineSettings.Instance.UpdateAccounts(Connection);
			EngineSettings.Save();

			return base.Save();
		}

		public override void PreInit()
		{
            // A new account has nothing to show, so the boxes are left as they are.
            if (m_connection == null)
				return;

			// Values are read into locals before any box is filled because setting a box's Text
			// raises ValueChanged, which writes all three boxes back into the connection; without
			// this, filling the key box first would overwrite the stored password with the
			// still-empty password box.
			string applicationKey = m_connection.ApplicationKey;
			string password = m_connection.Password;
			string userName = m_connection.UserName;
			txtDisplayName.Text = Connection.DisplayName;
			txtApplicationKey.Text = applicationKey;
			txtPassword.Text = password;
			txtUserName.Text = userName;
			nirvanixSelectBucketAndPath.Init(Connection);
		}

		/// <summary>
		/// Uses the focus key left by the last failed IsValid; an unknown key does nothing.
		/// </summary>
		public override void SetFocusToInvalidControl()
		{
			switch (m_actionIfInvalid)
			{
				case FocusableControlNames.DISPLAY_NAME_TEXT_BOX:
					txtDisplayName.Focus();
					txtDisplayName.SelectAll();
					break;
				case FocusableControlNames.USER_NAME_TEXT_BOX:
					txtUserName.Focus();
					txtUserName.SelectAll();
					break;
				case FocusableControlNames.PASSWORD_TEXT_BOX:
					txtPassword.Focus();
					txtPassword.SelectAll();
					break;
				case FocusableControlNames.APPLICATION_KEY_TEXT_BOX:
					txtApplicationKey.Focus();
					txtApplicationKey.SelectAll();
					break;
				case FocusableControlNames.BUCKET_COMBO_BOX:
					nirvanixSelectBucketAndPath.Focus();
					break;

			}
		}

		/// <summary>
		/// Shared handler for the user name, password and application key boxes, so a change in any
		/// one of them copies all three into the connection.
		/// </summary>
		private void ValueChanged(object sender, EventArgs e)
		{
			if (m_connection == null)
			{
				m_connection = new Engine.Cloud.Connection.NirvanixConnection();
			}
			m_connection.UserName = txtUserName.Text;
			m_connection.ApplicationKey = txtApplicationKey.Text;
			m_connection.Password = txtPassword.Text;
			nirvanixSelectBucketAndPath.OnNirvanixAccountChange();
			m_changed = true;
		}

		private void SelectFolders_OnBucketSelect(object sender, EventArgs e)
		{
			IsChanged = true;
		}

        private void lnkProxySetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			TorbeRo.Backup.Console.Dialogs.Options dialog = new TorbeRo.Backup.Console.Dialogs.Options();
			dialog.ActiveTab = TorbeRo.Backup.Console.Dialogs.Options.Tab.proxyServerSettings;
			dialog.ShowDialog(this);
		}

		private void lnkImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				ImportNirvanixSettings dialog = new ImportNirvanixSettings();
				dialog.Init();
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					// The selector is reset before the imported connection replaces the current
					// one; if the import returns another connection type, the form keeps its
					// values apart from that reset.
					nirvanixSelectBucketAndPath.Init();

					if (dialog.ImportedConnection is Engine.Cloud.Connection.NirvanixConnection)
					{
						Connection = (dialog.ImportedConnection as Engine.Cloud.Connection.NirvanixConnection);
						PreInit();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure during import is passed to ExceptionProcessor with the error title
				// instead of escaping the click handler.
				ExceptionProcessor.ProcessException(Resources.TError, ex);
			}
		}

		private void txtDisplayName_TextChanged(object sender, EventArgs e)
		{
			m_changed = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(NirvanixOptions));
			lblAccount = new Label();
			txtDisplayName = new TextBox();
			lblDisplayName = new Label();
			lnkProxySetting = new LinkLabel();
			nirvanixSelectBucketAndPath = new TorbeRo.Backup.Console.Controls.Account.SelectBucketAndPath();
			txtApplicationKey = new TextBox();
			lblAppKey = new Label();
			txtPassword = new TextBox();
			lblPassword = new Label();
			txtUserName = new TextBox();
			lblUserName = new Label();
			lnkImport = new LinkLabel();
			((ISupportInitialize)pictureBox).BeginInit();
			SuspendLayout();
			// 
			// pictureBox
			// 
			pictureBox.Image = Resources.nirvanix32;
			resources.ApplyResources(pictureBox, "pictureBox");
			// 
			// lblDescription
			// 
			resources.ApplyResources(lblDescription, "lblDescription");
			// 
			// line
			// 
			resources.ApplyResources(line, "line");
			// 
			// lblAccount
			// 
			resources.ApplyResources(lblAccount, "lblAccount");
			lblAccount.Name = "lblAccount";
			// 
			// txtDisplayName
			// 
			resources.ApplyResources(txtDisplayName, "txtDisplayName");
			txtDisplayName.Name = "txtDisplayName";
			txtDisplayName.TextChanged += new EventHandler(txtDisplayName_TextChanged);
			// 
			// lblDisplayName
			// 
			resources.ApplyResources(lblDisplayName, "lblDisplayName");
			lblDisplayName.Name = "lblDisplayName";
			// 
			// lnkProxySetting
			// 
			resources.ApplyResources(lnkProxySetting, "lnkProxySetting");
			lnkProxySetting.Name = "lnkProxySetting";
			lnkProxySetting.TabStop = true;
			lnkProxySetting.UseCompatibleTextRendering = true;
			lnkProxySetting.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkProxySetting_LinkClicked);
			// 
			// nirvanixSelectBucketAndPath
			// 
			nirvanixSelectBucketAndPath.AllowCreateBucket = true;
			nirvanixSelectBucketAndPath.AllowEditBackupPath = true;
			resources.ApplyResources(nirvanixSelectBucketAndPath, "nirvanixSelectBucketAndPath");
			nirvanixSelectBucketAndPath.Name = "nirvanixSelectBucketAndPath";
			nirvanixSelectBucketAndPath.OnBucketSelect += new EventHandler(SelectFolders_OnBucketSelect);
			// 
			// txtApplicationKey
			// 
			resources.ApplyResources(txtApplicationKey, "txtApplicationKey");
			txtApplicationKey.Name = "txtApplicationKey";
			txtApplicationKey.TextChanged += new EventHandler(ValueChanged);
			// 
			// lblAppKey
			// 
			resources.ApplyResources(lblAppKey, "lblAppKey");
			lblAppKey.Name = "lblAppKey";
			// 
			// txtPassword
			// 
			resources.ApplyResources(txtPassword, "txtPassword");
			txtPassword.Name = "txtPassword";
			txtPassword.TextChanged += new EventHandler(ValueChanged);
			// 
			// lblPassword
			// 
			resources.ApplyResources(lblPassword, "lblPassword");
			lblPassword.Name = "lblPassword";
			// 
			// txtUserName
			// 
			resources.ApplyResources(txtUserName, "txtUserName");
			txtUserName.Name = "txtUserName";
			txtUserName.TextChanged += new EventHandler(ValueChanged);
			// 
			// lblUserName
			// 
			resources.ApplyResources(lblUserName, "lblUserName");
			lblUserName.Name = "lblUserName";
			// 
			// lnkImport
			// 
			resources.ApplyResources(lnkImport, "lnkImport");
			lnkImport.Name = "lnkImport";
			lnkImport.TabStop = true;
			lnkImport.UseCompatibleTextRendering = true;
			lnkImport.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkImport_LinkClicked);
			// 
			// NirvanixOptions
			// 
			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(txtDisplayName);
			Controls.Add(lblDisplayName);
			Controls.Add(lnkProxySetting);
			Controls.Add(nirvanixSelectBucketAndPath);
			Controls.Add(txtApplicationKey);
			Controls.Add(lblAppKey);
			Controls.Add(txtPassword);
			Controls.Add(lblPassword);
			Controls.Add(txtUserName);
			Controls.Add(lblUserName);
			Controls.Add(lnkImport);
			Controls.Add(lblAccount);
			Name = "NirvanixOptions";
			resources.ApplyResources(this, "$this");
			Controls.SetChildIndex(pictureBox, 0);
			Controls.SetChildIndex(line, 0);
			Controls.SetChildIndex(lblDescription, 0);
			Controls.SetChildIndex(lblAccount, 0);
			Controls.SetChildIndex(lnkImport, 0);
			Controls.SetChildIndex(lblUserName, 0);
			Controls.SetChildIndex(txtUserName, 0);
			Controls.SetChildIndex(lblPassword, 0);
			Controls.SetChildIndex(txtPassword, 0);
			Controls.SetChildIndex(lblAppKey, 0);
			Controls.SetChildIndex(txtApplicationKey, 0);
			Controls.SetChildIndex(nirvanixSelectBucketAndPath, 0);
			Controls.SetChildIndex(lnkProxySetting, 0);
			Controls.SetChildIndex(lblDisplayName, 0);
			Controls.SetChildIndex(txtDisplayName, 0);
			((ISupportInitialize)pictureBox).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
