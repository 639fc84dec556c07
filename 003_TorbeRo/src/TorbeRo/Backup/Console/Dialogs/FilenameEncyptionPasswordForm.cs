/*
 * Modal prompt for a filename-encryption password. OK is enabled only while the embedded password
 * control reports a valid password. Cancel also closes the dialog with DialogResult.OK, but it
 * sets the flag that IsPasswordAccepted returns, so a caller tells the two buttons apart through
 * that flag. InitializeLayout reads the entered password.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Dialogs
{
  public class FilenameEncyptionPasswordForm : BaseDialog
  {
    public FilenameEncyptionPasswordForm()
    {
      InitializeComponent();
      // Runs the validity handler by hand so that OK starts disabled unless the control already
      // holds a valid password.
      checkbox_CheckedChanged(null, EventArgs.Empty);
    }

    public string InitializeLayout()
    {
      return passwordControl1.GetPassword();
    }


    public bool IsPasswordAccepted()
    {
      return isForAllLocations;
    }

    private void checkbox_CheckedChanged(object sender, EventArgs e)
    {
      btnOK.Enabled = passwordControl1.IsPasswordValid();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      // This is the only place where the flag becomes true. The OK button leaves it false.
      isForAllLocations = true;
      DialogResult = DialogResult.OK;
    }

    private bool isForAllLocations = false;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilenameEncyptionPasswordForm));
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.labelTitle = new System.Windows.Forms.Label();
      this.passwordControl1 = new TorbeRo.Backup.Console.Controls.PasswordControl();
      ButtonsPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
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
      // pictureBox1
      // 
      this.pictureBox1.Image = global::TorbeRo.Backup.Console.Properties.Resources.Warning_32x32;
      resources.ApplyResources(this.pictureBox1, "pictureBox1");
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // labelTitle
      // 
      resources.ApplyResources(this.labelTitle, "labelTitle");
      this.labelTitle.Name = "labelTitle";
      // 
      // passwordControl1
      // 
      resources.ApplyResources(this.passwordControl1, "passwordControl1");
      this.passwordControl1.Name = "passwordControl1";
      this.passwordControl1.AddValidityChangedHandler(new System.EventHandler(this.checkbox_CheckedChanged));
      // 
      // FilenameEncyptionPasswordForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.passwordControl1);
      this.Controls.Add(this.labelTitle);
      this.Controls.Add(this.pictureBox1);
      this.Name = "FilenameEncyptionPasswordForm";
      // 
      // FilenameEncyptionPasswordForm
      // 
      this.Controls.SetChildIndex(this.ButtonsPanel, 0);
      // 
      // FilenameEncyptionPasswordForm
      // 
      this.Controls.SetChildIndex(this.pictureBox1, 0);
      // 
      // FilenameEncyptionPasswordForm
      // 
      this.Controls.SetChildIndex(this.labelTitle, 0);
      // 
      // FilenameEncyptionPasswordForm
      // 
      this.Controls.SetChildIndex(this.passwordControl1, 0);
      ButtonsPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);

    }

    private IContainer components;
    private PictureBox pictureBox1;
    private Label labelTitle;
    private Controls.PasswordControl passwordControl1;

    // The console's names for IsPasswordAccepted and InitializeLayout (the password entered).
    public bool GetAction() { return IsPasswordAccepted(); }
    public string GetOldPassword() { return InitializeLayout(); }
  }
}
