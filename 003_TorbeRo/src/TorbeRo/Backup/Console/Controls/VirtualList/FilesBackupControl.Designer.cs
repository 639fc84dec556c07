namespace TorbeRo.Backup.Console.Controls.VirtualList
{
    partial class FilesBackupControl
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.SplitContainer splitContainerH;
        internal VirtualListView virtualListView;
        internal System.Windows.Forms.ListView versionsListView;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnModifiedTime;
        private System.Windows.Forms.ColumnHeader columnSize;
        private System.Windows.Forms.ColumnHeader columnCompressedSize;
        private System.Windows.Forms.ColumnHeader columnIsEncrypted;
        private System.Windows.Forms.ColumnHeader columnIsDifferential;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilesBackupControl));
            this.splitContainerH = new System.Windows.Forms.SplitContainer();
            this.virtualListView = new VirtualListView();
            this.versionsListView = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnModifiedTime = new System.Windows.Forms.ColumnHeader();
            this.columnSize = new System.Windows.Forms.ColumnHeader();
            this.columnCompressedSize = new System.Windows.Forms.ColumnHeader();
            this.columnIsEncrypted = new System.Windows.Forms.ColumnHeader();
            this.columnIsDifferential = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerH)).BeginInit();
            this.splitContainerH.Panel1.SuspendLayout();
            this.splitContainerH.Panel2.SuspendLayout();
            this.splitContainerH.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerH
            // 
            this.splitContainerH.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.splitContainerH, "splitContainerH");
            this.splitContainerH.Name = "splitContainerH";
            // 
            // splitContainerH.Panel1
            // 
            this.splitContainerH.Panel1.BackColor = System.Drawing.Color.FromArgb(171, 171, 171);
            this.splitContainerH.Panel1.Controls.Add(this.virtualListView);
            resources.ApplyResources(this.splitContainerH.Panel1, "splitContainerH.Panel1");
            // 
            // splitContainerH.Panel2
            // 
            this.splitContainerH.Panel2.BackColor = System.Drawing.Color.FromArgb(171, 171, 171);
            this.splitContainerH.Panel2.Controls.Add(this.versionsListView);
            resources.ApplyResources(this.splitContainerH.Panel2, "splitContainerH.Panel2");
            // 
            // virtualListView
            // 
            resources.ApplyResources(this.virtualListView, "virtualListView");
            this.virtualListView.Name = "virtualListView";
            this.virtualListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.virtualListView_KeyDown);
            this.virtualListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.virtualListView_MouseClick);
            // 
            // versionsListView
            // 
            this.versionsListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.versionsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnModifiedTime,
            this.columnSize,
            this.columnCompressedSize,
            this.columnIsEncrypted,
            this.columnIsDifferential});
            resources.ApplyResources(this.versionsListView, "versionsListView");
            this.versionsListView.FullRowSelect = true;
            this.versionsListView.MultiSelect = false;
            this.versionsListView.Name = "versionsListView";
            this.versionsListView.UseCompatibleStateImageBehavior = false;
            this.versionsListView.View = System.Windows.Forms.View.Details;
            this.versionsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.versionsListView_ColumnClick);
            this.versionsListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.versionsListView_KeyDown);
            this.versionsListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.versionsListView_MouseClick);
            // 
            // columnName
            // 
            resources.ApplyResources(this.columnName, "columnName");
            // 
            // columnModifiedTime
            // 
            resources.ApplyResources(this.columnModifiedTime, "columnModifiedTime");
            // 
            // columnSize
            // 
            resources.ApplyResources(this.columnSize, "columnSize");
            // 
            // columnCompressedSize
            // 
            resources.ApplyResources(this.columnCompressedSize, "columnCompressedSize");
            // 
            // columnIsEncrypted
            // 
            resources.ApplyResources(this.columnIsEncrypted, "columnIsEncrypted");
            // 
            // columnIsDifferential
            // 
            resources.ApplyResources(this.columnIsDifferential, "columnIsDifferential");
            // 
            // FilesBackupControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerH);
            this.Name = "FilesBackupControl";
            this.splitContainerH.Panel1.ResumeLayout(false);
            this.splitContainerH.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerH)).EndInit();
            this.splitContainerH.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
