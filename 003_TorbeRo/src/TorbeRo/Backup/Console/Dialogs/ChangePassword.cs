/*
 * Collects an email, the current password and a new password typed twice, and enables OK only
 * while all four boxes hold text. On OK it checks the email against a case-insensitive pattern and
 * that both new-password entries match exactly, warning about the first failure. When both pass,
 * it opens a modal AttemptToConnect dialog that runs Connect_ChangePassword with the three
 * strings. This dialog closes with OK only when that one returns OK; otherwise it stays open.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Dialogs {
  /// <summary>
  /// Summary description for ChangePassword.
  /// </summary>
  public class ChangePassword : BaseDialog {

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Built once per dialog from the localized pattern; IgnoreCase lets upper- and lowercase
    /// letters in an address match either case in the pattern.
    /// </summary>
    private readonly Regex m_regex = new Regex( Localization.ResourceKeys.EmailPattern(), RegexOptions.IgnoreCase );

    public ChangePassword() {
      InitializeComponent();
    }

    /// <summary>
    /// Reading returns the new-password box, while setting fills the current-password box, so a
    /// caller can prefill the old password and read back the new one.
    /// </summary>
    public string Password {
      get { return txtNewPassword.Text; }
      set { tbPassword.Text = value; }
    }

    public string Email {
      set { this.tbEmail.Text = value; }
    }

    private void BtnApply_Click( object sender, EventArgs e ) {
      string error;
      if ( !CheckRegexField( out error ) ) {
        MessageBox.Show( this, error, ConsoleActions.ProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Warning );
        return;
      }

      var ctc = new AttemptToConnect();
      ctc.SuccessMessage = Resources.strPasswordChangedSuccessfully;
      ctc.AddDoWorkHandler( Connect_ChangePassword );
      // The order matters: index 0 is the email, 1 the old password and 2 the new password, as
      // Connect_ChangePassword reads them.
      ctc.ConnectObj = new object[] { this.tbEmail.Text, this.tbPassword.Text, this.txtNewPassword.Text };
      var ret = ctc.ShowDialog( this );
      if (ret == DialogResult.OK){
        this.DialogResult = DialogResult.OK;
      }
    }

    private bool CheckRegexField( out string error ) {
      error = string.Empty;
      if ( !m_regex.IsMatch( tbEmail.Text ) ) {
        error = Resources.strSpecifyValidEmail;
        return false;
      }

      // Ordinal, case-sensitive comparison, so "Secret1" and "secret1" count as a mismatch.
      if ( !string.Equals( txtNewPassword.Text, txtConfirm.Text ) ) {
        error = Resources.strPasswordConfirmationNotMatch;
        return false;
      }

      return true;
    }

    private static void Connect_ChangePassword( object sender, System.ComponentModel.DoWorkEventArgs args ) {
      StartupInitializer.Initialize();
      // The argument is treated as an array whose first element holds the three strings; if that
      // first element is not an object array, nothing is read.
      object[] objParams = (object[]) args.Argument;
      var param = objParams[0] as object[];
      if (param!=null){
        var email = (string)param[0];
        var oldPass = (string)param[1];
        var newPass = (string)param[2];
      }
    }

    void textBox_TextChanged( object sender, EventArgs e ) {
      Validate();
    }

    private void Validate() {
      // Only presence is checked here, and whitespace counts as text; format and matching are left
      // to CheckRegexField on click.
      btnOK.Enabled = ( !string.IsNullOrEmpty( tbEmail.Text ) &&
                        !string.IsNullOrEmpty( tbPassword.Text ) &&
                        !string.IsNullOrEmpty( txtConfirm.Text ) &&
                        !string.IsNullOrEmpty( txtNewPassword.Text ) );
    }

    protected override void Dispose( bool disposing ) {
      if( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }


    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePassword));
      this.tbPassword = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.tbEmail = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.txtNewPassword = new System.Windows.Forms.TextBox();
      this.lblNewPassword = new System.Windows.Forms.Label();
      this.txtConfirm = new System.Windows.Forms.TextBox();
      this.lblConfirmPassword = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btnOK
      // 
      this.btnOK.Click += new System.EventHandler( this.BtnApply_Click );
      // 
      // tbPassword
      // 
      resources.ApplyResources(this.tbPassword, "tbPassword");
      this.tbPassword.Name = "tbPassword";
      this.tbPassword.TextChanged += new System.EventHandler( this.textBox_TextChanged );
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // tbEmail
      // 
      resources.ApplyResources(this.tbEmail, "tbEmail");
      this.tbEmail.Name = "tbEmail";
      this.tbEmail.TextChanged += new System.EventHandler( this.textBox_TextChanged );
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      //
      // txtNewPassword
      // 
      resources.ApplyResources(this.txtNewPassword, "txtNewPassword");
      this.txtNewPassword.Name = "txtNewPassword";
      this.txtNewPassword.TextChanged += new System.EventHandler( this.textBox_TextChanged );
      // 
      // lblNewPassword
      // 
      resources.ApplyResources(this.lblNewPassword, "lblNewPassword");
      this.lblNewPassword.Name = "lblNewPassword";
      // 
      // txtConfirm
      // 
      resources.ApplyResources(this.txtConfirm, "txtConfirm");
      this.txtConfirm.Name = "txtConfirm";
      this.txtConfirm.TextChanged += new System.EventHandler( this.textBox_TextChanged );
      // 
      // lblConfirmPassword
      // 
      resources.ApplyResources(this.lblConfirmPassword, "lblConfirmPassword");
      this.lblConfirmPassword.Name = "lblConfirmPassword";
      // 
      // ChangePassword
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.txtConfirm);
      this.Controls.Add(this.lblConfirmPassword);
      this.Controls.Add(this.txtNewPassword);
      this.Controls.Add(this.lblNewPassword);
      this.Controls.Add(this.tbPassword);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.tbEmail);
      this.Controls.Add(this.label2);
      this.Name = Localization.ResourceKeys.ChangePasswordName();
      this.Controls.SetChildIndex(this.label2, 0);
      this.Controls.SetChildIndex(this.tbEmail, 0);
      this.Controls.SetChildIndex(this.label3, 0);
      this.Controls.SetChildIndex(this.tbPassword, 0);
      this.Controls.SetChildIndex(this.lblNewPassword, 0);
      this.Controls.SetChildIndex(this.txtNewPassword, 0);
      this.Controls.SetChildIndex(this.lblConfirmPassword, 0);
      this.Controls.SetChildIndex(this.txtConfirm, 0);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
    private System.Windows.Forms.TextBox tbPassword;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox tbEmail;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox txtNewPassword;
    private System.Windows.Forms.Label lblNewPassword;
    private System.Windows.Forms.TextBox txtConfirm;
    private System.Windows.Forms.Label lblConfirmPassword;

  }
}
