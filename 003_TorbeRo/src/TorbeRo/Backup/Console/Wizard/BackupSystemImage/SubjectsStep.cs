using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;
using TorbeRo.Wizard;

/// <summary>
/// System image wizard step: what the image holds, the whole machine (bare metal) or the system
/// state only. The step owns the Windows Server Backup session of the wizard and, once the choice
/// is made, starts listing in the background the volumes that can take such a backup, so the
/// target step (LocalDiskStep) finds the list pending or done.
/// </summary>
public class SubjectsStep : WizardStep
{
    private readonly RadioButton radioButton_bareMetal;
    private readonly RadioButton radioButton_systemState;

    private List<BackupSubjectBase> _backupSubjects;
    private FeatureInstaller _windowsBackup;
    private AsyncCompletionState _analysisHandle;

    public SubjectsStep()
    {
        Title = Resources.strSystemImageBackupNode;
        Description = string.Empty;

        radioButton_bareMetal = new RadioButton
        {
            Name = "radioButton_bareMetal",
            Text = Resources.strSystemImageBackupTypeBareMetal,
            AutoSize = true,
            Left = 20,
            Top = 20,
            Checked = true
        };
        radioButton_systemState = new RadioButton
        {
            Name = "radioButton_systemState",
            Text = Resources.strSystemImageBackupTypeSystemState,
            AutoSize = true,
            Left = 20,
            Top = 50
        };
        radioButton_bareMetal.CheckedChanged += OnSubjectChanged;
        radioButton_systemState.CheckedChanged += OnSubjectChanged;
        Controls.Add(radioButton_bareMetal);
        Controls.Add(radioButton_systemState);
    }

    /// <summary>The Windows Server Backup session, opened on first use.</summary>
    public FeatureInstaller GetWindowsBackup()
    {
        if (_windowsBackup == null)
            _windowsBackup = new FeatureInstaller();
        return _windowsBackup;
    }

    /// <summary>
    /// The background listing of the target volumes for the chosen subjects; started here when
    /// none is running for the current choice.
    /// </summary>
    internal AsyncCompletionState GetAnalysisHandle()
    {
        if (_analysisHandle == null)
        {
            var d = new FeatureInstaller.InstallerCallback(GetWindowsBackup().ListLocalDisks);
            var aRes = d.BeginInvoke(GetBackupSubjects(), null, null, null);
            _analysisHandle = new AsyncCompletionState(d, aRes);
        }
        return _analysisHandle;
    }

    /// <summary>The chosen subjects as the plan stores them (one element).</summary>
    public List<BackupSubjectBase> GetBackupSubjects()
    {
        var subjects = new List<BackupSubjectBase>(1);
        if (radioButton_systemState.Checked)
            subjects.Add(new BackupSubjectSystemStateCommunication());
        else
            subjects.Add(new BackupSubjectBareMetalCommunication());
        return subjects;
    }

    /// <summary>Stores the plan's subjects; RefreshSubjects shows them.</summary>
    public void SetBackupSubjects(List<BackupSubjectBase> value)
    {
        _backupSubjects = value;
    }

    /// <summary>Checks the choice that the stored subjects name (bare metal when none).</summary>
    public void RefreshSubjects()
    {
        bool systemState = _backupSubjects != null && _backupSubjects.Count > 0 &&
                           _backupSubjects[0] is BackupSubjectSystemState;
        radioButton_systemState.Checked = systemState;
        radioButton_bareMetal.Checked = !systemState;
    }

    public override string SummaryText
    {
        get
        {
            return radioButton_systemState.Checked
                       ? Resources.strSystemImageBackupTypeSystemState
                       : Resources.strSystemImageBackupTypeBareMetal;
        }
    }

    private void OnSubjectChanged(object sender, EventArgs e)
    {
        // Another choice needs another volume list: the next GetAnalysisHandle starts it.
        _analysisHandle = null;
        OnChanged();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && _windowsBackup != null)
        {
            _windowsBackup.Dispose();
            _windowsBackup = null;
        }
        base.Dispose(disposing);
    }
}
