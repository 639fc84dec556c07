namespace TorbeRo.Backup.Console.Controls.Account
{
    partial class SelectPath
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
            if (disposing && (components != null)) {
                components.Dispose ();
            }

            base.Dispose (disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectPath));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.linkAdvanced = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            //
            // linkAdvanced
            //
            resources.ApplyResources(this.linkAdvanced, "linkAdvanced");
            this.linkAdvanced.Name = "linkAdvanced";
            this.linkAdvanced.TabStop = true;
            this.linkAdvanced.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkAdvanced_LinkClicked);
            //
            // SelectPath
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.linkAdvanced);
            resources.ApplyResources(this, "$this");
            this.Name = "SelectPath";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.LinkLabel linkAdvanced;
    }
}
