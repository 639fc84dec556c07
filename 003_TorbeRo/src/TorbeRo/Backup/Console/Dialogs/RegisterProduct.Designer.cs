namespace TorbeRo.Backup.Console.Dialogs
{
    partial class RegisterProduct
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterProduct));
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.txtSerialNumber = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lnkGetKey = new System.Windows.Forms.LinkLabel();
            this.blockControl = new TorbeRo.Shared.Controls.BlockControl();
            this.noteControl = new TorbeRo.Shared.Controls.NoteControl();
            this.lblEnterEmail = new System.Windows.Forms.Label();
            this.lblIsNotRegistered = new System.Windows.Forms.Label();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bannerPanel
            // 
            resources.ApplyResources(this.bannerPanel, "bannerPanel");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // lblUserName
            // 
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.Name = "lblUserName";
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // txtUserName
            // 
            resources.ApplyResources(this.txtUserName, "txtUserName");
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.TextChanged += new System.EventHandler(this.txtUserName_TextChanged);
            // 
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.TextChanged += new System.EventHandler(this.txtEmail_TextChanged);
            // 
            // txtSerialNumber
            // 
            resources.ApplyResources(this.txtSerialNumber, "txtSerialNumber");
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.TextChanged += new System.EventHandler(this.txtSerialNumber_TextChanged);
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // lnkGetKey
            // 
            resources.ApplyResources(this.lnkGetKey, "lnkGetKey");
            this.lnkGetKey.Name = "lnkGetKey";
            this.lnkGetKey.TabStop = true;
            this.lnkGetKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkGetKey_LinkClicked);
            // 
            // blockControl
            // 
            this.blockControl.BackColor = System.Drawing.SystemColors.Control;
            this.blockControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            resources.ApplyResources(this.blockControl, "blockControl");
            this.blockControl.Name = "blockControl";
            this.blockControl.TabStop = false;
            this.blockControl.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // noteControl
            // 
            resources.ApplyResources(this.noteControl, "noteControl");
            this.noteControl.BackColor = System.Drawing.Color.Transparent;
            this.noteControl.Name = "noteControl";
            this.noteControl.TabStop = false;
            // 
            // lblEnterEmail
            // 
            resources.ApplyResources(this.lblEnterEmail, "lblEnterEmail");
            this.lblEnterEmail.Name = "lblEnterEmail";
            // 
            // lblIsNotRegistered
            // 
            resources.ApplyResources(this.lblIsNotRegistered, "lblIsNotRegistered");
            this.lblIsNotRegistered.Name = "lblIsNotRegistered";
            // 
            // RegisterProduct
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.lblIsNotRegistered);
            this.Controls.Add(this.lnkGetKey);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtSerialNumber);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblEnterEmail);
            this.Controls.Add(this.noteControl);
            this.Controls.Add(this.blockControl);
            this.KeyPreview = true;
            this.Name = "RegisterProduct";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RegisterProduct_FormClosing);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.bannerPanel, 0);
            this.Controls.SetChildIndex(this.blockControl, 0);
            this.Controls.SetChildIndex(this.noteControl, 0);
            this.Controls.SetChildIndex(this.lblEnterEmail, 0);
            this.Controls.SetChildIndex(this.lblUserName, 0);
            this.Controls.SetChildIndex(this.lblEmail, 0);
            this.Controls.SetChildIndex(this.txtUserName, 0);
            this.Controls.SetChildIndex(this.txtEmail, 0);
            this.Controls.SetChildIndex(this.txtSerialNumber, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.lnkGetKey, 0);
            this.Controls.SetChildIndex(this.lblIsNotRegistered, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.TextBox txtSerialNumber;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.LinkLabel lnkGetKey;
        private TorbeRo.Shared.Controls.BlockControl blockControl;
        private TorbeRo.Shared.Controls.NoteControl noteControl;
        private System.Windows.Forms.Label lblEnterEmail;
        private System.Windows.Forms.Label lblIsNotRegistered;
    }
}
