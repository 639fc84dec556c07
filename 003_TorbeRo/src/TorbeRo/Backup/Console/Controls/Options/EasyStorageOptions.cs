/*
 * Builds a storage-account options panel on top of DunkelOptions. It creates an
 * EasyStorageConnection lazily, applies localized resource text to the controls it inherits, and
 * opens a credentials help page whose address is read from the resources.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using ExternalLauncher = TorbeRo.Backup.Console.LinkOpener;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class EasyStorageOptions : DunkelOptions
    {
        private System.ComponentModel.IContainer components;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BaseConnection Connection
		{
			get
			{
				if (null == m_connection)
				{
					m_connection = new EasyStorageConnection();
				}
				return m_connection;
			}
			// Any other connection type fails the cast with InvalidCastException. Null passes the
			// cast and clears the field, so the getter builds a new connection on the next read.
			set { m_connection = (EasyStorageConnection) value; }
		}

		public EasyStorageOptions()
		{
			// InitializeComponent applies the lnkImport resource entry, which can overwrite
			// Visible. The value the base constructor set is saved here and restored afterwards,
			// so the resource does not decide whether the link shows.
			bool importVisible = lnkImport.Visible;
			InitializeComponent();
			lnkImport.Visible = importVisible;
		}

		protected override void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ExternalLauncher.Open(Resources.urlEasyStorageCredentials);
		}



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

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EasyStorageOptions));
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// lnkImport
			// 
			resources.ApplyResources(this.lnkImport, "lnkImport");
			// 
			// prompt
			// 
			resources.ApplyResources(this.prompt, "lblPromt");
			// 
			// lblAccount
			// 
			resources.ApplyResources(this.lblAccount, "lblAccount");
			// 
			// pictureBox
			// 
			this.pictureBox.Image = Resources.easyStorage32;
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "m_lblMainDescription");
			// 
			// EasyStorageOptions
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Name = "EasyStorageOptions";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
