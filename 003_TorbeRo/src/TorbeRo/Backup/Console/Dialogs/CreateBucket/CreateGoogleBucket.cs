/*
 * Dialog that creates a Google bucket through the `CreateRootFolder` base dialog, adding a choice
 * between US and EU locations. The public constructor stores the connection and the item name for
 * the base dialog to use. The `CreateRoot` override casts that connection to `GoogleConnection`,
 * so any other connection type throws `InvalidCastException`. It then passes `BucketName` with US
 * when `rbLocationUS` is checked and EU otherwise.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Client.IO;

namespace TorbeRo.Backup.Console.Dialogs.CreateBucket
{
    /// <summary>
    ///     Dialog for creating a new Google bucket
    /// </summary>
    public class CreateGoogleBucket : CreateRootFolder
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.RadioButton rbLocationEU;
        private System.Windows.Forms.RadioButton rbLocationUS;

        /// <summary>
        ///     Default constructor of the CreateGoogleBucket
        /// </summary>
        protected CreateGoogleBucket()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Constructor of the CreateGoogleBucket
        /// </summary>
        /// <param name="connection">Connection to the Google storage</param>
        public CreateGoogleBucket(BaseConnection connection) : this()
        {
            // Kept in the base dialog's field and used later by `CreateRoot`, which requires a
            // `GoogleConnection`.
            m_connection = connection;
            m_storageItemName = Resources.strBucket;
        }

        /// <summary>
        ///     Creates google bucket using <see cref="m_connection"/>
        /// </summary>
        protected override void CreateRoot()
        {
            ((GoogleConnection) m_connection).CreateRoot(BucketName, rbLocationUS.Checked ? BucketLocation.US : BucketLocation.EU);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // `components` is only disposed when set; the base dialog still releases its own
            // resources afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// `rbLocationUS` starts checked, so a location is always chosen even if the user never
        /// touches the radio buttons. Each `SetChildIndex(…, 0)` moves a control to the front, so
        /// `lblLocation`, set last, ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateGoogleBucket));
            this.lblLocation = new System.Windows.Forms.Label();
            this.rbLocationEU = new System.Windows.Forms.RadioButton();
            this.rbLocationUS = new System.Windows.Forms.RadioButton();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, Localization.ResourceKeys.BaseDialog_ButtonsPanel_());
            // 
            // lblLocation
            // 
            resources.ApplyResources(this.lblLocation, Localization.ResourceKeys.CreateGoogleBucket_lblLocation_());
            this.lblLocation.Name = Localization.ResourceKeys.CreateGoogleBucket_lblLocation_();
            // 
            // rbLocationEU
            // 
            resources.ApplyResources(this.rbLocationEU, Localization.ResourceKeys.CreateGoogleBucket_rbLocationEU_());
            this.rbLocationEU.Name = Localization.ResourceKeys.CreateGoogleBucket_rbLocationEU_();
            this.rbLocationEU.UseVisualStyleBackColor = true;
            // 
            // rbLocationUS
            // 
            resources.ApplyResources(this.rbLocationUS, Localization.ResourceKeys.CreateGoogleBucket_rbLocationUS_());
            this.rbLocationUS.Checked = true;
            this.rbLocationUS.Name = Localization.ResourceKeys.CreateGoogleBucket_rbLocationUS_();
            this.rbLocationUS.TabStop = true;
            this.rbLocationUS.UseVisualStyleBackColor = true;
            // 
            // CreateGoogleBucket
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.BaseDialog_BaseDialogEvents_());
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.rbLocationEU);
            this.Controls.Add(this.rbLocationUS);
            this.Name = Localization.ResourceKeys.CreateGoogleBucket_Name_();
            this.Controls.SetChildIndex(this.lblError, 0);
            this.Controls.SetChildIndex(this.lblBucketName, 0);
            this.Controls.SetChildIndex(this.txtBucketName, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.rbLocationUS, 0);
            this.Controls.SetChildIndex(this.rbLocationEU, 0);
            this.Controls.SetChildIndex(this.lblLocation, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
