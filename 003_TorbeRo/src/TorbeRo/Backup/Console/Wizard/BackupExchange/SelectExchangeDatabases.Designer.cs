namespace TorbeRo.Backup.Console.Wizard.BackupExchange {
    partial class SelectExchangeDatabases {
        /// <summary> 
        /// Required designer variable.
        /// </summary> 
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView lstDatabases;
        private System.ComponentModel.BackgroundWorker getDatabasesWorker;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectExchangeDatabases));
            this.getDatabasesWorker = new System.ComponentModel.BackgroundWorker();
            this.lstDatabases = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // getDatabasesWorker
            // 
            this.getDatabasesWorker.WorkerSupportsCancellation = true;
            this.getDatabasesWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.getDatabasesWorker_DoWork);
            this.getDatabasesWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.getDatabasesWorker_RunWorkerCompleted);
            // 
            // lstDatabases
            // 
            resources.ApplyResources(this.lstDatabases, "lstDatabases");
            this.lstDatabases.Name = "lstDatabases";
            this.lstDatabases.UseCompatibleStateImageBehavior = false;
            this.lstDatabases.View = System.Windows.Forms.View.List;
            this.lstDatabases.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstDatabases_ItemChecked);
            this.lstDatabases.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstDatabases_KeyDown);
            // 
            // SelectExchangeDatabases
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lstDatabases);
            this.Name = "SelectExchangeDatabases";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
