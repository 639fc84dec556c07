namespace TorbeRo.Backup.Console.Wizard.Restore
{
    partial class DatabasesToRestore
    {
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.CheckBox chkOverwriteDatabase;
        protected KeyFilteredGrid dataGridView;
        protected System.ComponentModel.BackgroundWorker getDatabasesWorker;
        protected System.Windows.Forms.DataGridViewTextBoxColumn clmDatabase;
        protected System.Windows.Forms.DataGridViewComboBoxColumn clmRestoreAs;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabasesToRestore));
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowHeadersCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.chkOverwriteDatabase = new System.Windows.Forms.CheckBox();
            this.dataGridView = new KeyFilteredGrid();
            this.clmDatabase = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmRestoreAs = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.getDatabasesWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // chkOverwriteDatabase
            // 
            resources.ApplyResources(this.chkOverwriteDatabase, "chkOverwriteDatabase");
            this.chkOverwriteDatabase.Name = "chkOverwriteDatabase";
            this.chkOverwriteDatabase.UseVisualStyleBackColor = true;
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmDatabase,
            this.clmRestoreAs});
            defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            defaultCellStyle.Font = new System.Drawing.Font("Tahoma", 8.25F);
            defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Window;
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = defaultCellStyle;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.GridColor = System.Drawing.SystemColors.Window;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            rowHeadersCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            rowHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeadersCellStyle.Font = new System.Drawing.Font("Tahoma", 8.25F);
            rowHeadersCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            rowHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Control;
            rowHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            rowHeadersCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellEndEdit);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView_CellFormatting);
            this.dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridView_CellValidating);
            this.dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView_DataError);
            this.dataGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView_EditingControlShowing);
            // 
            // clmDatabase
            // 
            this.clmDatabase.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clmDatabase.DataPropertyName = "SelectedDatabase";
            resources.ApplyResources(this.clmDatabase, "clmDatabase");
            this.clmDatabase.Name = "clmDatabase";
            this.clmDatabase.ReadOnly = true;
            // 
            // clmRestoreAs
            // 
            this.clmRestoreAs.DataPropertyName = "RestoreAs";
            this.clmRestoreAs.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.clmRestoreAs, "clmRestoreAs");
            this.clmRestoreAs.Name = "clmRestoreAs";
            this.clmRestoreAs.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // getDatabasesWorker
            // 
            this.getDatabasesWorker.WorkerSupportsCancellation = true;
            // 
            // DatabasesToRestore
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.chkOverwriteDatabase);
            this.Name = "DatabasesToRestore";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
