/*
 * Modal notice that the trial has ended, built on NotSupportedForm, whose controls and
 * MyInitializeComponents it reuses. Show creates the form, runs MyInitializeComponents, plays the
 * asterisk sound and shows it modally. Init instead prepares an instance as a standalone centred
 * window with its own icon and a taskbar entry. The linkLabel2 override opens the Activation
 * dialog owned by this form, and the button returns OK.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Media;
using System.Windows.Forms;
using TorbeRo.Backup.Product;

namespace TorbeRo.Backup.Console.Dialogs
{
    [Obfuscation(Exclude = true)]
    public class TrialExpired : NotSupportedForm
    {
        private IContainer components;

        public TrialExpired()
        {
            InitializeComponent();
        }

        public void Init()
        {
            MyInitializeComponents();
            ShowIcon = true;
            Icon = Resources.MainIcon;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = true;
        }

        /// <summary>
        /// Show does not call Init, so the icon, centring and taskbar settings are not applied on
        /// this path.
        /// </summary>
        public static DialogResult Show(IWin32Window owner)
        {
            TrialExpired dlg = new TrialExpired();
            dlg.MyInitializeComponents();
            SystemSounds.Asterisk.Play();
            return dlg.ShowDialog(owner);
        }
        private void TrialExpired_Load(object sender, System.EventArgs e)
        {
            // Activating on Load brings the form to the foreground when it first appears.
            this.Activate();
        }

        protected override void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Activation licenceDlg = new Activation();
            licenceDlg.ShowDialog(this);
        }

        private void button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TrialExpired));
            this.SuspendLayout();
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");

            // 
            // linkLabel2
            // 
            resources.ApplyResources(this.linkLabel2, "linkLabel2");

            resources.ApplyResources(this.linkLabel3, "linkLabel3");
            // 
            // button
            // 
            this.button.DialogResult = DialogResult.OK;
            this.button.Click += new EventHandler(button_Click);
            // 
            // TrialExpired
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "TrialExpired";
            this.Load += new EventHandler(TrialExpired_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
