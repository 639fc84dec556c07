partial class SqlServerLoginStep
{
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Component Designer generated code

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlServerLoginStep));
		this.lblInstance = new System.Windows.Forms.Label();
		this.cbInstances = new InstanceSelector();
		this.cbInstanceHost = new AuthenticationModeComboBox();
		this.lblAuthentication = new System.Windows.Forms.Label();
		this.cbLogin = new System.Windows.Forms.ComboBox();
		this.lblLogin = new System.Windows.Forms.Label();
		this.lblPassword = new System.Windows.Forms.Label();
		this.txtPassword = new System.Windows.Forms.TextBox();
		this.getWindowsTaskWorker = new System.ComponentModel.BackgroundWorker();
		this.chkSqlDirectEquivalents = new System.Windows.Forms.CheckBox();
		this.lblNote = new System.Windows.Forms.Label();
		this.wpUserLoginDomainAccount = new TorbeRo.Shared.Controls.WarningPrompt();
		this.chkStorePassword = new System.Windows.Forms.CheckBox();
		this.SuspendLayout();
		// 
		// lblInstance
		// 
		resources.ApplyResources(this.lblInstance, "lblInstance");
		this.lblInstance.Name = "lblInstance";
		// 
		// cbInstances
		// 
		resources.ApplyResources(this.cbInstances, "cbInstances");
		this.cbInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbInstances.FormattingEnabled = true;
		this.cbInstances.Name = "cbInstances";
		this.cbInstances.SelectedIndexChanged += new System.EventHandler(this.SelectSQLServer_SelectedValueChanged);
		// 
		// cbInstanceHost
		// 
		resources.ApplyResources(this.cbInstanceHost, "cbInstanceHost");
		this.cbInstanceHost.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbInstanceHost.FormattingEnabled = true;
		this.cbInstanceHost.Name = "cbInstanceHost";
		this.cbInstanceHost.SelectedIndexChanged += new System.EventHandler(this.SelectSQLServer_AuthenticationChanged);
		// 
		// lblAuthentication
		// 
		resources.ApplyResources(this.lblAuthentication, "lblAuthentication");
		this.lblAuthentication.Name = "lblAuthentication";
		// 
		// cbLogin
		// 
		resources.ApplyResources(this.cbLogin, "cbLogin");
		this.cbLogin.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
		this.cbLogin.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
		this.cbLogin.FormattingEnabled = true;
		this.cbLogin.Items.AddRange(new object[] {
        resources.GetString("cbLogin.Items")});
		this.cbLogin.Name = "cbLogin";
		this.cbLogin.TextChanged += new System.EventHandler(this.SelectSQLServer_ValueChanged);
		// 
		// lblLogin
		// 
		resources.ApplyResources(this.lblLogin, "lblLogin");
		this.lblLogin.Name = "lblLogin";
		// 
		// lblPassword
		// 
		resources.ApplyResources(this.lblPassword, "lblPassword");
		this.lblPassword.Name = "lblPassword";
		// 
		// txtPassword
		// 
		resources.ApplyResources(this.txtPassword, "txtPassword");
		this.txtPassword.Name = "txtPassword";
		this.txtPassword.UseSystemPasswordChar = true;
		// 
		// getWindowsTaskWorker
		// 
		this.getWindowsTaskWorker.WorkerSupportsCancellation = true;
		this.getWindowsTaskWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.getUserName_DoWork);
		this.getWindowsTaskWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.getUserName_RunWorkerCompleted);
		// 
		// chkSqlDirectEquivalents
		// 
		resources.ApplyResources(this.chkSqlDirectEquivalents, "chkSqlDirectEquivalents");
		this.chkSqlDirectEquivalents.Checked = true;
		this.chkSqlDirectEquivalents.CheckState = System.Windows.Forms.CheckState.Checked;
		this.chkSqlDirectEquivalents.Name = "chkSqlDirectEquivalents";
		this.chkSqlDirectEquivalents.UseVisualStyleBackColor = true;
		// 
		// lblNote
		// 
		resources.ApplyResources(this.lblNote, "lblNote");
		this.lblNote.Name = "lblNote";
		// 
		// wpUserLoginDomainAccount
		// 
		this.wpUserLoginDomainAccount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
		this.wpUserLoginDomainAccount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		resources.ApplyResources(this.wpUserLoginDomainAccount, "wpUserLoginDomainAccount");
		this.wpUserLoginDomainAccount.Image = ((System.Drawing.Image)(resources.GetObject("wpUserLoginDomainAccount.Image")));
		this.wpUserLoginDomainAccount.Name = "wpUserLoginDomainAccount";
		this.wpUserLoginDomainAccount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
		// 
		// chkStorePassword
		// 
		resources.ApplyResources(this.chkStorePassword, "chkStorePassword");
		this.chkStorePassword.Name = "chkStorePassword";
		this.chkStorePassword.UseVisualStyleBackColor = true;
		// 
		// SelectSQLServer
		// 
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.chkStorePassword);
		this.Controls.Add(this.wpUserLoginDomainAccount);
		this.Controls.Add(this.lblNote);
		this.Controls.Add(this.chkSqlDirectEquivalents);
		this.Controls.Add(this.txtPassword);
		this.Controls.Add(this.lblPassword);
		this.Controls.Add(this.cbLogin);
		this.Controls.Add(this.lblLogin);
		this.Controls.Add(this.cbInstanceHost);
		this.Controls.Add(this.lblAuthentication);
		this.Controls.Add(this.cbInstances);
		this.Controls.Add(this.lblInstance);
		this.Name = "SelectSQLServer";
		this.ResumeLayout(false);
		this.PerformLayout();

	}

	#endregion

	private System.Windows.Forms.Label lblInstance;
	private InstanceSelector cbInstances;
	private AuthenticationModeComboBox cbInstanceHost;
	private System.Windows.Forms.Label lblAuthentication;
	private System.Windows.Forms.ComboBox cbLogin;
	private System.Windows.Forms.Label lblLogin;
	private System.Windows.Forms.Label lblPassword;
	private System.Windows.Forms.TextBox txtPassword;
	private System.ComponentModel.BackgroundWorker getWindowsTaskWorker;
	private System.Windows.Forms.CheckBox chkSqlDirectEquivalents;
	private System.Windows.Forms.Label lblNote;
	private TorbeRo.Shared.Controls.WarningPrompt wpUserLoginDomainAccount;
	private System.Windows.Forms.CheckBox chkStorePassword;

}
