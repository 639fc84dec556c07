using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Base;

namespace TorbeRo.Backup.Console.Controls.Options
{
	public class ConnectionOptions : BaseOptions
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkUseMD5;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.NumericUpDown nudTime;
        private System.Windows.Forms.Label lblAttempts;
        private System.Windows.Forms.NumericUpDown nudAttempts;

        #region Properties

        public override bool IsInit
        {
            get { return true; }
        }

        public override bool IsChanged
        {
            get { return true; }
        }

        public override bool IsValid
        {
            get
            {
                m_isValid = true;
                return m_isValid;
            }
        }

        #endregion

		public ConnectionOptions()
		{
			InitializeComponent();
		}

        public override void PreInit()
        {
            nudAttempts.Value = EngineSettings.Instance.RetryAttempts;
            nudTime.Value = (int)EngineSettings.Instance.RetryInterval;
            checkUseMD5.Checked = EngineSettings.Instance.CheckFileConsistency;
        }

        public override bool Validate()
        {
            EngineSettings.Instance.RetryAttempts = (int)nudAttempts.Value;
            EngineSettings.Instance.RetryInterval = (int)nudTime.Value;
            EngineSettings.Instance.CheckFileConsistency = checkUseMD5.Checked;
            AppSettingsStore.Save();
            return true;
        }

        private void EnableCtrls()
        {
            nudTime.Enabled = nudAttempts.Value != 1;
        }

        private void nudAttempts_ValueChanged(object sender, EventArgs e)
        {
            EnableCtrls();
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionOptions));
            this.checkUseMD5 = new System.Windows.Forms.CheckBox();
            this.lblTime = new System.Windows.Forms.Label();
            this.nudTime = new System.Windows.Forms.NumericUpDown();
            this.lblAttempts = new System.Windows.Forms.Label();
            this.nudAttempts = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAttempts)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // line
            // 
            resources.ApplyResources(this.line, "line");
            // 
            // checkUseMD5
            // 
            resources.ApplyResources(this.checkUseMD5, "checkUseMD5");
            this.checkUseMD5.Name = "checkUseMD5";
            this.checkUseMD5.UseVisualStyleBackColor = true;
            // 
            // lblTime
            // 
            resources.ApplyResources(this.lblTime, "lblTime");
            this.lblTime.Name = "lblTime";
            // 
            // nudTime
            // 
            resources.ApplyResources(this.nudTime, "nudTime");
            this.nudTime.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudTime.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudTime.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudTime.Name = "nudTime";
            this.nudTime.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // lblAttempts
            // 
            resources.ApplyResources(this.lblAttempts, "lblAttempts");
            this.lblAttempts.Name = "lblAttempts";
            // 
            // nudAttempts
            // 
            resources.ApplyResources(this.nudAttempts, "nudAttempts");
            this.nudAttempts.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudAttempts.Name = "nudAttempts";
            this.nudAttempts.Value = new decimal(new int[] { 3, 0, 0, 0 });
            this.nudAttempts.ValueChanged += new System.EventHandler(this.nudAttempts_ValueChanged);
            // 
            // ConnectionOptions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.nudTime);
            this.Controls.Add(this.lblAttempts);
            this.Controls.Add(this.nudAttempts);
            this.Controls.Add(this.checkUseMD5);
            this.Name = "ConnectionOptions";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.line, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.checkUseMD5, 0);
            this.Controls.SetChildIndex(this.nudAttempts, 0);
            this.Controls.SetChildIndex(this.lblAttempts, 0);
            this.Controls.SetChildIndex(this.nudTime, 0);
            this.Controls.SetChildIndex(this.lblTime, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAttempts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
	}
}
