/*
 * Wizard page for the full backup schedule: an on/off box, a recurring-options dialog, a
 * differential-size condition and a stop-after limit. All of them edit one shared ScheduleSettings
 * object, which is swapped in by SetSchedule and handed back by GetSchedule. The checkbox and
 * stop-after handlers write into that object as the user works. The Set methods detach their
 * handlers while loading values. Without that, loading would raise OnChanged and, for the
 * checkbox, open the recurring dialog.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;

public class FullBackupScheduleStep : WizardStep
{
    /// <summary>
    /// Shared with the recurring-options dialog, which gets this same instance. SetSchedule
    /// replaces it with the caller's object.
    /// </summary>
    private ScheduleSettings m_scheduleSettings = new ScheduleSettings();
    // Indent of one summary line under its heading, as the other steps' summaries use.
    private const string summaryText_Bullet = "\t";

    public FullBackupScheduleStep()
    {
        InitializeComponent();

        Title = Resources.strFullBackupScheduleTitle;
        Description = Resources.strFullBackupScheduleDescription;
    }

    public ScheduleSettings GetSchedule()
    {
        // The checkbox is the source of truth for Enabled, so it is copied in before the object is
        // returned.
        m_scheduleSettings.Enabled = chkEnabled.Checked;
        return m_scheduleSettings;
    }

    public void SetSchedule(ScheduleSettings value)
    {
        m_scheduleSettings = value;
        // Detached so that loading a schedule does not raise OnChanged, and does not open the
        // recurring-options dialog when the loaded schedule is enabled.
        chkEnabled.CheckedChanged -= chkEnabled_CheckedChanged;
        m_ucStopAfter.Changed -= StopAfter_Changed;

        chkEnabled.Checked = value.Enabled;
        m_ucStopAfter.StopAfter = value.StopAfter ;

        chkEnabled.CheckedChanged += chkEnabled_CheckedChanged;
        m_ucStopAfter.Changed += StopAfter_Changed;

        // Runs after the checkbox is set, so the dependent controls match the loaded Enabled
        // state.
        EnableSchdeule();
        txtScheduled.Text = value.ToString();
    }

    public bool GetDifferentialEnabled()
    {
        return m_chkUseDifferential.Checked;
    }

    public void SetDifferentialEnabled(bool value)
    {
        m_chkUseDifferential.CheckedChanged -= m_chkUseDifferential_CheckedChanged;
        // Unhooked the same way as in SetSchedule. EnableSchdeule is called afterwards by hand,
        // because the handler that would have done it did not run.
        m_chkUseDifferential.Checked = value;
        m_chkUseDifferential.CheckedChanged += m_chkUseDifferential_CheckedChanged;

        EnableSchdeule();
    }

    public int GetDifferentialSize()
    {
        // NumericUpDown.Value is a decimal; the cast drops any fraction.
        return (int)m_nudDifferentalSize.Value;
    }

    public void SetDifferentialSize(int value)
    {
        // Values outside the control's Minimum and Maximum throw ArgumentOutOfRangeException. The
        // ValueChanged handler stays attached, so a new value raises OnChanged.
        m_nudDifferentalSize.Value = value;
    }

    private void llbtnRecurringOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        RecuringOptions();
    }

    private void RecuringOptions()
    {
        ScheduleRecuringOptions dlgRecuringOption = new ScheduleRecuringOptions();

        dlgRecuringOption.Schedule = m_scheduleSettings;

        // The dialog edits m_scheduleSettings itself. OnChanged is raised only on OK, but the text
        // is refreshed on either result.
        if (dlgRecuringOption.ShowDialog(this) == DialogResult.OK)
        {
            OnChanged();
        }
        txtScheduled.Text = m_scheduleSettings.ToString();
    }

    private void EnableSchdeule()
    {
        bool enabled = chkEnabled.Checked;
        llbtnRecurringOptions.Enabled = enabled;
        // The differential controls follow their own checkbox, not chkEnabled.
        m_nudDifferentalSize.Enabled = m_chkUseDifferential.Checked;
        m_lblText.Enabled = m_chkUseDifferential.Checked;
        m_ucStopAfter.Enabled = enabled;
    }

    private void chkEnabled_CheckedChanged(object sender, EventArgs e)
    {
        EnableSchdeule();
        m_scheduleSettings.Enabled = chkEnabled.Checked;
        txtScheduled.Text = m_scheduleSettings.ToString();
        OnChanged();
        // Turning the schedule on opens the recurring-options dialog straight away. That is why
        // SetSchedule detaches this handler.
        if (chkEnabled.Checked)
        {
            RecuringOptions();
        }
    }

    private void m_chkUseDifferential_CheckedChanged(object sender, EventArgs e)
    {
        EnableSchdeule();
        OnChanged();
    }

    private void m_nudDifferentalSize_ValueChanged(object sender, EventArgs e)
    {
        OnChanged();
    }

    private void StopAfter_Changed(object sender, EventArgs e)
    {
        OnChanged();
        // Copies the control's value into the shared settings so that GetSchedule returns it.
        m_scheduleSettings.StopAfter = m_ucStopAfter.StopAfter;
    }

    public override string SummaryText
    {
        get
        {
            // Reads the settings' Enabled flag, which the checkbox handler and GetSchedule keep in
            // step with the checkbox.
            if (!m_scheduleSettings.Enabled)
                return Resources.strSummaryFullBackupIsNotScheduled;
            var res = new StringBuilder();
            res.AppendLine(Resources.strSummaryFullBackupSchedule);
            res.Append(summaryText_Bullet);
            res.Append(txtScheduled.Text);
            if (m_chkUseDifferential.Checked)
            {
                res.AppendLine();
                res.Append(summaryText_Bullet);
                res.AppendFormat(Resources.strSummaryFullBackupDifferentialSizeCondition, m_nudDifferentalSize.Value);
            }
            // TimeSpan.MaxValue counts as no stop limit and adds no line. For example, with the
            // schedule enabled, differential on and no limit, the result is a heading, a tabbed
            // schedule line and a tabbed size-condition line.
            if (m_ucStopAfter.StopAfter != TimeSpan.MaxValue)
            {
                res.AppendLine();
                res.Append(summaryText_Bullet);
                res.AppendFormat(Resources.strStopThePlan, m_ucStopAfter.StopAfter);
            }
            return res.ToString();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Designer

    /// <summary>
    /// Attaches the handlers that SetSchedule and SetDifferentialEnabled detach and reattach, so
    /// those pairs must match the subscriptions made here.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FullBackupScheduleStep));
        this.m_lblText = new System.Windows.Forms.Label();
        this.m_nudDifferentalSize = new System.Windows.Forms.NumericUpDown();
        this.llbtnRecurringOptions = new System.Windows.Forms.LinkLabel();
        this.noteControl = new TorbeRo.Backup.Console.Controls.NoteControl();
        this.txtScheduled = new System.Windows.Forms.TextBox();
        this.m_chkUseDifferential = new System.Windows.Forms.CheckBox();
        this.chkEnabled = new System.Windows.Forms.CheckBox();
        this.m_ucStopAfter = new TorbeRo.Backup.Console.Controls.Schedule.StopAfterControl();
        ((System.ComponentModel.ISupportInitialize)(this.m_nudDifferentalSize)).BeginInit();
        this.SuspendLayout();
        // 
        // m_lblText
        // 
        resources.ApplyResources(this.m_lblText, "m_lblText");
        this.m_lblText.Name = "m_lblText";
        // 
        // m_nudDifferentalSize
        // 
        resources.ApplyResources(this.m_nudDifferentalSize, "m_nudDifferentalSize");
        this.m_nudDifferentalSize.Name = "m_nudDifferentalSize";
        this.m_nudDifferentalSize.ValueChanged += new System.EventHandler(this.m_nudDifferentalSize_ValueChanged);
        // 
        // llbtnRecurringOptions
        // 
        resources.ApplyResources(this.llbtnRecurringOptions, "llbtnRecurringOptions");
        this.llbtnRecurringOptions.Name = "llbtnRecurringOptions";
        this.llbtnRecurringOptions.TabStop = true;
        this.llbtnRecurringOptions.UseCompatibleTextRendering = true;
        this.llbtnRecurringOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbtnRecurringOptions_LinkClicked);
        // 
        // noteControl
        // 
        this.noteControl.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(this.noteControl, "noteControl");
        this.noteControl.Name = "noteControl";
        this.noteControl.TabStop = false;
        // 
        // txtScheduled
        // 
        resources.ApplyResources(this.txtScheduled, "txtScheduled");
        this.txtScheduled.Name = "txtScheduled";
        this.txtScheduled.ReadOnly = true;
        // 
        // m_chkUseDifferential
        // 
        resources.ApplyResources(this.m_chkUseDifferential, "m_chkUseDifferential");
        this.m_chkUseDifferential.Name = "m_chkUseDifferential";
        this.m_chkUseDifferential.UseVisualStyleBackColor = true;
        this.m_chkUseDifferential.CheckedChanged += new System.EventHandler(this.m_chkUseDifferential_CheckedChanged);
        // 
        // chkEnabled
        // 
        resources.ApplyResources(this.chkEnabled, "chkEnabled");
        this.chkEnabled.Name = "chkEnabled";
        this.chkEnabled.UseVisualStyleBackColor = true;
        this.chkEnabled.CheckedChanged += new System.EventHandler(this.chkEnabled_CheckedChanged);
        // 
        // m_ucStopAfter
        // 
        resources.ApplyResources(this.m_ucStopAfter, "m_ucStopAfter");
        this.m_ucStopAfter.Name = "m_ucStopAfter";
        this.m_ucStopAfter.StopAfter = System.TimeSpan.Parse("00:00:00");
        this.m_ucStopAfter.Changed += new System.EventHandler(this.StopAfter_Changed);
        // 
        // FullBackupSchedule
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.m_lblText);
        this.Controls.Add(this.m_nudDifferentalSize);
        this.Controls.Add(this.llbtnRecurringOptions);
        this.Controls.Add(this.noteControl);
        this.Controls.Add(this.txtScheduled);
        this.Controls.Add(this.m_chkUseDifferential);
        this.Controls.Add(this.chkEnabled);
        this.Controls.Add(this.m_ucStopAfter);
        this.Name = "FullBackupSchedule";
        ((System.ComponentModel.ISupportInitialize)(this.m_nudDifferentalSize)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    /// <summary>
    /// Filled in by InitializeComponent; the Dispose override releases it when it is not null.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private Label m_lblText;
    private NumericUpDown m_nudDifferentalSize;
    private LinkLabel llbtnRecurringOptions;
    private CheckBox m_chkUseDifferential;
    private TorbeRo.Backup.Console.Controls.NoteControl noteControl;
    private TextBox txtScheduled;
    private CheckBox chkEnabled;
    private TorbeRo.Backup.Console.Controls.Schedule.StopAfterControl m_ucStopAfter;
}
