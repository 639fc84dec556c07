/*
 * Creates a bucket on a WalrusConnection, reusing the CreateRootFolder form and its bucket-name
 * controls. The public constructor chains to the protected one so the designer setup runs first,
 * then fills the base fields for the connection and the item name. CreateRoot casts the stored
 * connection to WalrusConnection and passes BucketName to CreateBucket, so any other connection
 * type fails the cast with an InvalidCastException.
 */
namespace TorbeRo.Backup.Console.Dialogs.CreateBucket
{
    using Engine.Cloud.Connection;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Create bucket dialog.
    /// </summary>
    public class CreateWalrusBucket : CreateRootFolder
    {
        #region Components

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the CreateWalrusBucket class.
        /// </summary>
        protected CreateWalrusBucket()
        {
            // Only restyles controls owned by the base form, using this type's resources; it
            // creates no controls of its own.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the CreateWalrusBucket class.
        /// </summary>
        /// <param name="conn">Connection.</param>
        public CreateWalrusBucket(BaseConnection conn) : this()
        {
            m_connection = conn;
            m_storageItemName = Properties.Resources.strBucket;
        }
        #endregion

        /// <summary>
        /// Create bucket.
        /// </summary>
        protected override void CreateRoot()
        {
            ((WalrusConnection)m_connection).CreateBucket(BucketName);
        }

        /// <summary>
        /// Dispose dialog.
        /// </summary>
        /// <param name="disposing">Component needs dispose.</param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            
            // Runs whether or not disposing is true, so the base form releases its own resources
            // on every path.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateWalrusBucket));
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
            this.lblError.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // CreateBucketDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CreateBucketDialog";
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
