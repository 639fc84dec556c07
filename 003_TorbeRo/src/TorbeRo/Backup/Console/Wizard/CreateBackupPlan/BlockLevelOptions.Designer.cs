namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    [System.Reflection.Obfuscation]
    partial class BlockLevelOptions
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockLevelOptions));
            this.noteControlVSS = new TorbeRo.Shared.Controls.NoteControl();
            this.chkUseVSS = new System.Windows.Forms.CheckBox();
            this.chkUseDifferential = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // noteControlVSS
            // 
            resources.ApplyResources(this.noteControlVSS, "noteControlVSS");
            this.noteControlVSS.BackColor = System.Drawing.Color.Transparent;
            this.noteControlVSS.Name = "noteControlVSS";
            this.noteControlVSS.TabStop = false;
            // 
            // chkUseVSS
            // 
            resources.ApplyResources(this.chkUseVSS, "chkUseVSS");
            this.chkUseVSS.Name = "chkUseVSS";
            this.chkUseVSS.UseVisualStyleBackColor = true;
            // 
            // chkUseDifferential
            // 
            resources.ApplyResources(this.chkUseDifferential, "chkUseDifferential");
            this.chkUseDifferential.Name = "chkUseDifferential";
            this.chkUseDifferential.UseVisualStyleBackColor = true;
            // 
            // BlockLevelOptions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.noteControlVSS);
            this.Controls.Add(this.chkUseVSS);
            this.Controls.Add(this.chkUseDifferential);
            resources.ApplyResources(this, "$this");
            this.Name = "BlockLevelOptions";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        protected Shared.Controls.NoteControl noteControlVSS;
        protected System.Windows.Forms.CheckBox chkUseVSS;
        protected System.Windows.Forms.CheckBox chkUseDifferential;
    }
}
