/*
 * Shows the final restore page and lets the user act on the outcome: open the restore folder,
 * restart failed tasks, or enter a new password and restart. The owning wizard configures the page
 * through Title, Description, the link properties and SetRestoreDestination. Both events are
 * private, so subscribers use the Add and Remove methods. The page only raises the events and
 * holds the new password for a subscriber to read through Password.
 */
namespace TorbeRo.Backup.Console.Wizard.Restore
{
    using TorbeRo.Backup.Console.Dialogs.FileEncryption;
    using TorbeRo.Backup.Console.Wizard.Base;
    using TorbeRo.Backup.Console.Properties;
    using TorbeRo.Base;
    using TorbeRo.Wizard;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    public class RestoreFinish : WelcomeStep
    {
        private string m_password;

        private event EventHandler RestartFailedTasks;
        private event EventHandler RestartTasksWithNewPassword;
        private IContainer components;
        private Label lblTitle;
        private RichTextBox textDescription;
        private LinkLabel lnkRestart;
        private LinkLabel lnkChangePassword;
        private LinkLabel linkOpenFolder;
        /// <summary>
        /// Path launched by the open-folder link; it changes only through SetRestoreDestination.
        /// </summary>
        private string restoreDistatnation = string.Empty;

        public void AddRestartFailedTasksHandler(EventHandler handler)
        {
            this.RestartFailedTasks += handler;
        }

        public void RemoveRestartFailedTasksHandler(EventHandler handler)
        {
            this.RestartFailedTasks -= handler;
        }

        public void AddRestartTasksWithNewPasswordHandler(EventHandler handler)
        {
            this.RestartTasksWithNewPassword += handler;
        }

        public void RemoveRestartTasksWithNewPasswordHandler(EventHandler handler)
        {
            this.RestartTasksWithNewPassword -= handler;
        }

        public string Title
        {
            get 
            {
                return this.lblTitle.Text;  
            }
            set
            {
                this.lblTitle.Text = value;
            }
        }

        public string Description
        {
            get 
            {
                return this.textDescription.Text;
            }
            set
            {
                this.textDescription.Text = value;
            }
        }

        public bool RestartLinkActive
        {
            get
            {
                return this.lnkRestart.Enabled;
            }
            set
            {
                this.lnkRestart.Enabled = value;
            }
        }

        public bool RestartLinkVisible
        {
            get
            {
                return this.lnkRestart.Visible;
            }
            set
            {
                this.lnkRestart.Visible = value;
            }
        }

        public bool ShowChangePasswordLink
        {
            set
            {
                this.lnkChangePassword.Visible = value;
            }
        }

        /// <summary>
        /// Null until the change-password dialog is confirmed with OK; a cancelled dialog keeps the
        /// previous value.
        /// </summary>
        public string Password
        {
            get
            {
                return this.m_password;
            }
        }

        public RestoreFinish()
        {
            InitializeComponent();

            var keyRoot = Registry.LocalMachine.OpenSubKey(AssemblyConstants.BaseRegistryPath);
            // Matches only when the registry value boxes to the int 120, as a DWORD does. A
            // missing key or value, or the string "120", leaves the default layout.
            if (keyRoot != null && object.Equals(keyRoot.GetValue("HIPAA"), 120))
            {
                // Anchoring is dropped to Left while resizing and then restored, so the new height
                // becomes the baseline that the four-sided anchor keeps as the page resizes.
                this.textDescription.Anchor = AnchorStyles.Left;
                // Ends the box 6 pixels above the restart link: with the link at Top 200 and the
                // box at Top 50, Height becomes 144.
                this.textDescription.Height = this.lnkRestart.Top - 6 - this.textDescription.Top;
                this.textDescription.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right |
                    AnchorStyles.Bottom;
            }
        }

        public void SetRestoreDestination(string destination)
        {
            // A null or empty destination hides the link.
            this.linkOpenFolder.Visible = !string.IsNullOrEmpty(destination);
            this.restoreDistatnation = destination;
        }

        private void linkOpenFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var destination = new ProcessStartInfo(restoreDistatnation);
                Process.Start(destination);
            }
            catch (Exception ex)
            {
                // Launch failures, such as a path that no longer exists, appear as an error box
                // titled with the page text instead of escaping the click handler.
                MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override void OnPageShown()
        {
            base.OnPageShown();

            // Back is disabled once this page shows, so the user cannot return to earlier steps
            // from here.
            this.m_wizardForm.ButtonBackEnabled = false;
        }

        private void lnkRestart_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Clicking with no subscriber does nothing.
            if (this.RestartFailedTasks != null)
            {
                this.RestartFailedTasks(this, EventArgs.Empty);
            }
        }

        private void lnkChangePassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EnterPassword enterPassword = new EnterPassword();
            if (enterPassword.ShowDialog(this.m_wizardForm) == DialogResult.OK)
            {
                this.m_password = enterPassword.GetPassword();

                if (this.RestartTasksWithNewPassword != null)
                {
                    // Raised only after OK and after Password is updated, so handlers can read the
                    // new value. The sender passed is the clicked link, not the page.
                    this.RestartTasksWithNewPassword(sender, EventArgs.Empty);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoreFinish));
            this.lblTitle = new System.Windows.Forms.Label();
            this.textDescription = new System.Windows.Forms.RichTextBox();
            this.lnkRestart = new System.Windows.Forms.LinkLabel();
            this.lnkChangePassword = new System.Windows.Forms.LinkLabel();
            this.linkOpenFolder = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Name = "lblTitle";
            resources.ApplyResources(this.textDescription, "textDescription");
            this.textDescription.BackColor = System.Drawing.Color.White;
            this.textDescription.Name = "textDescription";
            this.textDescription.ReadOnly = true;
            this.textDescription.Text = Resources.strRestoreProgressDescription;
            resources.ApplyResources(this.lnkRestart, "lnkRestart");
            this.lnkRestart.Name = "lnkRestart";
            this.lnkRestart.TabStop = true;
            this.lnkRestart.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRestart_LinkClicked);
            resources.ApplyResources(this.lnkChangePassword, "lnkChangePassword");
            this.lnkChangePassword.Name = "lnkChangePassword";
            this.lnkChangePassword.TabStop = true;
            this.lnkChangePassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkChangePassword_LinkClicked);
            resources.ApplyResources(this.linkOpenFolder, "linkOpenFolder");
            this.linkOpenFolder.Name = "linkOpenFolder";
            this.linkOpenFolder.TabStop = true;
            this.linkOpenFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkOpenFolder_LinkClicked);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lnkChangePassword);
            this.Controls.Add(this.linkOpenFolder);
            this.Controls.Add(this.lnkRestart);
            this.Controls.Add(this.textDescription);
            this.Controls.Add(this.lblTitle);
            this.Name = "RestoreFinish";
            this.ShowLeftPanel = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
