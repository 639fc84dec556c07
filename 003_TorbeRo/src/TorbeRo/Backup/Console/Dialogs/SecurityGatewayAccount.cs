/*
 * Dialog that hosts an SGAccount control and turns its save into a modal result. Clicking OK does
 * not close the dialog at once: it clears DialogResult and asks the control to save. Only when the
 * control raises OnCompleted are the virtual disk options applied and the result set to OK. The OK
 * button follows the control's IsValid, which is checked at construction and again on each
 * ChangeOptionsStateChanged event.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Product;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    ///     Security Gateway Account
    /// </summary>
    public class SecurityGatewayAccount : BaseDialogBanner
    {
        private System.ComponentModel.IContainer components;
        private SGAccount sgAccount;

        /// <summary>
        ///     Constructor
        /// </summary>
        public SecurityGatewayAccount()
        {
            InitializeComponent();
            Text = Resources.mnuFileAccount;
            
            // sgAccount exists here only because InitializeComponent created it, so moving this
            // line above that call would dereference null.
            btnOK.Enabled = sgAccount.IsValid;
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Resetting the result to None keeps the form open while Save runs; the dialog closes
            // later in sgAccount_OnCompleted.
            DialogResult = DialogResult.None;
            sgAccount.Save();
        }

        private void sgAccount_OnCompleted(object sender, EventArgs e)
        {
            sgAccount.ApplyVirtualDiskOptions();
            DialogResult = DialogResult.OK;
        }
        /// <summary>  On Cancel </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            sgAccount.Cancel();
        }
        
        void SgAccountOnChangeOptionsStateChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = sgAccount.IsValid;
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (SecurityGatewayAccount));
            this.sgAccount = new SGAccount();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // sgAccount
            // 
            resources.ApplyResources(this.sgAccount, "sgAccount");
            this.sgAccount.BackColor = System.Drawing.SystemColors.Control;
            this.sgAccount.Name = "sgAccount";
            this.sgAccount.ShowLeftPanel = true;
            this.sgAccount.ShowStep = true;
            this.sgAccount.ShowTopPanel = true;
            this.sgAccount.WizardFrom = null;
            this.sgAccount.OnCompleted += new System.EventHandler(this.sgAccount_OnCompleted);
            this.sgAccount.ChangeOptionsStateChanged += new System.EventHandler(this.SgAccountOnChangeOptionsStateChanged);
            // 
            // SecurityGatewayAccount
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sgAccount);
            this.Name = "SecurityGatewayAccount";
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.bannerPanel, 0);
            this.Controls.SetChildIndex(this.sgAccount, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
