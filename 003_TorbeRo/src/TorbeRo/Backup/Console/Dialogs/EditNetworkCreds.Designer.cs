using System;

namespace TorbeRo.Backup.Console.Dialogs
{
    partial class EditNetworkCreds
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditNetworkCreds));
            this.lblSharePath = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtSharePath = new System.Windows.Forms.TextBox();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblLogin = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnTestConn = new System.Windows.Forms.Button();
            this.ButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, Localization.ResourceKeys.EditNetworkCreds_btnCancel_());
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, Localization.ResourceKeys.EditNetworkCreds_btnOK_());
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, Localization.ResourceKeys.EditNetworkCreds_bottomLine_());
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, Localization.ResourceKeys.BaseDialog_ButtonsPanel_());
            // 
            // lblSharePath
            // 
            resources.ApplyResources(this.lblSharePath, Localization.ResourceKeys.EditNetworkCreds_lblSharePath_());
            this.lblSharePath.Name = "lblSharePath";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, Localization.ResourceKeys.EditNetworkCreds_label4_());
            this.label4.Name = "label4";
            // 
            // txtSharePath
            // 
            resources.ApplyResources(this.txtSharePath, Localization.ResourceKeys.EditNetworkCreds_txtSharePath_());
            this.txtSharePath.Name = "txtSharePath";
            this.txtSharePath.TextChanged += new System.EventHandler(this.EditNetworksOnTextChanged);
            // 
            // txtUsername
            // 
            resources.ApplyResources(this.txtUsername, Localization.ResourceKeys.EditNetworkCreds_txtUsername_());
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.TextChanged += new System.EventHandler(this.EditNetworksOnTextChanged);
            // 
            // lblLogin
            // 
            resources.ApplyResources(this.lblLogin, Localization.ResourceKeys.EditNetworkCreds_lblUsername_());
            this.lblLogin.Name = "lblUsername";
            // 
            // lblHeader
            // 
            resources.ApplyResources(this.lblHeader, Localization.ResourceKeys.EditNetworkCreds_label3_());
            this.lblHeader.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblHeader.Name = "label3";
            // 
            // picIcon
            // 
            this.picIcon.Image = TorbeRo.Backup.Console.Properties.Resources.options;
            resources.ApplyResources(this.picIcon, Localization.ResourceKeys.EditNetworkCreds_pictureBox1_());
            this.picIcon.Name = "pictureBox1";
            this.picIcon.TabStop = false;
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, Localization.ResourceKeys.EditRetention_txtPassword_());
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new System.EventHandler(this.EditNetworksOnTextChanged);
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, Localization.ResourceKeys.EditRetention_labelPassword_());
            this.labelPassword.Name = "labelPassword";
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, Localization.ResourceKeys.EditNetworkCreds_btnBrowse_());
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnTestConn
            // 
            resources.ApplyResources(this.btnTestConn, Localization.ResourceKeys.EditNetworkCreds_btnTestConn_());
            this.btnTestConn.Name = "btnTestConn";
            this.btnTestConn.UseVisualStyleBackColor = true;
            this.btnTestConn.Click += new System.EventHandler(this.btnTestConn_Click);
            // 
            // EditNetworkCreds
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.BaseDialog_BaseDialogEvents_());
            this.Controls.Add(this.btnTestConn);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.lblLogin);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.picIcon);
            this.Controls.Add(this.txtSharePath);
            this.Controls.Add(this.lblSharePath);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.label4);
            this.Name = "EditNetworkCreds";
            this.Load += new System.EventHandler(this.EditTextBoxes);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.txtUsername, 0);
            this.Controls.SetChildIndex(this.lblSharePath, 0);
            this.Controls.SetChildIndex(this.txtSharePath, 0);
            this.Controls.SetChildIndex(this.picIcon, 0);
            this.Controls.SetChildIndex(this.lblHeader, 0);
            this.Controls.SetChildIndex(this.lblLogin, 0);
            this.Controls.SetChildIndex(this.labelPassword, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.btnBrowse, 0);
            this.Controls.SetChildIndex(this.btnTestConn, 0);
            this.ButtonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSharePath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtSharePath;
        private System.Windows.Forms.TextBox txtUsername;
        protected System.Windows.Forms.Label lblLogin;
        private System.Windows.Forms.Label labelPassword;
        protected System.Windows.Forms.Label lblHeader;
        protected System.Windows.Forms.PictureBox picIcon;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnTestConn;

    }
}
