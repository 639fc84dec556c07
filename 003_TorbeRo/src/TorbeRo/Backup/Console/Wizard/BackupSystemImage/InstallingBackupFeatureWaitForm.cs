/*
 * Modal wait form that runs a FeatureInstaller and blocks its background work until the installer
 * reports back. DoStartAsync starts the job while holding m_threadLocker and then waits on that
 * lock. The Finished handler stores the InstallResult and pulses the same lock, waking the waiter,
 * which turns an unsuccessful result into an exception carrying the result's message. The cancel
 * button is hidden and the wait has no timeout, so the wait ends only through Finished.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using TorbeRo.Shared.Dialogs;

namespace TorbeRo.Backup.Console.Wizard.BackupSystemImage
{
    public class InstallingBackupFeatureWaitForm : WaitFormBase
    {
        FeatureInstaller m_job;
        InstallResult m_jobResult;
        private IContainer components;
        private Panel borderPanel;
        object m_threadLocker = new object();

        public InstallingBackupFeatureWaitForm(FeatureInstaller job)
        {
            InitializeComponent();
            NeedShowCancelBtn(false);
            m_job = job;
            m_job.Finished += new EventHandler<InstallResult>(m_job_Finished);
        }

        private void m_job_Finished(object sender, InstallResult e)
        {
            // The result is stored before the pulse, so the waiter can read it as soon as it
            // wakes.
            m_jobResult = e;
            
            lock (m_threadLocker) {
                Monitor.Pulse(m_threadLocker);
            }
        }

        public override void DoStartAsync(object sender, DoWorkEventArgs e)
        {
            // The lock is taken before Start. If Finished is raised on another thread, its handler
            // blocks on the lock until Wait releases it, so the pulse cannot arrive before the
            // wait begins.
            lock(m_threadLocker)
            {
                m_job.Start();
                // Wait releases the lock while blocked and takes it back after the pulse.
                Monitor.Wait(m_threadLocker);
                if (m_jobResult.Succeeded == false)
                {
                    throw new Exception(string.Format(Backup.Console.Properties.Resources.strBackupFeatureInstallationFailed, m_jobResult.Message));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InstallingBackupFeatureWaitForm));
            this.borderPanel = new Panel();
            ((ISupportInitialize)this.gA).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.Gz, Localization.ResourceKeys.FX());
            this.gA.Image = Backup.Console.Properties.Resources.process4;
            this.borderPanel.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.borderPanel, Localization.ResourceKeys.dm());
            this.borderPanel.Name = Localization.ResourceKeys.dm();
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.borderPanel);
            this.Name = Localization.ResourceKeys.Gz();
            this.ShowIcon = false;
            this.Controls.SetChildIndex(this.borderPanel, 0);
            this.Controls.SetChildIndex(this.Gz, 0);
            this.Controls.SetChildIndex(this.gA, 0);
            ((ISupportInitialize)this.gA).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
