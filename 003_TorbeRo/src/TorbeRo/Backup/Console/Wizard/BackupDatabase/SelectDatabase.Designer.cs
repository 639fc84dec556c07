namespace TorbeRo.Backup.Console.Wizard.BackupDatabase
{
	partial class SelectDatabase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDatabase));
			this.getDatabasesWorker = new System.ComponentModel.BackgroundWorker();
			this.lstDatabases = new System.Windows.Forms.ListView();
			this.lblSelectedDatabases = new System.Windows.Forms.Label();
			this.rdbSelectedDatabases = new System.Windows.Forms.RadioButton();
			this.lblUserDatabases = new System.Windows.Forms.Label();
			this.rdbUserDatabases = new System.Windows.Forms.RadioButton();
			this.lblAllDatabases = new System.Windows.Forms.Label();
			this.rdbAllDatabases = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// getDatabasesWorker
			// 
			this.getDatabasesWorker.WorkerSupportsCancellation = true;
			this.getDatabasesWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(getDatabasesWorker_DoWork);
			this.getDatabasesWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(getDatabasesWorker_RunWorkerCompleted);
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
			// lblSelectedDatabases
			// 
			resources.ApplyResources(this.lblSelectedDatabases, "lblSelectedDatabases");
			this.lblSelectedDatabases.Name = "lblSelectedDatabases";
			// 
			// rdbSelectedDatabases
			// 
			resources.ApplyResources(this.rdbSelectedDatabases, "rdbSelectedDatabases");
			this.rdbSelectedDatabases.Name = "rdbSelectedDatabases";
			this.rdbSelectedDatabases.UseVisualStyleBackColor = true;
			this.rdbSelectedDatabases.CheckedChanged += new System.EventHandler(this.rdbSelectedDatabases_CheckedChanged);
			// 
			// lblUserDatabases
			// 
			resources.ApplyResources(this.lblUserDatabases, "lblUserDatabases");
			this.lblUserDatabases.Name = "lblUserDatabases";
			// 
			// rdbUserDatabases
			// 
			resources.ApplyResources(this.rdbUserDatabases, "rdbUserDatabases");
			this.rdbUserDatabases.Name = "rdbUserDatabases";
			this.rdbUserDatabases.UseVisualStyleBackColor = true;
			this.rdbUserDatabases.CheckedChanged += new System.EventHandler(this.rdbSelectedDatabases_CheckedChanged);
			// 
			// lblAllDatabases
			// 
			resources.ApplyResources(this.lblAllDatabases, "lblAllDatabases");
			this.lblAllDatabases.Name = "lblAllDatabases";
			// 
			// rdbAllDatabases
			// 
			resources.ApplyResources(this.rdbAllDatabases, "rdbAllDatabases");
			this.rdbAllDatabases.Checked = true;
			this.rdbAllDatabases.Name = "rdbAllDatabases";
			this.rdbAllDatabases.TabStop = true;
			this.rdbAllDatabases.UseVisualStyleBackColor = true;
			this.rdbAllDatabases.CheckedChanged += new System.EventHandler(this.rdbSelectedDatabases_CheckedChanged);
			// 
			// SelectDatabase
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lstDatabases);
			this.Controls.Add(this.lblSelectedDatabases);
			this.Controls.Add(this.rdbSelectedDatabases);
			this.Controls.Add(this.lblUserDatabases);
			this.Controls.Add(this.rdbUserDatabases);
			this.Controls.Add(this.lblAllDatabases);
			this.Controls.Add(this.rdbAllDatabases);
			this.Name = "SelectDatabase";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		protected System.ComponentModel.BackgroundWorker getDatabasesWorker;
		protected System.Windows.Forms.RadioButton rdbAllDatabases;
		protected System.Windows.Forms.Label lblAllDatabases;
		protected System.Windows.Forms.Label lblUserDatabases;
		protected System.Windows.Forms.RadioButton rdbUserDatabases;
		protected System.Windows.Forms.Label lblSelectedDatabases;
		protected System.Windows.Forms.RadioButton rdbSelectedDatabases;
		protected System.Windows.Forms.ListView lstDatabases;

	}
}
