/*
 * A wizard page that replaces its base page's filter-driven compression switch with a single
 * checkbox, so CompressionIsEnabled reads and writes that checkbox instead of the file-type
 * filter. The constructor runs the base constructor first, then its own layout, then sets the
 * checkbox's visibility and initial state from product resources. SummaryText is rebuilt from
 * scratch instead of extending the base text. Its SSE and RRS lines read m_connection, which is
 * only assigned through A, so A must be called before the summary is requested.
 */
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Console.Properties;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Wizard.BackupDatabase
{
	[Obfuscation]
	public class CompressionAndEncryption : FilesForCompress
	{
		private IContainer components;

		private CheckBox chkEnableCompression;

		public override bool CompressionIsEnabled
		{
			get
			{
				return chkEnableCompression.Checked;
			}
			set
			{
				chkEnableCompression.Checked = value;
			}
		}

		public override string SummaryText
		{
			get
			{
				// The encryption state is formatted into the resource string's placeholder, and a
				// line break is added after it.
				string text = string.Format(Resources.strEncryption + Environment.NewLine, EncryptionIsEnabled.FromBoolToEnableDisable());
				// The algorithm is listed only when the encryption box is both checked and
				// enabled, the same rule the base page uses for the algorithm combo.
				if (chkEnableEncryption.Checked && chkEnableEncryption.Enabled)
				{
					text += Resources.strEncryptionAlgorithm + Environment.NewLine + "\t" + cmbAlgorithm.Text + Environment.NewLine;
				}
				if (CompressionIsEnabled)
				{
					text = text + Resources.summaryEnableDatabaseCompression + Environment.NewLine;
				}
				if (m_connection.IsSupportSSE && UseSSE)
				{
					text = text + Resources.summaryUseServerSideEncryption + Environment.NewLine;
				}
				if (m_connection.IsSupportRRS && UseRRS)
				{
					text = text + Resources.strUseReducedRedundancyStorage + Environment.NewLine;
				}
				return text;
			}
		}

		public CompressionAndEncryption()
		{
			InitializeComponent();
			// This must follow InitializeComponent, because the checkbox does not exist until that
			// call creates it.
			chkEnableCompression.Visible = TorbeRo.Backup.Product.Resources.AllowCompression;
			chkEnableCompression.Checked = TorbeRo.Backup.Product.Resources.DefaultUseCompression;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TorbeRo.Backup.Console.Wizard.BackupDatabase.CompressionAndEncryption));
			this.chkEnableCompression = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lblRRSNote
			// 
			resources.ApplyResources(this.lblRRSNote, "lblRRSNote");
			// 
			// lblRRSDescription
			// 
			resources.ApplyResources(this.lblRRSDescription, "lblRRSDescription");
			// 
			// specifyFileTypes
			// 
			resources.ApplyResources(this.specifyFileTypes, "specifyFileTypes");
			// 
			// lblCompression
			// 
			resources.ApplyResources(this.lblCompression, "lblCompression");
			// 
			// cmbAlgorithm
			// 
			resources.ApplyResources(this.cmbAlgorithm, "cmbAlgorithm");
			// 
			// lblAlgorithm
			// 
			resources.ApplyResources(this.lblAlgorithm, "lblAlgorithm");
			// 
			// chkUseRRS
			// 
			resources.ApplyResources(this.chkUseRRS, "chkUseRRS");
			// 
			// checkUseSSE
			// 
			resources.ApplyResources(this.checkUseSSE, "checkUseSSE");
			// 
			// checkEncryptFileNames
			// 
			resources.ApplyResources(this.checkEncryptFileNames, "checkEncryptFileNames");
			// 
			// chkEnableEncryption
			// 
			resources.ApplyResources(this.chkEnableEncryption, "chkEnableEncryption");
			// 
			// txtPassword
			// 
			resources.ApplyResources(this.txtPassword, "txtPassword");
			// 
			// lblPassword
			// 
			resources.ApplyResources(this.lblPassword, "lblPassword");
			// 
			// txtConfirmPassword
			// 
			resources.ApplyResources(this.txtConfirmPassword, "txtConfirmPassword");
			// 
			// lblConfirmPassword
			// 
			resources.ApplyResources(this.lblConfirmPassword, "lblConfirmPassword");
			// 
			// chkEnableCompression
			// 
			resources.ApplyResources(this.chkEnableCompression, "chkEnableCompression");
			this.chkEnableCompression.Name = "chkEnableCompression";
			this.chkEnableCompression.UseVisualStyleBackColor = true;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chkEnableCompression);
			this.Name = "CompressionAndEncryption";
			this.Controls.SetChildIndex(this.specifyFileTypes, 0);
			this.Controls.SetChildIndex(this.cmbAlgorithm, 0);
			this.Controls.SetChildIndex(this.lblAlgorithm, 0);
			this.Controls.SetChildIndex(this.lblCompression, 0);
			this.Controls.SetChildIndex(this.chkUseRRS, 0);
			this.Controls.SetChildIndex(this.checkUseSSE, 0);
			this.Controls.SetChildIndex(this.checkEncryptFileNames, 0);
			this.Controls.SetChildIndex(this.chkEnableEncryption, 0);
			this.Controls.SetChildIndex(this.lblPassword, 0);
			this.Controls.SetChildIndex(this.txtPassword, 0);
			this.Controls.SetChildIndex(this.lblConfirmPassword, 0);
			this.Controls.SetChildIndex(this.txtConfirmPassword, 0);
			this.Controls.SetChildIndex(this.lblRRSDescription, 0);
			this.Controls.SetChildIndex(this.lblRRSNote, 0);
			this.Controls.SetChildIndex(this.chkEnableCompression, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>The database wizard's name for ApplyConnectionSettings.</summary>
		public void A(TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection connection, bool enableEncryptionCheckBox, bool enableFileEncryption, bool enableCompression, bool visibleUseRRS, bool visibleSSE)
		{
			ApplyConnectionSettings(connection, enableEncryptionCheckBox, enableFileEncryption, enableCompression, visibleUseRRS, visibleSSE);
		}
	}
}
