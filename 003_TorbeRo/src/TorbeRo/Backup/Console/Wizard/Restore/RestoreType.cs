/*
 * Wizard step where the user picks a restore mode: the latest version, a point in time built from
 * separate date and time pickers, or a manual choice. All three radio buttons share one
 * CheckedChanged handler, which enables the pickers only for point in time and raises OnChanged.
 * Type, PointInTime and SummaryText read the radio and picker state directly.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Wizard.Restore
{
    public partial class RestoreType : WizardStep
    {
        public DateTime PointInTime
        {
            get
            {
                // Takes the date part of dtDate and the time of day of dtTime; for example, day D
                // in the date picker and 14:30 in the time picker give D at 14:30. Every other
                // mode gives DateTime.MinValue.
                if (rdbPointInTime.Checked)
                {
                    DateTime dt = dtDate.Value;
                    return dt.Date + dtTime.Value.TimeOfDay;
                }
                return DateTime.MinValue;
            }
            // The same value goes into both pickers, which reject values before their 1900 minimum
            // date.
            set { dtDate.Value = value; dtTime.Value = value; }
        }

        public RestoreTypeEnum Type
        {
            get
            {
                if (rdbLatestVersion.Checked) return RestoreTypeEnum.LatestVersion;
                if (rdbManually.Checked) return RestoreTypeEnum.Manually;
                // Point in time is the fallback when neither of the other radios is checked.
                return RestoreTypeEnum.PointInTime;
            }
            set
            {
                // Enum values not listed here leave the current selection unchanged.
                switch (value)
                {
                    case RestoreTypeEnum.LatestVersion:
                        rdbLatestVersion.Checked = true;
                        break;
                    case RestoreTypeEnum.PointInTime:
                        rdbPointInTime.Checked = true;
                        break;
                    case RestoreTypeEnum.Manually:
                        rdbManually.Checked = true;
                        break;
                }
            }
        }

        public override string SummaryText
        {
            get
            {
                string text = Resources.strRestoreType;
                switch (Type)
                {
                    case RestoreTypeEnum.LatestVersion:
                        return text + Resources.strLatestVersion;
                    case RestoreTypeEnum.PointInTime:
                        // Formats the picker values directly, not through PointInTime.
                        return text + string.Format(Resources.strPointInTime, dtDate.Value.ToShortDateString(), dtTime.Value.ToShortTimeString());
                    default:
                        return text + Resources.strRecurrenceTypeManual;
                }
            }
        }

        public RestoreType()
        {
            InitializeComponent();

            Title = Resources.strRestoreTypeTitle;
            Description = Resources.strRestoreTypeDescription;
        }

        public override void SetDefaultValues()
        {
            base.SetDefaultValues();
            OnChanged();
        }

        private void OnRecurrenceTypeChanged(object sender, EventArgs e)
        {
            // Switching modes fires CheckedChanged on both the old and the new radio, so this runs
            // twice per switch.
            dtDate.Enabled = dtTime.Enabled = rdbPointInTime.Checked;
            OnChanged();
        }
    }
}
