namespace TorbeRo.Backup.Console.Controls
{
    partial class NoteControl: global::System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(NoteControl));
            this.lblNoteText = new global::System.Windows.Forms.Label();
            this.lblNote = new global::System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblNoteText
            // 
            resources.ApplyResources(this.lblNoteText, nx.ny.bu());
            this.lblNoteText.Name = nx.ny.bu();
            // 
            // lblNote
            // 
            resources.ApplyResources(this.lblNote, nx.ny.bg());
            this.lblNote.Name = nx.ny.bg();
            // 
            // NoteControl
            // 
            resources.ApplyResources(this, nx.ny.Bt());
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = global::System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.lblNoteText);
            this.Name = nx.ny.eA();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private global::System.Windows.Forms.Label lblNoteText;
        private global::System.Windows.Forms.Label lblNote;

    }
}
