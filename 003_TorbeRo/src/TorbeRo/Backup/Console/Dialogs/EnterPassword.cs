/*
 * Modal password prompt built on BaseDialog. The caller reads what was typed in the masked text
 * box through Password, and the inherited OK button is enabled only while that box is non-empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Dialogs
{
    public class EnterPassword : BaseDialog
    {
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtPassword;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// User entered password.
        /// </summary>
        public string Password
        {
            get
            {
                // Reads the text box on each access rather than storing a value when OK is
                // pressed.
                return txtPassword.Text;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public EnterPassword()
        {            
            InitializeComponent();
        }      
  
        /// <summary>
        /// Handles Enter button's availability
        /// </summary>
        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            // Runs on every edit, so clearing the box disables OK again and an empty password can
            // never be confirmed with OK.
            btnOK.Enabled = txtPassword.Text.Length > 0;
        }

        /// <summary>
        /// Dispose Elements
        /// </summary>
        /// <param name="disposing">Disposing Flag</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize components, setup localization
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterPassword));
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // EnterPassword
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtPassword);
            this.Name = "EnterPassword";
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
