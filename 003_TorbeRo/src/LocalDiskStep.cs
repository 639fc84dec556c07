/*
 * Lets a backup wizard step pick where intermediate backup data goes: a local volume from a combo
 * box or a share path typed or browsed into a text box. Local volumes are listed lazily by running
 * ListLocalDisks asynchronously behind a marquee progress dialog, the first time the list drops
 * down or the user moves on. A path set before that list exists is held in _initialPath and
 * matched once the list fills. When moving on with a local volume and a bare-metal subject, the
 * step computes the required space, compares it with the chosen volume, and can block leaving the
 * step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Backup.Console;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

public class LocalDiskStep : WizardStep
{
    /// <summary>
    /// Set only after a disk load finishes without cancel or error; later drop-downs skip
    /// reloading, and SetSelectedPath selects directly instead of stashing.
    /// </summary>
    bool _isInited;
    /// <summary>
    /// A path received before disks are listed; Shown shows it as the lone combo item, and
    /// LoadDisks selects the matching real entry and then clears it.
    /// </summary>
    string _initialPath;

    List<BackupSubjectBase> _backupSubjects;
    List<VolumeInfo> _disks;
    LocalDiskHolder _getDisksArgs;
    RequiredSpaceHolder _getRequiredSpaceArgs;

    private IContainer components;
    private RadioButton radioButton_local;
    private ComboBox comboBox_diskList;
    private RadioButton radioButton_share;
    private TextBox textBox_path;
    private Button button_browse;
    private LinkLabel linkLabel_NetworkCreds;

    long _requiredSpace;
    FeatureInstaller _sizeCalculator;
    /// <summary>
    /// The pending or finished ListLocalDisks call, shared by LoadDisks (which starts it) and
    /// GetDisksDoWork (which collects its result).
    /// </summary>
    AsyncCompletionState _analysisHandle;

    public LocalDiskStep()
    {
        InitializeComponent();

        Shown += BackupIntermediateStorageStep_Shown;
        AddCloseFromNextHandler(OnCancel);
    }

    /// <summary>
    /// A cancelled dialog throws only when throwOnCancel is set, so a cancelled drop-down quietly
    /// leaves the list as it was while leaving the step is blocked.
    /// </summary>
    private void LoadDisks(bool throwOnCancel)
    {
        using (var dlg = new ProgressForm())
        {
            dlg.Text = Resources.strAnalyzingVolumes;
            dlg.DoWork = GetDisksDoWork;

            dlg.SetProgressStyle(ProgressBarStyle.Marquee);
            dlg.ForceCancel = true;
            dlg.UpdateProgress(0, Resources.strRetrievingLocalHardDiskData);
            _getDisksArgs = new LocalDiskHolder();
            dlg.Argument = _getDisksArgs;

            // A new listing starts only when the last one was already collected, so the worker
            // below finds an uncompleted handle and blocks on EndInvoke for it.
            if (GetAnalysisHandle().IsCompleted())
            {
                var d = new FeatureInstaller.InstallerCallback(GetSizeCalculator().ListLocalDisks);
                var aRes = d.BeginInvoke(new List<BackupSubjectBase>(), null, null, null);
                SetAnalysisHandle(new AsyncCompletionState(d, aRes));
            }

            dlg.ShowProgress(this);

            if (dlg.Cancelled)
            {
                if (throwOnCancel)
                {
                    throw new OperationCanceledException();
                }
                return;
            }

            if (dlg.Error != null)
            {
                Log.ErrorWithException(GlobalStrings.strInfoTitle, dlg.Error);
                throw new Exception(dlg.Error.Message, dlg.Error);
            }

            // Set before the empty check, so a machine with no volumes is not queried again on
            // later drop-downs.
            _isInited = true;

            List<VolumeInfo> disks = _getDisksArgs.GetDisks();

            if (disks.Count == 0)
            {
                MessageBox.Show(WizardFrom, Resources.strNoLocalDisks, WizardFrom.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var diskNames = new List<string>();
            _disks = disks;

            foreach (var disk in disks)
            {
                diskNames.Add(disk.Name);
            }

            comboBox_diskList.Items.Clear();
            comboBox_diskList.Items.AddRange(diskNames.ToArray());

            // Matching is case-insensitive: a stashed "d:\" selects an item "D:\".
            if (!String.IsNullOrEmpty(_initialPath))
            {
                foreach (var item in comboBox_diskList.Items)
                {
                    if (String.Compare(item.ToString(), _initialPath, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        comboBox_diskList.SelectedItem = item;
                    }
                }
                _initialPath = null;
            }
        }
    }

    /// <summary>
    /// Runs on the progress dialog's worker; marking the handle completed before EndInvoke lets the
    /// next LoadDisks start a fresh query.
    /// </summary>
    private void GetDisksDoWork(object sender, DoWorkEventArgs e)
    {
        if (!GetAnalysisHandle().IsCompleted())
        {
            GetAnalysisHandle().SetCompleted(true);
            _getDisksArgs.SetDisks(GetAnalysisHandle().GetCallback().EndInvoke(GetAnalysisHandle().GetAsyncResult()));
            return;
        }

        // Reached only when the handle was already completed; it starts a new query and leaves the
        // holder's disk list unset.
        var d = new FeatureInstaller.InstallerCallback(GetSizeCalculator().ListLocalDisks);
        var aRes = d.BeginInvoke(new List<BackupSubjectBase>(), null, null, null);
        SetAnalysisHandle(new AsyncCompletionState(d, aRes));
    }

    private void GetRequiredSpaceDoWork(object sender, DoWorkEventArgs e)
    {
        // Reads the subjects given through SetBackupSubjects; the result reaches the UI thread
        // through the holder.
        _getRequiredSpaceArgs.SetRequiredSpace(GetSizeCalculator().GetRequiredSpace(_backupSubjects, null));
    }

    /// <summary>
    /// Unlike LoadDisks, cancelling here always throws OperationCanceledException, which OnCancel
    /// turns into staying on the step.
    /// </summary>
    private long CalculateRequiredSpace()
    {
        using (var dlg = new ProgressForm())
        {
            dlg.Text = Resources.strAnalyzingVolumes;
            dlg.DoWork = GetRequiredSpaceDoWork;

            dlg.SetProgressStyle(ProgressBarStyle.Marquee);
            dlg.ForceCancel = true;
            dlg.UpdateProgress(0, Resources.strRetrievingLocalHardDiskData);
            _getRequiredSpaceArgs = new RequiredSpaceHolder();
            dlg.Argument = _getRequiredSpaceArgs;

            dlg.ShowProgress(this);

            if (dlg.Cancelled)
            {
                throw new OperationCanceledException();
            }

            if (dlg.Error != null)
            {
                Log.ErrorWithException(GlobalStrings.strInfoTitle, dlg.Error);
                throw new Exception(dlg.Error.Message, dlg.Error);
            }
            return _getRequiredSpaceArgs.GetRequiredSpace();
        }
    }

    public override bool IsValid
    {
        get
        {
            // Local needs a selected volume (index -1 means none); share needs non-blank text, so
            // "   " is invalid.
            return radioButton_local.Checked ? comboBox_diskList.SelectedIndex != -1 :
                   textBox_path.Text.Trim().Length > 0 ;
        }
    }

    /// <summary>
    /// Zero until OnCancel has computed it for a bare-metal local backup.
    /// </summary>
    public long GetRequiredSpace()
    {
        return _requiredSpace;
    }

    private void SetRequiredSpace(long value)
    {
        _requiredSpace = value;
    }

    public FeatureInstaller GetSizeCalculator()
    {
        return _sizeCalculator;
    }

    public void SetSizeCalculator(FeatureInstaller value)
    {
        _sizeCalculator = value;
    }

    internal AsyncCompletionState GetAnalysisHandle()
    {
        return _analysisHandle;
    }

    internal void SetAnalysisHandle(AsyncCompletionState value)
    {
        _analysisHandle = value;
    }

    public WindowsBackupTargets GetBackupTarget()
    {
        return radioButton_local.Checked ? WindowsBackupTargets.Local : WindowsBackupTargets.Share;
    }

    public void SetBackupTarget(WindowsBackupTargets value)
    {
        if (value == WindowsBackupTargets.Local) 
            radioButton_local.Checked = true;
        else
            radioButton_share.Checked = true;
    }

    public string GetSelectedPath()
    {
        return radioButton_local.Checked ? comboBox_diskList.Text.Trim() :
               textBox_path.Text.Trim();
    }

    /// <summary>
    /// Must run after SetBackupTarget, since the radio state decides which control gets the value;
    /// IndexOf matches exactly, and an absent value selects nothing (-1).
    /// </summary>
    public void SetSelectedPath(string value)
    {
        if (radioButton_local.Checked)
        {
            if (_isInited)
            {
                if (!String.IsNullOrEmpty(value))
                    comboBox_diskList.SelectedIndex = comboBox_diskList.Items.IndexOf(value);
            }
            else
            {
                _initialPath = value;
            }
        }
        else
        {
            textBox_path.Text = value;
        }
    }

    public void SetBackupSubjects(List<BackupSubjectBase> value)
    {
        _backupSubjects = value;
    }

    public override string SummaryText
    {
        get
        {
            var summarySb = new StringBuilder();
            summarySb.AppendLine(Resources.strIntermediateStorageSummary);

            var type = GetBackupTarget();
            summarySb.Append(Logger.TabOffset);
            summarySb.AppendFormat(Resources.strIntermediateStorageTypeSummary, type == WindowsBackupTargets.Local ? Resources.strIntermediateStorageTypeDiskSummary : Resources.strIntermediateStorageTypeShareSummary);
            summarySb.AppendLine();

            summarySb.Append(Logger.TabOffset);
            summarySb.AppendFormat(Resources.strIntermediateStoragePathSummary, GetSelectedPath());
            summarySb.AppendLine();

            // The size line appears only when OnCancel has computed the space, i.e. bare-metal
            // with a local target.
            if (IsBareMetalBackup())
            {
                summarySb.Append(Logger.TabOffset);
                summarySb.AppendFormat(Resources.strEstimatedBackupSize, BackupTypeNames.BytesToString(GetRequiredSpace()));
                summarySb.AppendLine();
            }
            return summarySb.ToString();
        }
    }

    private bool IsBareMetalBackup()
    {
        // Requires SetBackupSubjects to have been called; a null list throws here.
        return _backupSubjects.Find(s => s is BackupSubjectBareMetal) != null && radioButton_local.Checked;
    }

    private void radioButton_local_CheckedChanged(object sender, EventArgs e)
    {
        OnChanged();
    }

    private void comboBox_diskList_SelectedValueChanged(object sender, EventArgs e)
    {
        OnChanged();
    }

    /// <summary>
    /// Loads volumes only on the first drop-down; with fewer than two fixed drives, for example
    /// just one, it shows the no-disks message and loads nothing.
    /// </summary>
    private void comboBox_diskList_DropDown(object sender, EventArgs e)
    {
        try
        {
            // ignores the dropdown list because its already inited
            if (_isInited) return;

            var drives = new List<DriveInfo>(DriveInfo.GetDrives());

            if (drives.FindAll(d => d.DriveType == DriveType.Fixed).Count < 2)
            {
                MessageBox.Show(WizardFrom, Resources.strNoLocalDisks, WizardFrom.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            
            LoadDisks(false);
        }
        catch (Exception ex)
        {
            Log.ErrorWithException(GlobalStrings.strInfoTitle, ex);
            ConsoleActions.ShowError(ex);
        }
    }

    /// <summary>
    /// Wired to radioButton_local's CheckedChanged, and also called from Shown to set the initial
    /// enabled state.
    /// </summary>
    private void radioButton_share_CheckedChanged(object sender, EventArgs e)
    {
        comboBox_diskList.Enabled = radioButton_local.Checked;
        textBox_path.Enabled = radioButton_share.Checked;
        button_browse.Enabled = radioButton_share.Checked;
        linkLabel_NetworkCreds.Enabled = radioButton_share.Checked;
        OnChanged();
    }

    private void BackupIntermediateStorageStep_Shown(object sender, EventArgs e)
    {
        radioButton_share_CheckedChanged(null, null);
        // Shows the stashed path as the only item so the selection is visible before any volume
        // query runs.
        if (!string.IsNullOrEmpty(_initialPath) && radioButton_local.Checked)
        {
            comboBox_diskList.Items.Clear();
            comboBox_diskList.Items.Add(_initialPath);
            comboBox_diskList.SelectedIndex = 0;
        }
    }

    private void button_browse_Click(object sender, EventArgs e)
    {
        try
        {
            var browseLocalHost = new PathPickerDialog();
            browseLocalHost.SetInitalPath(textBox_path.Text.Trim());
            if (browseLocalHost.DoModal() == DialogResult.OK)
            {
                textBox_path.Text = browseLocalHost.Path;
            }
        }
        catch (Exception ex)
        {
            Log.ErrorWithException(GlobalStrings.strInformation, ex);
            ConsoleActions.ShowError(ex);
        }
    }

    private void linkLabel_NetworkCreds_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        using (var fm = new NetworkCredsDialog())
        {
            fm.ShowDialog(this);
        }
    }


    /// <summary>
    /// Runs when the user leaves the step forward; any exception or refusal sets e.Cancel so the
    /// wizard stays put. Share targets skip all checks.
    /// </summary>
    private void OnCancel(CancelEventArgs e)
    {
        try
        {
            if (!radioButton_local.Checked)
                return;
            
            if (!_isInited)
            {
                // Throws on cancel so an unlisted local target cannot be accepted.
                LoadDisks(true);
            }

            if (!IsBareMetalBackup())
                return;

            SetRequiredSpace(CalculateRequiredSpace());

            // Finds the selected volume among the loaded ones by case-insensitive name.
            var drive = _disks.Find(d => String.Compare(d.Name, (string)comboBox_diskList.SelectedItem, StringComparison.InvariantCultureIgnoreCase) == 0);

            var driveUsedSpace = FeatureInstaller.GetBackupTargetUsedSpace(drive.Name, drive.Label);

            // Example: required 50 GB against 40 GB reported for the drive gives an OK/Cancel
            // warning; OK proceeds, Cancel keeps the step open.
            if ((driveUsedSpace < GetRequiredSpace()))
            {
                var dr = MessageBox.Show(
                    string.Format(Resources.strNotEnoughFreeSpace, BackupTypeNames.BytesToString(GetRequiredSpace()),
                                  BackupTypeNames.BytesToString(driveUsedSpace)), WizardFrom.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                if(dr != DialogResult.OK)
                    e.Cancel = true;
            }
        }
        catch (OperationCanceledException ex)
        {
            e.Cancel = true;
            Log.ErrorWithException(GlobalStrings.strInfoTitle, ex);
        }
        catch (Exception ex)
        {
            e.Cancel = true;
            Log.ErrorWithException(GlobalStrings.strInfoTitle, ex);
            ConsoleActions.ShowError(ex);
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

    /// <summary>
    /// The local radio starts checked, so the disk combo is the default target; text edits and
    /// combo selections call OnChanged to refresh validity.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new ComponentResourceManager(typeof(LocalDiskStep));
        radioButton_local = new RadioButton();
        comboBox_diskList = new ComboBox();
        radioButton_share = new RadioButton();
        textBox_path = new TextBox();
        button_browse = new Button();
        linkLabel_NetworkCreds = new LinkLabel();
        SuspendLayout();
        // 
        // radioButton_local
        // 
        resources.ApplyResources(radioButton_local, "radioButton_local");
        radioButton_local.Checked = true;
        radioButton_local.Name = "radioButton_local";
        radioButton_local.TabStop = true;
        radioButton_local.UseVisualStyleBackColor = true;
        radioButton_local.CheckedChanged += radioButton_share_CheckedChanged;
        // 
        // comboBox_diskList
        // 
        comboBox_diskList.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBox_diskList.FormattingEnabled = true;
        resources.ApplyResources(comboBox_diskList, "comboBox_diskList");
        comboBox_diskList.Name = "comboBox_diskList";
        comboBox_diskList.DropDown += comboBox_diskList_DropDown;
        comboBox_diskList.SelectedIndexChanged += comboBox_diskList_SelectedValueChanged;
        // 
        // radioButton_share
        // 
        resources.ApplyResources(radioButton_share, "radioButton_share");
        radioButton_share.Name = "radioButton_share";
        radioButton_share.UseVisualStyleBackColor = true;
        // 
        // textBox_path
        // 
        resources.ApplyResources(textBox_path, "textBox_path");
        textBox_path.Name = "textBox_path";
        textBox_path.TextChanged += radioButton_local_CheckedChanged;
        // 
        // button_browse
        // 
        resources.ApplyResources(button_browse, "button_browse");
        button_browse.Name = "button_browse";
        button_browse.UseVisualStyleBackColor = true;
        button_browse.Click += button_browse_Click;
        // 
        // linkLabel_NetworkCreds
        // 
        resources.ApplyResources(linkLabel_NetworkCreds, "linkLabel_NetworkCreds");
        linkLabel_NetworkCreds.Name = "linkLabel_NetworkCreds";
        linkLabel_NetworkCreds.TabStop = true;
        linkLabel_NetworkCreds.LinkClicked += linkLabel_NetworkCreds_LinkClicked;
        // 
        // LocalDiskStep
        // 
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(linkLabel_NetworkCreds);
        Controls.Add(button_browse);
        Controls.Add(textBox_path);
        Controls.Add(radioButton_share);
        Controls.Add(comboBox_diskList);
        Controls.Add(radioButton_local);
        Name = "LocalDiskStep";
        ResumeLayout(false);
        PerformLayout();
    }


    #region Classes Helpers
    /// <summary>
    /// Passed as the progress dialog's Argument: the worker stores the volume list, and LoadDisks
    /// reads it after the dialog closes.
    /// </summary>
    private class LocalDiskHolder
    {
        private List<VolumeInfo> _disks;

        public List<VolumeInfo> GetDisks()
        {
            return _disks;
        }

        public void SetDisks(List<VolumeInfo> value)
        {
            _disks = value;
        }
    }

    /// <summary>
    /// Carries the worker's computed byte count back to CalculateRequiredSpace after the dialog
    /// closes.
    /// </summary>
    private class RequiredSpaceHolder
    {
        private long _requiredSpace;

        public long GetRequiredSpace()
        {
            return _requiredSpace;
        }

        public void SetRequiredSpace(long value)
        {
            _requiredSpace = value;
        }
    }
    #endregion
}
