/*
 * Variant of the backup-mode wizard step whose Browse button picks the custom path with a local
 * folder picker instead of the cloud bucket browser, so browsing does not depend on
 * SelectedConnection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;

public class BackupModeFolderBrowser : BackupMode
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    public BackupModeFolderBrowser() : base()
    {
        // The base constructor has already created every control; this only reapplies this class's
        // resources to them.
        InitializeComponent();
    }

    protected override void BrowseCustomPath(object sender, EventArgs e)
    {
        try
        {
            PathPickerDialog dlg = new PathPickerDialog();
            // The picker opens on the current text in relative mode, and only an OK result writes
            // the chosen folder back.
            dlg.SetPath(textCustomPath.Text);
            dlg.SetRelative(true);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                textCustomPath.Text = dlg.GetSelectedFolderPath();
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and shown in a message box, not rethrown.
            Log.ErrorWithException(GetType().Name, ex);
            MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupModeFolderBrowser));
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.picturePlus)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.SuspendLayout();
        // 
        // rdbSimpleMode
        // 
        resources.ApplyResources(this.rdbSimpleMode, "rdbSimpleMode");
        // 
        // chkUseDifferential
        // 
        resources.ApplyResources(this.chkUseDifferential, "chkUseDifferential");
        // 
        // noteForceUsingVSS
        // 
        resources.ApplyResources(this.noteForceUsingVSS, "noteForceUsingVSS");
        // 
        // pictureBox2
        // 
        resources.ApplyResources(this.pictureBox2, "pictureBox2");
        // 
        // lblSimpleModePlus
        // 
        resources.ApplyResources(this.lblSimpleModePlus, "lblSimpleModePlus");
        // 
        // pictureBox3
        // 
        resources.ApplyResources(this.pictureBox3, "pictureBox3");
        // 
        // lblSimpleModeMinus
        // 
        resources.ApplyResources(this.lblSimpleModeMinus, "lblSimpleModeMinus");
        // 
        // lblAdvancedModePlus
        // 
        resources.ApplyResources(this.lblAdvancedModePlus, "lblAdvancedModePlus");
        // 
        // lblAdvancedModeMinus
        // 
        resources.ApplyResources(this.lblAdvancedModeMinus, "lblAdvancedModeMinus");
        // 
        // rdbCustomPath
        // 
        resources.ApplyResources(this.rdbCustomPath, "rdbCustomPath");
        // 
        // lblCustomPrefix
        // 
        resources.ApplyResources(this.lblCustomPrefix, "lblCustomPrefix");
        // 
        // textCustomPath
        // 
        resources.ApplyResources(this.textCustomPath, "textCustomPath");
        // 
        // btnBrowse
        // 
        resources.ApplyResources(this.btnBrowse, "btnBrowse");
        // 
        // lblCustomMode
        // 
        resources.ApplyResources(this.lblCustomMode, "lblCustomMode");
        // 
        // BackupMode
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "BackupMode";
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.picturePlus)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
}
