using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Controls.Options
{
	partial class CBSGOptions
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblAccount;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbEmail;
        private System.Windows.Forms.Label label2;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CBSGOptions));
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkUseSSL = new System.Windows.Forms.CheckBox();
            this.lblBackupPrefix = new System.Windows.Forms.Label();
            this.cmbBackupPrefix = new System.Windows.Forms.ComboBox();
            this.lnkProxySetting = new System.Windows.Forms.LinkLabel();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbEmail = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblAccount = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lnkSignUp = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.tordafen_icon32;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // line
            // 
            resources.ApplyResources(this.line, "line");
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.chkUseSSL);
            this.panel1.Controls.Add(this.lblBackupPrefix);
            this.panel1.Controls.Add(this.cmbBackupPrefix);
            this.panel1.Controls.Add(this.lnkProxySetting);
            this.panel1.Controls.Add(this.tbPassword);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.tbEmail);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.lblAccount);
            this.panel1.Name = "panel1";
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
            this.lnkProxySetting.UseCompatibleTextRendering = true;
            this.lnkProxySetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkProxySetting_LinkClicked);
            // 
            // tbPassword
            // 
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.TextChanged += new System.EventHandler(this.Control_Changed);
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
            this.tbEmail.TextChanged += new System.EventHandler(this.Control_Changed);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lblAccount
            // 
            resources.ApplyResources(this.lblAccount, "lblAccount");
            this.lblAccount.Name = "lblAccount";
            // 
            // lnkSignUp
            // 
            resources.ApplyResources(this.lnkSignUp, "lnkSignUp");
            this.lnkSignUp.Name = "lnkSignUp";
            this.lnkSignUp.TabStop = true;
            this.lnkSignUp.UseCompatibleTextRendering = true;
            this.lnkSignUp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSignUp_LinkClicked);
            // 
            // CBSGOptions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lnkSignUp);
            this.Name = "CBSGOptions";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.lnkSignUp, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.line, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#endregion
        protected System.Windows.Forms.LinkLabel lnkProxySetting;
        private Label lblBackupPrefix;
        private ComboBox cmbBackupPrefix;
        private CheckBox chkUseSSL;
        private ToolTip toolTip;
        protected LinkLabel lnkSignUp;
	}
}
