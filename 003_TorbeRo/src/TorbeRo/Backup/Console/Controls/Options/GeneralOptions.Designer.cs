namespace TorbeRo.Backup.Console.Controls.Options
{
    using System;
    using System.Windows.Forms;

    using Properties;

    partial class GeneralOptions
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
        private void InitializeControls()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralOptions));
            this.lblShowInSystemTray = new System.Windows.Forms.Label();
            this.rdbNever = new System.Windows.Forms.RadioButton();
            this.rdbMinimized = new System.Windows.Forms.RadioButton();
            this.rdbAlways = new System.Windows.Forms.RadioButton();
            this.chkShowConfirmationMessage = new System.Windows.Forms.CheckBox();
            this.chkCheckForNewVersion = new System.Windows.Forms.CheckBox();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.cbxProtect = new System.Windows.Forms.CheckBox();
            this.lblMasterPassword = new System.Windows.Forms.Label();
            this.txtMasterPassword = new System.Windows.Forms.TextBox();
            this.lblConfirmPassword = new System.Windows.Forms.Label();
            this.txtConfirmPassword = new System.Windows.Forms.TextBox();
            this.noteMasterPassword = new TorbeRo.Shared.Controls.NoteControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // line
            // 
            resources.ApplyResources(this.line, "line");
            // 
            // lblShowInSystemTray
            // 
            resources.ApplyResources(this.lblShowInSystemTray, "lblShowInSystemTray");
            this.lblShowInSystemTray.Name = "lblShowInSystemTray";
            // 
            // rdbNever
            // 
            resources.ApplyResources(this.rdbNever, "rdbNever");
            this.rdbNever.Checked = true;
            this.rdbNever.Name = "rdbNever";
            this.rdbNever.TabStop = true;
            this.rdbNever.UseVisualStyleBackColor = true;
            // 
            // rdbMinimized
            // 
            resources.ApplyResources(this.rdbMinimized, "rdbMinimized");
            this.rdbMinimized.Name = "rdbMinimized";
            this.rdbMinimized.UseVisualStyleBackColor = true;
            // 
            // rdbAlways
            // 
            resources.ApplyResources(this.rdbAlways, "rdbAlways");
            this.rdbAlways.Name = "rdbAlways";
            this.rdbAlways.UseVisualStyleBackColor = true;
            // 
            // chkShowConfirmationMessage
            // 
            resources.ApplyResources(this.chkShowConfirmationMessage, "chkShowConfirmationMessage");
            this.flowLayoutPanel.SetFlowBreak(this.chkShowConfirmationMessage, true);
            this.chkShowConfirmationMessage.Name = "chkShowConfirmationMessage";
            this.chkShowConfirmationMessage.UseVisualStyleBackColor = true;
            // 
            // chkCheckForNewVersion
            // 
            resources.ApplyResources(this.chkCheckForNewVersion, "chkCheckForNewVersion");
            this.flowLayoutPanel.SetFlowBreak(this.chkCheckForNewVersion, true);
            this.chkCheckForNewVersion.Name = "chkCheckForNewVersion";
            this.chkCheckForNewVersion.UseVisualStyleBackColor = true;
            // 
            // lblLanguage
            // 
            resources.ApplyResources(this.lblLanguage, "lblLanguage");
            this.lblLanguage.Name = "lblLanguage";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.flowLayoutPanel.SetFlowBreak(this.cmbLanguage, true);
            this.cmbLanguage.FormattingEnabled = true;
            resources.ApplyResources(this.cmbLanguage, "cmbLanguage");
            this.cmbLanguage.Name = "cmbLanguage";
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.lblShowInSystemTray);
            this.splitContainer.Panel1.Controls.Add(this.rdbNever);
            this.splitContainer.Panel1.Controls.Add(this.rdbMinimized);
            this.splitContainer.Panel1.Controls.Add(this.rdbAlways);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.flowLayoutPanel);
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.chkCheckForNewVersion);
            this.flowLayoutPanel.Controls.Add(this.chkShowConfirmationMessage);
            this.flowLayoutPanel.Controls.Add(this.cbxProtect);
            this.flowLayoutPanel.Controls.Add(this.lblMasterPassword);
            this.flowLayoutPanel.Controls.Add(this.txtMasterPassword);
            this.flowLayoutPanel.Controls.Add(this.lblConfirmPassword);
            this.flowLayoutPanel.Controls.Add(this.txtConfirmPassword);
            this.flowLayoutPanel.Controls.Add(this.noteMasterPassword);
            this.flowLayoutPanel.Controls.Add(this.lblLanguage);
            this.flowLayoutPanel.Controls.Add(this.cmbLanguage);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // cbxProtect
            // 
            resources.ApplyResources(this.cbxProtect, "cbxProtect");
            this.flowLayoutPanel.SetFlowBreak(this.cbxProtect, true);
            this.cbxProtect.Name = "cbxProtect";
            this.cbxProtect.UseVisualStyleBackColor = true;
            this.cbxProtect.CheckedChanged += new System.EventHandler(this.CbxProtectOnCheckedChanged);
            // 
            // lblMasterPassword
            // 
            resources.ApplyResources(this.lblMasterPassword, "lblMasterPassword");
            this.lblMasterPassword.Name = "lblMasterPassword";
            // 
            // txtMasterPassword
            // 
            resources.ApplyResources(this.txtMasterPassword, "txtMasterPassword");
            this.flowLayoutPanel.SetFlowBreak(this.txtMasterPassword, true);
            this.txtMasterPassword.Name = "txtMasterPassword";
            this.txtMasterPassword.UseSystemPasswordChar = true;
            // 
            // lblConfirmPassword
            // 
            resources.ApplyResources(this.lblConfirmPassword, "lblConfirmPassword");
            this.lblConfirmPassword.Name = "lblConfirmPassword";
            // 
            // txtConfirmPassword
            // 
            resources.ApplyResources(this.txtConfirmPassword, "txtConfirmPassword");
            this.flowLayoutPanel.SetFlowBreak(this.txtConfirmPassword, true);
            this.txtConfirmPassword.Name = "txtConfirmPassword";
            this.txtConfirmPassword.UseSystemPasswordChar = true;
            // 
            // noteMasterPassword
            // 
            this.noteMasterPassword.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel.SetFlowBreak(this.noteMasterPassword, true);
            resources.ApplyResources(this.noteMasterPassword, "noteMasterPassword");
            this.noteMasterPassword.Name = "noteMasterPassword";
            this.noteMasterPassword.TabStop = false;
            // 
            // GeneralOptions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer);
            this.Name = "GeneralOptions";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.line, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.splitContainer, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lblShowInSystemTray;
        private RadioButton rdbNever;
        private RadioButton rdbMinimized;
        private RadioButton rdbAlways;
        private CheckBox chkShowConfirmationMessage;
        private CheckBox chkCheckForNewVersion;
        private Label lblLanguage;
        private ComboBox cmbLanguage;
        private SplitContainer splitContainer;
        private Shared.Controls.NoteControl noteMasterPassword;
        private TextBox txtConfirmPassword;
        private Label lblConfirmPassword;
        private TextBox txtMasterPassword;
        private Label lblMasterPassword;
        private CheckBox cbxProtect;
        private FlowLayoutPanel flowLayoutPanel;
    }
}
