/*
 * Wizard step whose only control is a checkbox: IsValid follows the checkbox, and each change of
 * its state calls OnChanged so the wizard reads IsValid again. When the base class raises
 * ChangedInternal, the step shows a modal wait form that drives the FeatureInstaller given through
 * SetInstaller, so SetInstaller has to be called first. An install error, whether it comes back
 * through the form's Error or is thrown while the form is built, cancels the event and is logged
 * and shown to the user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Shared.Dialogs;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Wizard.BackupSystemImage;

public class InstallBackupFeatureStep : WizardStep
{
    private IContainer components;
    private CheckBox cbxEnableBackupFeature;
    private FeatureInstaller m_installer;

    public InstallBackupFeatureStep()
    {
        InitializeComponent();
        ChangedInternal += new StepEventHandler(BackupSystemImage_ChangedInternal);
    }

    public FeatureInstaller GetInstaller()
    {
        return m_installer;
    }

    public void SetInstaller(FeatureInstaller installer)
    {
        m_installer = installer;
    }

    /// <summary>
    /// Cancel is set only in the catch below, so a successful install lets the change go ahead.
    /// </summary>
    void BackupSystemImage_ChangedInternal(CancelEventArgs e)
    {
        try
        {
            using (InstallingBackupFeatureWaitForm installingFeatureWaitForm = new InstallingBackupFeatureWaitForm(GetInstaller()))
            {                    
                installingFeatureWaitForm.ShowDialog();
                if (installingFeatureWaitForm.Error != null)
                {
                    // The form's error becomes the inner exception, so the catch below logs it
                    // along with the failure message.
                    throw new Exception(installingFeatureWaitForm.Error.Message, installingFeatureWaitForm.Error);
                }
            }
        }
        catch (Exception ex)
        {
            e.Cancel = true;
            Log.ErrorWithException(Localization.ResourceKeys.CO(), ex);
            ConsoleActions.ShowError(ex);
        }
    }

    public override bool IsValid
    {
        get
        {
            return cbxEnableBackupFeature.Checked;
        }
    }

    private void cbxEnableBackupFeature_CheckedChanged(object sender, EventArgs e)
    {
        OnChanged();
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(InstallBackupFeatureStep));
        this.cbxEnableBackupFeature = new CheckBox();
        this.SuspendLayout();
        resources.ApplyResources(this.cbxEnableBackupFeature, Localization.ResourceKeys.gA());
        this.cbxEnableBackupFeature.Name = Localization.ResourceKeys.gA();
        this.cbxEnableBackupFeature.UseVisualStyleBackColor = true;
        this.cbxEnableBackupFeature.CheckedChanged += new EventHandler(this.cbxEnableBackupFeature_CheckedChanged);
        resources.ApplyResources(this, Localization.ResourceKeys.bY());
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.cbxEnableBackupFeature);
        this.Name = Localization.ResourceKeys.ga();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
