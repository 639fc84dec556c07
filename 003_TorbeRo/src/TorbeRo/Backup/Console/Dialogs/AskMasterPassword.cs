/*
 * Dialog that asks for the master password and checks it against a stored hash through
 * EnumHelper.VerifyMasterPassword. A failed check shows a message and keeps the dialog open;
 * callers read MasterPassword and HashCode afterwards.
 */
#region Usings

using System;
using System.Windows.Forms;
using System.Drawing;
using TorbeRo.Base;
using TorbeRo.Backup.Engine;

#endregion Usings

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// Ask Master password dialog
    /// </summary>
    public class AskMasterPassword : BaseDialog
    {
        //
		// Constructor
		//
		public AskMasterPassword(string hashCode)
		{
			InitializeComponent();
            Text = EngineSettings.ProductName;
            m_hashCode = hashCode;
		}

	    private string m_hashCode;

        /// <summary>
        /// OK click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Arguments</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            bool isValid = false;

            try
            {
                // Verification uses the current HashCode; the returned value replaces it only when
                // the call does not throw, because the assignment is skipped otherwise.
                m_hashCode = EnumHelper.VerifyMasterPassword(HashCode, txtMasterPassword.Text);
                // Reached only when no exception occurs, so any exception from verification counts
                // as a wrong password.
                isValid = true;
            }
            catch { }

            if (!isValid)
            {
				MessageBox.Show(this,
								Properties.Resources.strPasswordIsInvalid);
				
				// None keeps the modal dialog open so the user can try again.
				DialogResult = DialogResult.None;
            }
        }


        /// <summary>
        /// Gets a master passwrod
        /// </summary>
        public string MasterPassword
        {
			get
			{
				// Returns the typed text whether or not it passed verification.
				return txtMasterPassword.Text;
			}
        }

		/// <summary>
		/// Master Password hashcode
		/// </summary>
		public string HashCode
		{
			get
			{
				return m_hashCode;
			}
		    // The setter lets a caller replace the hash before OK is pressed, which changes what
		    // the next verification compares against.
		    set { m_hashCode = value; }
		}

		#region Generated Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AskMasterPassword));
			this.txtMasterPassword = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.ButtonsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// bottomLine
			// 
			resources.ApplyResources(this.bottomLine, "bottomLine");
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			// 
			// txtMasterPassword
			// 
			resources.ApplyResources(this.txtMasterPassword, "txtMasterPassword");
			this.txtMasterPassword.Name = "txtMasterPassword";
			this.txtMasterPassword.UseSystemPasswordChar = true;
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// pictureBox
			// 
			this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.shiled;
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// AskMasterPassword
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtMasterPassword);
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.lblDescription);
			this.Name = "AskMasterPassword";
			this.ShowInTaskbar = true;
			this.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.pictureBox, 0);
			this.Controls.SetChildIndex(this.txtMasterPassword, 0);
			this.ButtonsPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox txtMasterPassword;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.PictureBox pictureBox;
		#endregion
	}
}
