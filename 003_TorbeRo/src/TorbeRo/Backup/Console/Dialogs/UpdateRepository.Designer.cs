using TorbeRo.Backup.Console.Controls.Account;
using TorbeRo.Backup.Console.Properties;
namespace TorbeRo.Backup.Console.Dialogs {
    partial class UpdateRepository {  
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateRepository));
      this.lblTitle = new System.Windows.Forms.Label();
      this.pictureBoxCloud = new System.Windows.Forms.PictureBox();
      this.pictureBoxArrow = new System.Windows.Forms.PictureBox();
      this.pictureBoxDatabase = new System.Windows.Forms.PictureBox();
      this.selectStorageAccount = new SelectStorageAccount();
      this.lblDescription = new System.Windows.Forms.Label();
      this.lblCurrentStatus = new System.Windows.Forms.Label();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      this.btnSynchronize = new System.Windows.Forms.Button();
      this.pictureWarning = new System.Windows.Forms.PictureBox();
      this.lblNote = new System.Windows.Forms.Label();
      this.lnkDescription = new System.Windows.Forms.LinkLabel();
      this.ButtonsPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCloud)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxArrow)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDatabase)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureWarning)).BeginInit();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, Localization.ResourceKeys.Dx());
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, Localization.ResourceKeys.DY());
      // 
      // bottomLine
      // 
      resources.ApplyResources(this.bottomLine, Localization.ResourceKeys.Dy());
      // 
      // ButtonsPanel
      // 
      resources.ApplyResources(this.ButtonsPanel, Localization.ResourceKeys.DZ());
      // 
      // lblTitle
      // 
      resources.ApplyResources(this.lblTitle, Localization.ResourceKeys.en());
      this.lblTitle.Name = Localization.ResourceKeys.en();
      // 
      // pictureBoxCloud
      // 
      this.pictureBoxCloud.Image = global::TorbeRo.Backup.Console.Properties.Resources.S3_Cloud;
      resources.ApplyResources(this.pictureBoxCloud, Localization.ResourceKeys.Oc());
      this.pictureBoxCloud.Name = Localization.ResourceKeys.Oc();
      this.pictureBoxCloud.TabStop = false;
      // 
      // pictureBoxArrow
      // 
      resources.ApplyResources(this.pictureBoxArrow, Localization.ResourceKeys.OD());
      this.pictureBoxArrow.Image = global::TorbeRo.Backup.Console.Properties.Resources.update_arrow;
      this.pictureBoxArrow.Name = Localization.ResourceKeys.OD();
      this.pictureBoxArrow.TabStop = false;
      // 
      // pictureBoxDatabase
      // 
      resources.ApplyResources(this.pictureBoxDatabase, Localization.ResourceKeys.Od());
      this.pictureBoxDatabase.Image = global::TorbeRo.Backup.Console.Properties.Resources.database;
      this.pictureBoxDatabase.Name = Localization.ResourceKeys.Od();
      this.pictureBoxDatabase.TabStop = false;
      // 
      // selectStorageAccount
      // 
      resources.ApplyResources(this.selectStorageAccount, Localization.ResourceKeys.OE());
      this.selectStorageAccount.IsShowLastUpdateDate = true;
      this.selectStorageAccount.MinimumSize = new System.Drawing.Size(0, 42);
      this.selectStorageAccount.Name = Localization.ResourceKeys.OE();
      this.selectStorageAccount.AddAccountChanged(new System.EventHandler(this.selectStorageAccount_Changed));
      // 
      // lblDescription
      // 
      resources.ApplyResources(this.lblDescription, Localization.ResourceKeys.Cg());
      this.lblDescription.Name = Localization.ResourceKeys.Cg();
      // 
      // lblCurrentStatus
      // 
      resources.ApplyResources(this.lblCurrentStatus, Localization.ResourceKeys.KI());
      this.lblCurrentStatus.Name = Localization.ResourceKeys.KI();
      // 
      // progressBar
      // 
      resources.ApplyResources(this.progressBar, Localization.ResourceKeys.Dg());
      this.progressBar.Name = Localization.ResourceKeys.Dg();
      // 
      // btnSynchronize
      // 
      resources.ApplyResources(this.btnSynchronize, Localization.ResourceKeys.Oe());
      this.btnSynchronize.Name = Localization.ResourceKeys.Oe();
      this.btnSynchronize.UseVisualStyleBackColor = true;
      this.btnSynchronize.Click += new System.EventHandler(this.btnUpdate_Click);
      // 
      // pictureWarning
      // 
      this.pictureWarning.Image = global::TorbeRo.Backup.Console.Properties.Resources.Warning_32x32;
      resources.ApplyResources(this.pictureWarning, Localization.ResourceKeys.eN());
      this.pictureWarning.Name = Localization.ResourceKeys.eN();
      this.pictureWarning.TabStop = false;
      // 
      // lblNote
      // 
      resources.ApplyResources(this.lblNote, Localization.ResourceKeys.ea());
      this.lblNote.Name = Localization.ResourceKeys.ea();
      // 
      // lnkDescription
      // 
      resources.ApplyResources(this.lnkDescription, Localization.ResourceKeys.OF());
      this.lnkDescription.Name = Localization.ResourceKeys.OF();
      this.lnkDescription.TabStop = true;
      this.lnkDescription.UseCompatibleTextRendering = true;
      this.lnkDescription.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDescription_LinkClicked);
      // 
      // UpdateRepository
      // 
      resources.ApplyResources(this, Localization.ResourceKeys.bY());
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblNote);
      this.Controls.Add(this.pictureWarning);
      this.Controls.Add(this.btnSynchronize);
      this.Controls.Add(this.progressBar);
      this.Controls.Add(this.lblCurrentStatus);
      this.Controls.Add(this.lblDescription);
      this.Controls.Add(this.selectStorageAccount);
      this.Controls.Add(this.pictureBoxDatabase);
      this.Controls.Add(this.pictureBoxArrow);
      this.Controls.Add(this.lnkDescription);
      this.Controls.Add(this.lblTitle);
      this.Controls.Add(this.pictureBoxCloud);
      this.Name = Localization.ResourceKeys.Of();
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpdateRepository_FormClosing);
      this.Controls.SetChildIndex(this.ButtonsPanel, 0);
      this.Controls.SetChildIndex(this.pictureBoxCloud, 0);
      this.Controls.SetChildIndex(this.lblTitle, 0);
      this.Controls.SetChildIndex(this.lnkDescription, 0);
      this.Controls.SetChildIndex(this.pictureBoxArrow, 0);
      this.Controls.SetChildIndex(this.pictureBoxDatabase, 0);
      this.Controls.SetChildIndex(this.selectStorageAccount, 0);
      this.Controls.SetChildIndex(this.lblDescription, 0);
      this.Controls.SetChildIndex(this.lblCurrentStatus, 0);
      this.Controls.SetChildIndex(this.progressBar, 0);
      this.Controls.SetChildIndex(this.btnSynchronize, 0);
      this.Controls.SetChildIndex(this.pictureWarning, 0);
      this.Controls.SetChildIndex(this.lblNote, 0);
      this.ButtonsPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCloud)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxArrow)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDatabase)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureWarning)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.PictureBox pictureBoxCloud;
    private System.Windows.Forms.PictureBox pictureBoxArrow;
    private System.Windows.Forms.PictureBox pictureBoxDatabase;
    private SelectStorageAccount selectStorageAccount;
    private System.Windows.Forms.Label lblDescription;
    private System.Windows.Forms.Label lblCurrentStatus;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.Button btnSynchronize;
    private System.Windows.Forms.PictureBox pictureWarning;
    private System.Windows.Forms.Label lblNote;
    private System.Windows.Forms.LinkLabel lnkDescription;
  }
}
