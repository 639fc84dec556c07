/*
 * Asks for a license file path, parses it, and stores the license data, filling the notification
 * user name from the license when none is set. OK is enabled only for a non-blank path. Any parse
 * or save failure shows a message and keeps the dialog open for another try. Links open a feedback
 * form and the proxy tab of Options.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Dialogs
{
	using LicenseException = TorbeRo.Backup.Engine.LicenseException;
	[Obfuscation]
	public class SpecifyLicenseFileDialog : BaseDialogBanner
	{
		private IContainer components;

		private Label lblLicenseFileLocation;

		private TextBox txtLicenseFile;

		private Button btnBrowse;

		private OpenFileDialog openFileDialog;

		private LinkLabel lnkReportIssue;

		protected LinkLabel lnkProxySetting;

		public SpecifyLicenseFileDialog()
		{
			InitializeComponent();
			// The report-issue link is shown only when FeatureFlags allows it.
			lnkReportIssue.Visible = FeatureFlags.ShowCEIP();
		}

		private void txtLicenseFile_TextChanged(object sender, EventArgs e)
		{
			// Whitespace-only text counts as empty, so OK stays disabled.
			btnOK.Enabled = !string.IsNullOrEmpty(txtLicenseFile.Text.Trim());
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				txtLicenseFile.Text = openFileDialog.FileName;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Default error text, kept when a LicenseException has an empty message.
			string text = "Failed to set up license.";
			try
			{
				LicenseManager.Parse(txtLicenseFile.Text.Trim());
				LicenseData.Instance.UserEmail = LicenseManager.GetUserEmail();
				// An existing user name is kept. Otherwise it becomes "First Last" from the
				// license fields, and the settings are saved.
				if (string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.UserName))
				{
					EngineSettings.Instance.NotificationSettings.UserName = string.Format("{0} {1}", LicenseManager.GetLicenseField("First name"), LicenseManager.GetLicenseField("Last name"));
					EngineSettings.Save();
				}
				LicenseData.Save();
				Close();
			}
			catch (WrongProductException ex2)
			{
				Log.ErrorFormat6(ex2.Message, new object[0]);
				System.Windows.Forms.MessageBox.Show(this, ex2.Message, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// DialogResult None stops the failed OK from closing the dialog, so the user can
				// pick another file.
				DialogResult = DialogResult.None;
			}
			catch (LicenseException ex3)
			{
				if (!string.IsNullOrEmpty(ex3.Message))
				{
					text = ex3.Message;
				}
				Log.Error2(ex3);
				System.Windows.Forms.MessageBox.Show(this, text, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				DialogResult = DialogResult.None;
			}
			catch (Exception ex4)
			{
				Log.ErrorWithException(text, ex4);
				ErrorForm.ShowError(this, text, ex4);
				DialogResult = DialogResult.None;
			}
		}

		private void lnkReportIssue_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			FeedbackForm feedbackForm = new FeedbackForm();
			feedbackForm.MessageText = string.Empty;
			feedbackForm.IsHideCheckboxes = true;
			FeedbackForm value = feedbackForm;
			value.ShowDialog(this);
		}

		private void lnkProxySetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Options options = new Options();
			options.ShowOnlyTab(Options.TabKind.Proxy);
			options.ShowDialog(this);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires the button, text and link handlers; the file dialog's default extension is "lic".
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecifyLicenseFileDialog));
			this.lblLicenseFileLocation = new System.Windows.Forms.Label();
			this.txtLicenseFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.lnkReportIssue = new System.Windows.Forms.LinkLabel();
			this.lnkProxySetting = new System.Windows.Forms.LinkLabel();
			this.ButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.bannerPanel, "bannerPanel");
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			resources.ApplyResources(this.lblLicenseFileLocation, "lblLicenseFileLocation");
			this.lblLicenseFileLocation.Name = "lblLicenseFileLocation";
			resources.ApplyResources(this.txtLicenseFile, "txtLicenseFile");
			this.txtLicenseFile.Name = "txtLicenseFile";
			this.txtLicenseFile.TextChanged += new System.EventHandler(this.txtLicenseFile_TextChanged);
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			this.openFileDialog.DefaultExt = "lic";
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			resources.ApplyResources(this.lnkReportIssue, "lnkReportIssue");
			this.lnkReportIssue.Name = "lnkReportIssue";
			this.lnkReportIssue.TabStop = true;
			this.lnkReportIssue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkReportIssue_LinkClicked);
			resources.ApplyResources(this.lnkProxySetting, "lnkProxySetting");
			this.lnkProxySetting.Name = "lnkProxySetting";
			this.lnkProxySetting.TabStop = true;
			this.lnkProxySetting.UseCompatibleTextRendering = true;
			this.lnkProxySetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkProxySetting_LinkClicked);
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.lnkReportIssue);
			base.Controls.Add(this.lnkProxySetting);
			base.Controls.Add(this.lblLicenseFileLocation);
			base.Controls.Add(this.btnBrowse);
			base.Controls.Add(this.txtLicenseFile);
			base.Name = "SpecifyLicenseFileDialog";
			base.ShowInTaskbar = true;
			base.Controls.SetChildIndex(this.txtLicenseFile, 0);
			base.Controls.SetChildIndex(this.btnBrowse, 0);
			base.Controls.SetChildIndex(this.lblLicenseFileLocation, 0);
			base.Controls.SetChildIndex(this.ButtonsPanel, 0);
			base.Controls.SetChildIndex(this.bannerPanel, 0);
			base.Controls.SetChildIndex(this.lnkProxySetting, 0);
			base.Controls.SetChildIndex(this.lnkReportIssue, 0);
			this.ButtonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
