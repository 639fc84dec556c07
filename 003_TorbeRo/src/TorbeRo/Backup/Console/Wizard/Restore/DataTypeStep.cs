/*
 * Lets the user pick which kind of data to restore, offering six radio buttons keyed by
 * RestorePlanType in one dictionary. The constructor fills that map and makes the bare-metal,
 * system-state, MSSQL and VMware options visible according to FeatureFlags. The Allow* setters
 * enable or disable options through EnableRadioButton, which moves the selection to Files when the
 * checked option is being disabled. TypeOfData reads back the one checked button. When setting it,
 * disabled choices fall back to a related type and then to Files, so the result depends on any
 * Allow* values set before it.
 */
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Wizard;

namespace TorbeRo.Backup.Console.Wizard.Restore
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Base;

    /// <summary>
    /// Restore data type step
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class DataTypeStep : WizardStep
    {
        /// <summary>
        /// Type of the data.
        /// </summary>
        /// <value>
        /// The type data.
        /// </value>
        public RestorePlanType TypeOfData
        {
            get
            {
                // Single throws if no button or more than one button in the map is checked. All
                // six share one panel, so WinForms keeps at most one checked, and rdbFiles starts
                // checked.
                return m_radioButtons.Single(a => a.Value.Checked).Key;
            }

            set
            {
                // Each case prefers the requested button, then its sibling type, then Files. For
                // example, SystemState with system state disabled but bare metal enabled ends up
                // selecting BareMetal.
                switch (value)
                {
                    case RestorePlanType.BareMetal:
                        {
                            if (rdbBareMetal.Enabled)
                                rdbBareMetal.Checked = true;
                            else if (rdbSystemState.Enabled)
                                rdbSystemState.Checked = true;
                            else
                                rdbFiles.Checked = true;
                            break;
                        }

                    case RestorePlanType.SystemState:
                        {
                            if (rdbSystemState.Enabled)
                                rdbSystemState.Checked = true;
                            else if (rdbBareMetal.Enabled)
                                rdbBareMetal.Checked = true;
                            else
                                rdbFiles.Checked = true;
                            break;
                        }

                    // MSSQLDatabase and MSSQLBackupFiles fall back to each other because
                    // AllowMSSQL always enables or disables them as a pair.
                    case RestorePlanType.MSSQLDatabase:
                        {
                            if (rdbMSSQLDatabase.Enabled)
                                rdbMSSQLDatabase.Checked = true;
                            else if (rdbMSSQLBackupFiles.Enabled)
                                rdbMSSQLBackupFiles.Checked = true;
                            else
                                rdbFiles.Checked = true;
                            break;
                        }

                    case RestorePlanType.MSSQLBackupFiles:
                        {
                            if (rdbMSSQLBackupFiles.Enabled)
                                rdbMSSQLBackupFiles.Checked = true;
                            else if (rdbMSSQLDatabase.Enabled)
                                rdbMSSQLDatabase.Checked = true;
                            else
                                rdbFiles.Checked = true;

                            break;
                        }

                    // VMware has no sibling type, so a disabled VMware choice falls straight back
                    // to Files.
                    case RestorePlanType.VMware:
                        if (rdbVMwareMachine.Enabled)
                            rdbVMwareMachine.Checked = true;
                        else
                            rdbFiles.Checked = true;

                        break;

                        default:
                        // This covers Files and any other type that needs no enablement check. The
                        // indexer throws KeyNotFoundException for a type that was never added to
                        // the map.
                        m_radioButtons[value].Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the allow bare metal.
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow bare metal]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowBareMetal
        {
            set
            {
                EnableRadioButton(RestorePlanType.BareMetal, value);
            }
        }

        /// <summary>
        /// Sets a value indicating whether [allow system state].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow system state]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowSystemState
        {
            set
            {
                EnableRadioButton(RestorePlanType.SystemState, value);
            }
        }

        /// <summary>
        /// Sets a value indicating whether [allow mssql].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow mssql]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowMSSQL
        {
            set
            {
                // One flag controls both MSSQL restore kinds together.
                EnableRadioButton(RestorePlanType.MSSQLDatabase, value);
                EnableRadioButton(RestorePlanType.MSSQLBackupFiles, value);
            }
        }


        /// <summary>
        /// Sets a value indicating whether [allow vmware].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow vmware]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowVMware
        {
            set
            {
                EnableRadioButton(RestorePlanType.VMware, value);
            }
        }

        /// <summary>
        /// Maps full backup type on a correct radio button.
        /// </summary>
        private readonly Dictionary<RestorePlanType, RadioButton> m_radioButtons;

		/// <summary>
		/// Initializes a new instance of the DataTypeStep class.
		/// </summary>
		public DataTypeStep()
		{
			InitializeComponent();
            // Every type is added whether or not its feature flag holds, so the Allow* setters and
            // the TypeOfData setter can index any of the six types. Adding a type twice would
            // throw ArgumentException.
            m_radioButtons = new Dictionary<RestorePlanType, RadioButton>();
            m_radioButtons.Add(RestorePlanType.Files, rdbFiles);
            m_radioButtons.Add(RestorePlanType.BareMetal, rdbBareMetal);
            m_radioButtons.Add(RestorePlanType.SystemState, rdbSystemState);

            // Only visibility depends on the flag here. Enabled state is controlled separately
            // through the Allow* setters.
            if (FeatureFlags.IsWindows())
            {
                rdbBareMetal.Visible = true;
                lblBareMetalDescription.Visible = true;

                rdbSystemState.Visible = true;
                lblSystemStateDescription.Visible = true;
            }

            m_radioButtons.Add(RestorePlanType.MSSQLDatabase, rdbMSSQLDatabase);
            m_radioButtons.Add(RestorePlanType.MSSQLBackupFiles, rdbMSSQLBackupFiles);

            if (FeatureFlags.IsInstalledMSSQL())
            {
                rdbMSSQLDatabase.Visible = true;
                lblMSSQLDatabaseDescription.Visible = true;

                rdbMSSQLBackupFiles.Visible = true;
                lblMSSQLBackupFilesDescription.Visible = true;
            }

            m_radioButtons.Add(RestorePlanType.VMware, rdbVMwareMachine);

            if (FeatureFlags.IsVMwareAvailable())
            {
                rdbVMwareMachine.Visible = true;
                lblVMwareMachineDescription.Visible = true;
            }
        }

        /// <summary>
        /// Enables the radio buttons.
        /// </summary>
        /// <param name="typeOfData">Type of the data.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        private void EnableRadioButton(RestorePlanType typeOfData, bool enable)
        {
            // Throws KeyNotFoundException if the type was not registered in the constructor.
            var radioButton = m_radioButtons[typeOfData];
            if (enable)
            {
                radioButton.Enabled = true;
            }
            else
            {
                // The selection moves to Files before the button is disabled. Otherwise a disabled
                // button could stay checked, and TypeOfData would still return its type.
                if (radioButton.Checked)
                    rdbFiles.Checked = true;

                radioButton.Enabled = false;
            }
        }
	}
}
