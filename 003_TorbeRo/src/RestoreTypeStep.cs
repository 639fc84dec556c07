/*
 * A wizard step where the user chooses which versions a restore uses: the latest, a point in time
 * built from a date picker and a time picker, or manual. The radio buttons hold the choice.
 * GetRestoreType reads them, and PointInTime and SummaryText are derived from that result. Every
 * radio change, the show-all-versions checkbox and entering the page all call OnChanged. The
 * extra-options flag controls whether the checkbox is visible and whether RemoveOldVersions can be
 * true.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Engine.Plan;

public partial class RestoreTypeStep : WizardStep
{
    public RestoreTypeStep()
    {
        // This call is required by the Windows Form Designer.
        InitializeComponent();
        Title = Resources.strRestoreTypeTitle;
        Description = Resources.strRestoreTypeDescription;
    }

    private bool m_allowRestoreDeleted;
    public bool IsManualEnabled()
    {
        return rdbManual.Enabled;
    }

    public void SetManualEnabled(bool visible)
    {
        // When the checked manual option is being disabled, the selection first moves to latest
        // version, so a disabled button is never left checked.
        if (rdbManual.Checked)
        {
            if (!visible)
            {
                rdbLatestVersion.Checked = true;
            }
        }

        rdbManual.Enabled = visible;
        labelHintMSExchange.Enabled = visible;
    }

    /// <summary>
    /// Gets restore date.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Localizable(false)]
    public DateTime PointInTime
    {
        get
        {
            switch (GetRestoreType())
            {
                // Latest version, manual and any other type all give DateTime.MaxValue.
                case RestoreType.LatestVersion:
                    return DateTime.MaxValue;
                case RestoreType.Specific:
                    DateTime date = dtpSpecificDate.Value;
                    // Takes the day from the date picker and the time of day from the time picker.
                    // For example, the chosen day at midnight plus 14:30 gives that day at 14:30.
                    return date.Date + dtpSpecificTime.Value.TimeOfDay;
                default:
                    return DateTime.MaxValue;
            }
        }
        set
        {
            // Any value on or outside either bound is ignored and the pickers stay unchanged. This
            // means writing back the DateTime.MaxValue from the getter does nothing.
            if (dtpSpecificDate.MaxDate <= value)
                return;
            if (dtpSpecificDate.MinDate >= value)
                return;
            
            // Both pickers get the full value. The time picker uses Time format, so it shows only
            // the time of day.
            dtpSpecificDate.Value = dtpSpecificTime.Value = value;
        }
    }

    /// <summary>
    /// Gets restore type.
    /// </summary>
    public RestoreType GetRestoreType()
    {
        if (rdbLatestVersion.Checked) return RestoreType.LatestVersion;
        if (rdbManual.Checked) return RestoreType.Manual;
        // If neither of the other buttons is checked, the type is Specific.
        return RestoreType.Specific;
    }

    /// <summary>
    /// Sets restore type.
    /// </summary>
    public void SetRestoreType(RestoreType value)
    {
        // An unlisted value leaves the current selection as it is.
        switch (value)
        {
            case RestoreType.LatestVersion:
                rdbLatestVersion.Checked = true;
                break;
            case RestoreType.Specific:
                rdbSpecificDate.Checked = true;
                break;
            case RestoreType.Manual:
                rdbManual.Checked = true;
                break;
        }
    }

    public bool IsExtraOptionsVisible()
    {
        return m_allowRestoreDeleted;
    }

    public void SetExtraOptionsVisible(bool value)
    {
        m_allowRestoreDeleted = value;
        labelShowAllVersions.Visible = value;
        checkBoxShowAllVersions.Visible = value;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Localizable(false)]
    public bool RemoveOldVersions
    {
        get
        {
            // Hidden extra options always give false. Otherwise the result is the inverse of the
            // checkbox, so the default checked box gives false.
            if (!m_allowRestoreDeleted) return false;
            return !checkBoxShowAllVersions.Checked;
        }
        set
        {
            // The checkbox is written even while hidden, so the value shows once the options are
            // made visible.
            checkBoxShowAllVersions.Checked = !value;
        }
    }

    public override string SummaryText
    {
        get
        {
            string result = Resources.strRestoreType;
            switch (GetRestoreType())
            {
                case RestoreType.LatestVersion:
                    return result + Resources.strLatestVersion;
                case RestoreType.Specific:
                    return result + string.Format(Resources.strPointInTime, dtpSpecificDate.Value.ToShortDateString(), dtpSpecificTime.Value.ToShortTimeString());
                default:
                    return result + Resources.strRecurrenceTypeManual;
            }
        }
    }

    public override void OnPageEntered() {
        base.OnPageEntered();
        // Raised on entry so that listeners see the current choice without waiting for a user
        // edit.
        OnChanged();
    }
    private void rdbLatestVersion_CheckedChanged(object sender, EventArgs e)
    {
        // Shared by all three radio buttons, so it runs for the button that turned off as well as
        // the one that turned on.
        dtpSpecificDate.Enabled = dtpSpecificTime.Enabled = rdbSpecificDate.Checked;
        OnChanged();
    }
    private void checkBoxShowAllVersions_CheckedChanged(object sender, EventArgs e)
    {
        OnChanged();
    }

    /// <summary>Raised when the chosen restore type or its options change (the step's Changed).</summary>
    public event EventHandler RestoreTypeChanged { add { AddChangedHandler(value); } remove { RemoveChangedHandler(value); } }

    /// <summary>Whether the restore runs at once, without the restore limit; set from the edited plan.</summary>
    public bool IsRestoreNow { get; set; }

    public void SetRestoreNow(bool value)
    {
        IsRestoreNow = value;
    }
}
