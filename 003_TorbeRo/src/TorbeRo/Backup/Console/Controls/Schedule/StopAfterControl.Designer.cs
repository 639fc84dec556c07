using System.ComponentModel;

namespace TorbeRo.Backup.Console.Controls.Schedule
{
    partial class StopAfterControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StopAfterControl));
            this.chkStopAfter = new System.Windows.Forms.CheckBox();
            this.numHours = new System.Windows.Forms.NumericUpDown();
            this.lblHours = new System.Windows.Forms.Label();
            this.lblMinutes = new System.Windows.Forms.Label();
            this.numMinutes = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numHours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinutes)).BeginInit();
            this.SuspendLayout();
            // 
            // chkStopAfter
            // 
            resources.ApplyResources(this.chkStopAfter, "chkStopAfter");
            this.chkStopAfter.Name = "chkStopAfter";
            this.chkStopAfter.UseVisualStyleBackColor = true;
            this.chkStopAfter.CheckedChanged += new System.EventHandler(this.chkStopAfter_CheckedChanged);
            // 
            // numHours
            // 
            resources.ApplyResources(this.numHours, "numHours");
            this.numHours.Name = "numHours";
            this.numHours.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numHours.ValueChanged += new System.EventHandler(this.numHours_ValueChanged);
            // 
            // lblHours
            // 
            resources.ApplyResources(this.lblHours, "lblHours");
            this.lblHours.Name = "lblHours";
            // 
            // lblMinutes
            // 
            resources.ApplyResources(this.lblMinutes, "lblMinutes");
            this.lblMinutes.Name = "lblMinutes";
            // 
            // numMinutes
            // 
            resources.ApplyResources(this.numMinutes, "numMinutes");
            this.numMinutes.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.numMinutes.Name = "numMinutes";
            this.numMinutes.ValueChanged += new System.EventHandler(this.numHours_ValueChanged);
            // 
            // StopAfterControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lblMinutes);
            this.Controls.Add(this.numMinutes);
            this.Controls.Add(this.lblHours);
            this.Controls.Add(this.numHours);
            this.Controls.Add(this.chkStopAfter);
            this.Name = "StopAfterControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.numHours)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinutes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NumericUpDown numHours;
        private System.Windows.Forms.Label lblHours;
        private System.Windows.Forms.Label lblMinutes;
        private System.Windows.Forms.NumericUpDown numMinutes;
        protected System.Windows.Forms.CheckBox chkStopAfter;


    }
}
