namespace TorbeRo.Backup.Console
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using TorbeRo.Backup.Engine.Plan;

    /// <summary>
    /// The form the console runs when it is started with arguments: the arguments are files and
    /// folders to back up. It opens the backup plan wizard for a new plan with them as the
    /// source and closes when the wizard does. The wizard saves the plan itself.
    /// </summary>
    public class CreateBackupPlan : Form
    {
        public CreateBackupPlan()
        {
            this.Name = "CreateBackupPlan";
            this.Text = TorbeRo.Backup.Engine.EngineSettings.ProductName;
            this.ShowInTaskbar = false;
            this.WindowState = FormWindowState.Minimized;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        }

        /// <summary>
        /// The paths to back up, as given on the command line or read from the parameter file.
        /// </summary>
        public string[] InputParameters { get; set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            var plan = new Plan();
            if (InputParameters != null)
            {
                foreach (string path in InputParameters)
                {
                    // Only existing files and folders become the plan's source.
                    if (!string.IsNullOrEmpty(path) && (File.Exists(path) || Directory.Exists(path)))
                        plan.Items.AddPath(path);
                }
            }

            var wizard = new BackupPlanWizard(plan);
            DialogResult = wizard.ShowWizard(this);
            Close();
        }
    }
}
