namespace TorbeRo.Backup.Console.Controls.Options
{
    using System;
    using System.Windows.Forms;

    using Properties;

    partial class ProxyOptions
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxyOptions));
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.lblAddress = new System.Windows.Forms.Label();
            this.cmbAuth = new System.Windows.Forms.CheckBox();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblUser = new System.Windows.Forms.Label();
            this.txtDomen = new System.Windows.Forms.TextBox();
            this.lblDomain = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.rdbDirectConnection = new System.Windows.Forms.RadioButton();
            this.rdbAutoDetect = new System.Windows.Forms.RadioButton();
            this.rdbManual = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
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
            // txtPort
            // 
            resources.ApplyResources(this.txtPort, "txtPort");
            this.txtPort.Name = "txtPort";
            // 
            // lblPort
            // 
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
            // 
            // txtAddress
            // 
            resources.ApplyResources(this.txtAddress, "txtAddress");
            this.txtAddress.Name = "txtAddress";
            // 
            // lblAddress
            // 
            resources.ApplyResources(this.lblAddress, "lblAddress");
            this.lblAddress.Name = "lblAddress";
            // 
            // cmbAuth
            // 
            resources.ApplyResources(this.cmbAuth, "cmbAuth");
            this.cmbAuth.Name = "cmbAuth";
            this.cmbAuth.UseVisualStyleBackColor = true;
            this.cmbAuth.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            this.cmbAuth.EnabledChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // txtUser
            // 
            resources.ApplyResources(this.txtUser, "txtUser");
            this.txtUser.Name = "txtUser";
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            // 
            // txtDomen
            // 
            resources.ApplyResources(this.txtDomen, "txtDomen");
            this.txtDomen.Name = "txtDomen";
            // 
            // lblDomain
            // 
            resources.ApplyResources(this.lblDomain, "lblDomain");
            this.lblDomain.Name = "lblDomain";
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // rdbDirectConnection
            // 
            resources.ApplyResources(this.rdbDirectConnection, "rdbDirectConnection");
            this.rdbDirectConnection.Checked = true;
            this.rdbDirectConnection.Name = "rdbDirectConnection";
            this.rdbDirectConnection.TabStop = true;
            this.rdbDirectConnection.UseVisualStyleBackColor = true;
            // 
            // rdbAutoDetect
            // 
            resources.ApplyResources(this.rdbAutoDetect, "rdbAutoDetect");
            this.rdbAutoDetect.Name = "rdbAutoDetect";
            this.rdbAutoDetect.UseVisualStyleBackColor = true;
            // 
            // rdbManual
            // 
            resources.ApplyResources(this.rdbManual, "rdbManual");
            this.rdbManual.Name = "rdbManual";
            this.rdbManual.UseVisualStyleBackColor = true;
            this.rdbManual.CheckedChanged += new System.EventHandler(this.OnManualValueChanged);
            // 
            // ProxyOptions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.rdbManual);
            this.Controls.Add(this.rdbAutoDetect);
            this.Controls.Add(this.cmbAuth);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.txtDomen);
            this.Controls.Add(this.rdbDirectConnection);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.lblDomain);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Name = "ProxyOptions";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.lblPassword, 0);
            this.Controls.SetChildIndex(this.lblDomain, 0);
            this.Controls.SetChildIndex(this.lblPort, 0);
            this.Controls.SetChildIndex(this.lblUser, 0);
            this.Controls.SetChildIndex(this.lblAddress, 0);
            this.Controls.SetChildIndex(this.txtUser, 0);
            this.Controls.SetChildIndex(this.txtPort, 0);
            this.Controls.SetChildIndex(this.rdbDirectConnection, 0);
            this.Controls.SetChildIndex(this.txtDomen, 0);
            this.Controls.SetChildIndex(this.txtAddress, 0);
            this.Controls.SetChildIndex(this.cmbAuth, 0);
            this.Controls.SetChildIndex(this.line, 0);
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.rdbAutoDetect, 0);
            this.Controls.SetChildIndex(this.rdbManual, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox txtPort;
        private Label lblPort;
        private TextBox txtAddress;
        private Label lblAddress;
        private CheckBox cmbAuth;
        private TextBox txtUser;
        private Label lblUser;
        private TextBox txtDomen;
        private Label lblDomain;
        private TextBox txtPassword;
        private Label lblPassword;
        private RadioButton rdbDirectConnection;
        private RadioButton rdbAutoDetect;
        private RadioButton rdbManual;
    }
}
