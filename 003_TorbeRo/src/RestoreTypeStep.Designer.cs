using System;
using System.Windows.Forms;

partial class RestoreTypeStep {
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.RadioButton rdbSpecificDate;
    private System.Windows.Forms.RadioButton rdbLatestVersion;
    private System.Windows.Forms.DateTimePicker dtpSpecificDate;
    private DateTimePicker dtpSpecificTime;
    private System.Windows.Forms.RadioButton rdbManual;
    private System.Windows.Forms.Label labelHintMSExchange;
    private Label lblRestoreType;
    private Label label6;
    private CheckBox checkBoxShowAllVersions;
    private Label labelShowAllVersions;
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Designer Component Code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoreTypeStep));
            this.rdbSpecificDate = new System.Windows.Forms.RadioButton();
            this.rdbManual = new System.Windows.Forms.RadioButton();
            this.dtpSpecificDate = new System.Windows.Forms.DateTimePicker();
            this.rdbLatestVersion = new System.Windows.Forms.RadioButton();
            this.dtpSpecificTime = new System.Windows.Forms.DateTimePicker();
            this.lblRestoreType = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.labelHintMSExchange = new System.Windows.Forms.Label();
            this.checkBoxShowAllVersions = new System.Windows.Forms.CheckBox();
            this.labelShowAllVersions = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rdbSpecificDate
            // 
            resources.ApplyResources(this.rdbSpecificDate, "rdbSpecificDate");
            this.rdbSpecificDate.Name = "rdbSpecificDate";
            this.rdbSpecificDate.UseVisualStyleBackColor = true;
            this.rdbSpecificDate.CheckedChanged += new System.EventHandler(this.rdbLatestVersion_CheckedChanged);
            // 
            // rdbManual
            // 
            resources.ApplyResources(this.rdbManual, "rdbManual");
            this.rdbManual.Name = "rdbManual";
            this.rdbManual.UseVisualStyleBackColor = true;
            this.rdbManual.CheckedChanged += new System.EventHandler(this.rdbLatestVersion_CheckedChanged);
            // 
            // dtpSpecificDate
            // 
            resources.ApplyResources(this.dtpSpecificDate, "dtpSpecificDate");
            this.dtpSpecificDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtpSpecificDate.Name = "dtpSpecificDate";
            // 
            // rdbLatestVersion
            // 
            resources.ApplyResources(this.rdbLatestVersion, "rdbLatestVersion");
            this.rdbLatestVersion.Checked = true;
            this.rdbLatestVersion.Name = "rdbLatestVersion";
            this.rdbLatestVersion.TabStop = true;
            this.rdbLatestVersion.UseVisualStyleBackColor = true;
            this.rdbLatestVersion.CheckedChanged += new System.EventHandler(this.rdbLatestVersion_CheckedChanged);
            // 
            // dtpSpecificTime
            // 
            resources.ApplyResources(this.dtpSpecificTime, "dtpSpecificTime");
            this.dtpSpecificTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpSpecificTime.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtpSpecificTime.Name = "dtpSpecificTime";
            this.dtpSpecificTime.ShowUpDown = true;
            // 
            // lblRestoreType
            // 
            resources.ApplyResources(this.lblRestoreType, "lblRestoreType");
            this.lblRestoreType.Name = "lblRestoreType";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // labelHintMSExchange
            // 
            resources.ApplyResources(this.labelHintMSExchange, "labelHintMSExchange");
            this.labelHintMSExchange.Name = "labelHintMSExchange";
            // 
            // checkBoxShowAllVersions
            // 
            this.checkBoxShowAllVersions.Checked = true;
            this.checkBoxShowAllVersions.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxShowAllVersions, "checkBoxShowAllVersions");
            this.checkBoxShowAllVersions.Name = "checkBoxShowAllVersions";
            this.checkBoxShowAllVersions.UseVisualStyleBackColor = true;
            this.checkBoxShowAllVersions.CheckedChanged += new System.EventHandler(this.checkBoxShowAllVersions_CheckedChanged);
            // 
            // labelShowAllVersions
            // 
            resources.ApplyResources(this.labelShowAllVersions, "labelShowAllVersions");
            this.labelShowAllVersions.Name = "labelShowAllVersions";
            // 
            // RestoreTypeStep
            // 
            this.Controls.Add(this.checkBoxShowAllVersions);
            this.Controls.Add(this.labelShowAllVersions);
            this.Controls.Add(this.labelHintMSExchange);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblRestoreType);
            this.Controls.Add(this.dtpSpecificTime);
            this.Controls.Add(this.rdbLatestVersion);
            this.Controls.Add(this.dtpSpecificDate);
            this.Controls.Add(this.rdbManual);
            this.Controls.Add(this.rdbSpecificDate);
            resources.ApplyResources(this, "$this");
            this.Name = "RestoreTypeStep";
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion
}
