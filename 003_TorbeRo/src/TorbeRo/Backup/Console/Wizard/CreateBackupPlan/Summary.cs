/*
 * A wizard step that shows read-only summary text, which callers supply through SummaryText. When
 * a registry value is set, the text box is stretched down to the comment label. Showing the step
 * clears the selection, and Ctrl+A selects all of the text.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using Microsoft.Win32;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    public class Summary : WizardStep
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblSummary;
        private System.Windows.Forms.TextBox txtSummary;
        private System.Windows.Forms.Label lblComment;

        #region -- Properties ----

        /// <summary>
        /// This property is write-only, and nothing in this class reads the text back.
        /// </summary>
        public string SummaryText
        {
            set
            {
                txtSummary.Text = value;
            }
        }

        #endregion

        public Summary()
        {
            InitializeComponent();
            Title = Resources.strSummaryTitle;
            Description = Resources.strSummaryDescription;
            var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Fenvatra");
            // A boxed Equals matches only an int 120, which is how a DWORD value reads back, not
            // the string "120".
            if (key != null && Equals(key.GetValue("sos"), 120))
            {
                // The box is anchored only to the left while its Height changes, and full
                // anchoring is restored afterwards. For example, a lblComment.Top of 200 and a
                // txtSummary.Top of 50 give a height of 144.
                txtSummary.Anchor = AnchorStyles.Left;
                txtSummary.Height = lblComment.Top - 6 - txtSummary.Top;
                txtSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;

            }
        }

        public override void OnStepShown()
        {
            base.OnStepShown();

            // Moves the caret to the start and leaves no text highlighted.
            txtSummary.Select(0, 0);
        }

        private void OnSummaryKeyDown(object sender, KeyEventArgs e)
        {
            // This handler runs for both the text box and the step itself. Marking the key handled
            // stops any further default handling of it.
            if (e.Control && e.KeyCode == Keys.A)
            {
                e.Handled = true;
                txtSummary.SelectAll();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Summary));
            lblSummary = new System.Windows.Forms.Label();
            txtSummary = new System.Windows.Forms.TextBox();
            lblComment = new System.Windows.Forms.Label();
            SuspendLayout();
            // lblSummary
            resources.ApplyResources(lblSummary, "lblSummary");
            lblSummary.Name = "lblSummary";
            // txtSummary
            resources.ApplyResources(txtSummary, "txtSummary");
            txtSummary.BackColor = System.Drawing.SystemColors.Window;
            txtSummary.Name = "txtSummary";
            txtSummary.ReadOnly = true;
            txtSummary.KeyDown += OnSummaryKeyDown;
            // lblComment
            resources.ApplyResources(lblComment, "lblComment");
            lblComment.Name = "lblComment";
            // Summary
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(lblComment);
            Controls.Add(txtSummary);
            Controls.Add(lblSummary);
            Name = "Summary";
            KeyDown += OnSummaryKeyDown;
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
