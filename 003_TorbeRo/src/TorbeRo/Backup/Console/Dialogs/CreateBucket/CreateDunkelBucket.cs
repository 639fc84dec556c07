/*
 * Dialog for creating a bucket on an S3-style connection from a typed name alone, with no further
 * options. The public constructor chains to the protected one, so the designer controls exist
 * before the connection and the resource item name are stored for the base dialog.
 */
using System.ComponentModel;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Dialogs.CreateBucket
{
    public class CreateDunkelBucket : CreateRootFolder
    {
        IContainer components;

        protected CreateDunkelBucket()
        {

            InitializeComponent();
        }

        public CreateDunkelBucket(S3CommonConnection connection) : this()
        {
            m_connection = connection;
            m_storageItemName = Resources.strBucket;
        }

        /// <summary>
        /// No access setting is passed here, so BucketName goes straight to CreateBucket.
        /// </summary>
        protected override void CreateRoot()
        {
            ((S3CommonConnection) m_connection).CreateBucket(BucketName);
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

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof (CreateDunkelBucket));
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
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
            // CreateDunkelBucket
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CreateDunkelBucket";
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
