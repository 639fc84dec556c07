/*
 * Shows a borderless splash screen, picking its background image by product edition and filling
 * the license line from the license state. The constructor does all the setup, and BuildNumber can
 * be set afterwards. ShowInBackground runs the form modally on a new thread, so the form belongs
 * to that thread. Callers on other threads close it through CloseSafely.
 */
namespace TorbeRo.Backup.Console.Dialogs {
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    using TorbeRo.Backup.Console.Properties;
    using TorbeRo.Backup.Engine;

    public class Splash : Form {
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblBuild;
        private System.Windows.Forms.Label lblLoading;
        private System.Windows.Forms.Label lblBeta;
        private System.Windows.Forms.Label lblExpiresOn;
        public string BuildNumber
        {
            set
            {
                // Formats the value into the localized build template; there is no getter, so the
                // label is the only place the value is kept.
                this.lblBuild.Text = string.Format(Resources.strBuild, value);
            }
        }

        public Splash()
		{
			InitializeComponent();

            if (!LinkOpener.IsThemeActive()) {
                Icon = ConsoleActions.AppIcon();
                Text = EngineSettings.ProductName;
            }

            // Any edition without its own case gets the default splash image.
            switch (FeatureFlags.GetFlavor()) {
                case FeatureFlags.ProductEdition.Exchange:
                    BackgroundImage = TorbeRo.Backup.Product.Resources.SplashEE;
                    break;
                case FeatureFlags.ProductEdition.VM:
                    BackgroundImage = TorbeRo.Backup.Product.Resources.SplashSystemImage;
                    break;
                case FeatureFlags.ProductEdition.MSSQL:
                    BackgroundImage = TorbeRo.Backup.Product.Resources.SplashSQL;
                    break;
                case FeatureFlags.ProductEdition.SystemState:
                case FeatureFlags.ProductEdition.Server:
                case FeatureFlags.ProductEdition.BackupMonitoring:
                    BackgroundImage = TorbeRo.Backup.Product.Resources.SplashSE;
                    break;
                case FeatureFlags.ProductEdition.Desktop:
                    BackgroundImage = TorbeRo.Backup.Product.Resources.SplashExchange;
                    break;
                default:
                    BackgroundImage = TorbeRo.Backup.Product.Resources.Splash; 
                    break;
            }

            // Beta builds show no license line, and a licensed copy shows the stored user email. A
            // trial whose status is TrialNotStarted shows the trial end date as a long date. Any
            // other state keeps the designer's text.
            if (FeatureFlags.IsBetaVersion()) {
                this.lblExpiresOn.Text = string.Empty;
            }
            else if (EditionInfo.IsLicensed())  {
                this.lblExpiresOn.Text = string.Format(Resources.formAboutLicensedText, LicenseData.Instance.UserEmail);
            }
            else if (EditionInfo.IsTrial() && EditionInfo.GetStatus() == LicenseStatus.TrialNotStarted) {
                this.lblExpiresOn.Text = string.Format(Resources.strTrialLicenseExpiredOn, EditionInfo.GetTrialExpireDate().ToLongDateString());
			}

            // Runs last, so it hides the label whatever text the branches above chose.
            if (TorbeRo.Backup.Product.Resources.VLicensing) {
                this.lblExpiresOn.Visible = false;
            }
		}

		public void CloseSafely()
		{
            // Close must run on the thread that owns the handle; from any other thread, Invoke
            // blocks until that thread has run it.
            if (this.InvokeRequired) {
                Invoke((MethodInvoker)Close);
            }
            else {
                Close();
            }
		}

		public void ShowInBackground()
		{
			// The new thread is a foreground thread by default, so the process stays alive until
			// ShowDialog returns; ShowDialog runs its own message loop there.
			ThreadStart t = new ThreadStart(Run1);
			Thread thread = new Thread(t);
			thread.Start();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            this.lblBuild = new System.Windows.Forms.Label();
            this.lblLoading = new System.Windows.Forms.Label();
            this.lblBeta = new System.Windows.Forms.Label();
            this.lblExpiresOn = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblBuild
            // 
            resources.ApplyResources(this.lblBuild, "lblBuild");
            this.lblBuild.BackColor = System.Drawing.Color.Transparent;
            this.lblBuild.Name = "lblBuild";
            // 
            // lblLoading
            // 
            resources.ApplyResources(this.lblLoading, "lblLoading");
            this.lblLoading.BackColor = System.Drawing.Color.Transparent;
            this.lblLoading.ForeColor = System.Drawing.Color.Transparent;
            this.lblLoading.Name = "lblLoading";
            // 
            // lblBeta
            // 
            resources.ApplyResources(this.lblBeta, "lblBeta");
            this.lblBeta.BackColor = System.Drawing.Color.Transparent;
            this.lblBeta.Name = "lblBeta";
            // 
            // lblExpiresOn
            // 
            resources.ApplyResources(this.lblExpiresOn, "lblExpiresOn");
            this.lblExpiresOn.BackColor = System.Drawing.Color.Transparent;
            this.lblExpiresOn.Name = "lblExpiresOn";
            // 
            // Splash
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblBeta);
            this.Controls.Add(this.lblLoading);
            this.Controls.Add(this.lblExpiresOn);
            this.Controls.Add(this.lblBuild);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
		}
#endregion

        private void Run1()
		{
			ShowDialog();
		}
	}
}
