namespace TorbeRo.Backup.Console.Wizard.Restore
{
    using System.Windows.Forms;
    using System.ComponentModel;
    using TorbeRo.Backup.Console.Dialogs;

    /// <summary>
    /// Restore from files dialog
    /// </summary>
    [System.Reflection.Obfuscation]
	public class FileRestoreDialog : BaseDialog
	{
        private IContainer components;

        /// <summary>
        /// Sets the restore source control.
        /// </summary>
        /// <value>
        /// The restore source control.
        /// </value>
        public Control RestoreSourceControl
        {
            set
            {
                // Each assignment adds another control rather than replacing the previous one, and
                // there is no getter.
                this.Controls.Add(value);
            }
        }

		/// <summary>
		/// Initializes a new instance of the FileRestoreDialog class. 
		/// </summary>
		public FileRestoreDialog()
		{
			InitializeComponent();
		}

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

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FileRestoreDialog));
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // FileRestoreDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "FileRestoreDialog";
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
