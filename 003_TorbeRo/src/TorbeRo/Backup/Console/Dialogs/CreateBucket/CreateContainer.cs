/*
 * Dialog for creating an Azure container from a typed name, with a choice of public access level.
 * The public constructor chains to the protected one, so the designer controls exist before the
 * connection and the resource item name are stored. CreateRoot overrides the base dialog's hook by
 * reading the radio buttons and issuing the creation call.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Dialogs.CreateBucket
{
	public class CreateContainer : CreateRootFolder
	{
		IContainer components;

		private Label lblAccessControl;

		private RadioButton rdbFullPublicAccess;
		
		private RadioButton rdbPublicReadAccess;
		
		private RadioButton rdbNoPublicAccess;

        protected CreateContainer()
		{

			InitializeComponent();
		}


        public CreateContainer(BaseConnection connection) : this()
        {
            m_connection = connection;
            m_storageItemName = Resources.strContainer;
        }



        /// <summary>
        /// m_connection must be an AzureConnection, because the cast throws InvalidCastException
        /// for any other BaseConnection.
        /// </summary>
        protected override void CreateRoot()
        {
           // The default is Off, which matches No public access being checked in the designer;
           // Full maps to Container and Read maps to Blob.
           ContainerAccess bcpat = ContainerAccess.Off;
			if (rdbFullPublicAccess.Checked)
				bcpat = ContainerAccess.Container;
			else if (rdbPublicReadAccess.Checked) 
				bcpat = ContainerAccess.Blob;
          ((AzureConnection) m_connection).CreateContainer(BucketName, bcpat);
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateContainer));
			this.lblAccessControl = new System.Windows.Forms.Label();
			this.rdbFullPublicAccess = new System.Windows.Forms.RadioButton();
			this.rdbPublicReadAccess = new System.Windows.Forms.RadioButton();
			this.rdbNoPublicAccess = new System.Windows.Forms.RadioButton();
			this.ButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtBucketName
			// 
			resources.ApplyResources(this.txtBucketName, "txtBucketName");
			// 
			// lblBucketName
			// 
			resources.ApplyResources(this.lblBucketName, "lblBucketName");
			// 
			// lblError
			// 
			resources.ApplyResources(this.lblError, "lblError");
			this.lblError.BorderStyle = System.Windows.Forms.BorderStyle.None;
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			// 
			// lblAccessControl
			// 
			resources.ApplyResources(this.lblAccessControl, "lblAccessControl");
			this.lblAccessControl.Name = "lblAccessControl";
			// 
			// rdbFullPublicAccess
			// 
			resources.ApplyResources(this.rdbFullPublicAccess, "rdbFullPublicAccess");
			this.rdbFullPublicAccess.Name = "rdbFullPublicAccess";
			this.rdbFullPublicAccess.TabStop = true;
			this.rdbFullPublicAccess.UseVisualStyleBackColor = true;
			// 
			// rdbPublicReadAccess
			// 
			resources.ApplyResources(this.rdbPublicReadAccess, "rdbPublicReadAccess");
			this.rdbPublicReadAccess.Name = "rdbPublicReadAccess";
			this.rdbPublicReadAccess.TabStop = true;
			this.rdbPublicReadAccess.UseVisualStyleBackColor = true;
			// 
			// rdbNoPublicAccess
			// 
			resources.ApplyResources(this.rdbNoPublicAccess, "rdbNoPublicAccess");
			this.rdbNoPublicAccess.Checked = true;
			this.rdbNoPublicAccess.Name = "rdbNoPublicAccess";
			this.rdbNoPublicAccess.TabStop = true;
			this.rdbNoPublicAccess.UseVisualStyleBackColor = true;
			// 
			// CreateContainer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.rdbNoPublicAccess);
			this.Controls.Add(this.rdbPublicReadAccess);
			this.Controls.Add(this.lblAccessControl);
			this.Controls.Add(this.rdbFullPublicAccess);
			this.Name = "CreateContainer";
			this.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.Controls.SetChildIndex(this.rdbFullPublicAccess, 0);
			this.Controls.SetChildIndex(this.lblAccessControl, 0);
			this.Controls.SetChildIndex(this.lblBucketName, 0);
			this.Controls.SetChildIndex(this.txtBucketName, 0);
			this.Controls.SetChildIndex(this.lblError, 0);
			this.Controls.SetChildIndex(this.rdbPublicReadAccess, 0);
			this.Controls.SetChildIndex(this.rdbNoPublicAccess, 0);
			this.ButtonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
