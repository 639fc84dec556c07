namespace TorbeRo.Backup.Console.Dialogs.ImportSettings
{
	partial class ExportForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Panel pnlHeader;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.PictureBox picHeader;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.SaveFileDialog dlgOpen;
		private System.Windows.Forms.Panel pnlPath;
		private System.Windows.Forms.Panel pnlOptions;
		private System.Windows.Forms.CheckBox chkIncludePasswrod;
		private System.Windows.Forms.Label lblPlans;
		private System.Windows.Forms.Panel pnlPlans;
		private System.Windows.Forms.ListView lbPlans;
		private System.Windows.Forms.ColumnHeader colPlan;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportForm));
			this.lblInfo = new System.Windows.Forms.Label();
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.picHeader = new System.Windows.Forms.PictureBox();
			this.lblHeader = new System.Windows.Forms.Label();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.dlgOpen = new System.Windows.Forms.SaveFileDialog();
			this.pnlPath = new System.Windows.Forms.Panel();
			this.pnlOptions = new System.Windows.Forms.Panel();
			this.chkIncludePasswrod = new System.Windows.Forms.CheckBox();
			this.lblPlans = new System.Windows.Forms.Label();
			this.pnlPlans = new System.Windows.Forms.Panel();
			this.lbPlans = new System.Windows.Forms.ListView();
			this.colPlan = new System.Windows.Forms.ColumnHeader();
			this.ButtonsPanel.SuspendLayout();
			this.pnlHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picHeader)).BeginInit();
			this.pnlPath.SuspendLayout();
			this.pnlOptions.SuspendLayout();
			this.pnlPlans.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, Localization.ResourceKeys.BtnCancel());
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, Localization.ResourceKeys.BtnOK());
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// bottomLine
			// 
			resources.ApplyResources(this.bottomLine, Localization.ResourceKeys.BottomLine());
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, Localization.ResourceKeys.ButtonsPanel());
			// 
			// lblInfo
			// 
			resources.ApplyResources(this.lblInfo, Localization.ResourceKeys.InfoLabel());
			this.lblInfo.Name = Localization.ResourceKeys.InfoLabel();
			// 
			// pnlHeader
			// 
			this.pnlHeader.Controls.Add(this.picHeader);
			this.pnlHeader.Controls.Add(this.lblHeader);
			resources.ApplyResources(this.pnlHeader, Localization.ResourceKeys.HeaderPanel());
			this.pnlHeader.Name = Localization.ResourceKeys.HeaderPanel();
			// 
			// picHeader
			// 
			this.picHeader.Image = global::TorbeRo.Backup.Console.Properties.Resources.options;
			resources.ApplyResources(this.picHeader, Localization.ResourceKeys.HeaderPicture());
			this.picHeader.Name = Localization.ResourceKeys.HeaderPicture();
			this.picHeader.TabStop = false;
			// 
			// lblHeader
			// 
			resources.ApplyResources(this.lblHeader, Localization.ResourceKeys.HeaderLabel());
			this.lblHeader.Name = Localization.ResourceKeys.HeaderLabel();
			// 
			// txtPath
			// 
			resources.ApplyResources(this.txtPath, Localization.ResourceKeys.PathTextBox());
			this.txtPath.Name = Localization.ResourceKeys.PathTextBox();
			this.txtPath.ReadOnly = true;
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, Localization.ResourceKeys.BrowseButton());
			this.btnBrowse.Name = Localization.ResourceKeys.BrowseButton();
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// dlgOpen
			// 
			this.dlgOpen.DefaultExt = Localization.ResourceKeys.ExportFileExtension();
			resources.ApplyResources(this.dlgOpen, Localization.ResourceKeys.SaveDialog());
			// 
			// pnlPath
			// 
			this.pnlPath.Controls.Add(this.txtPath);
			this.pnlPath.Controls.Add(this.lblInfo);
			this.pnlPath.Controls.Add(this.btnBrowse);
			resources.ApplyResources(this.pnlPath, Localization.ResourceKeys.PathPanel());
			this.pnlPath.Name = Localization.ResourceKeys.PathPanel();
			// 
			// pnlOptions
			// 
			this.pnlOptions.Controls.Add(this.chkIncludePasswrod);
			resources.ApplyResources(this.pnlOptions, Localization.ResourceKeys.OptionsPanel());
			this.pnlOptions.Name = Localization.ResourceKeys.OptionsPanel();
			// 
			// chkIncludePasswrod
			// 
			resources.ApplyResources(this.chkIncludePasswrod, Localization.ResourceKeys.IncludePasswordCheckBox());
			this.chkIncludePasswrod.Name = Localization.ResourceKeys.IncludePasswordCheckBox();
			this.chkIncludePasswrod.UseVisualStyleBackColor = true;
			// 
			// lblPlans
			// 
			resources.ApplyResources(this.lblPlans, Localization.ResourceKeys.PlansLabel());
			this.lblPlans.Name = Localization.ResourceKeys.PlansLabel();
			// 
			// pnlPlans
			// 
			this.pnlPlans.Controls.Add(this.lbPlans);
			this.pnlPlans.Controls.Add(this.lblPlans);
			resources.ApplyResources(this.pnlPlans, Localization.ResourceKeys.PlansPanel());
			this.pnlPlans.Name = Localization.ResourceKeys.PlansPanel();
			// 
			// lbPlans
			// 
			resources.ApplyResources(this.lbPlans, Localization.ResourceKeys.PlansList());
			this.lbPlans.CheckBoxes = true;
			this.lbPlans.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.colPlan});
			this.lbPlans.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lbPlans.Name = Localization.ResourceKeys.PlansList();
			this.lbPlans.UseCompatibleStateImageBehavior = false;
			this.lbPlans.View = System.Windows.Forms.View.Details;
			// 
			// colPlan
			// 
			resources.ApplyResources(this.colPlan, Localization.ResourceKeys.PlanColumn());
			// 
			// ExportForm
			// 
			resources.ApplyResources(this, Localization.ResourceKeys.ThisForm());
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnlPath);
			this.Controls.Add(this.pnlOptions);
			this.Controls.Add(this.pnlPlans);
			this.Controls.Add(this.pnlHeader);
			this.Name = Localization.ResourceKeys.ExportFormName();
			this.Controls.SetChildIndex(this.pnlHeader, 0);
			this.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.Controls.SetChildIndex(this.pnlPlans, 0);
			this.Controls.SetChildIndex(this.pnlOptions, 0);
			this.Controls.SetChildIndex(this.pnlPath, 0);
			this.ButtonsPanel.ResumeLayout(false);
			this.pnlHeader.ResumeLayout(false);
			this.pnlHeader.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picHeader)).EndInit();
			this.pnlPath.ResumeLayout(false);
			this.pnlPath.PerformLayout();
			this.pnlOptions.ResumeLayout(false);
			this.pnlOptions.PerformLayout();
			this.pnlPlans.ResumeLayout(false);
			this.pnlPlans.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
