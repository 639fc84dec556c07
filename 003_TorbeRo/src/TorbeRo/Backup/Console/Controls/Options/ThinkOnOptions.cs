using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Controls.Options
{
    /// <summary>
    /// Options page for a ThinkOn account; layout and behaviour come from DunkelOptions.
    /// </summary>
    public class ThinkOnOptions : DunkelOptions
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
					// Created on first access, so the base page always has a connection to fill.
					m_connection = new ThinkOnConnection();
				}
				return m_connection;
			}
			// Unlike the sibling pages, any connection type is accepted here without a cast.
			set { m_connection = value; }
		}

        public ThinkOnOptions()
		{
			InitializeComponent();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThinkOnOptions));
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// prompt
			// 
			resources.ApplyResources(this.prompt, "lblPromt");
			// 
			// lblAccount
			// 
			resources.ApplyResources(this.lblAccount, "lblAccount");
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "m_lblMainDescription");
			// 
			// ThinkOnOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ThinkOnOptions";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
