/*
 * Shows the wizard page where the user picks which files a backup plan includes, and maps its
 * checkboxes, pickers and counters to plan values and back. Each public property reads the
 * controls when the wizard collects settings, and its setter loads a stored value into them,
 * checking or unchecking the option's checkbox as it goes. Several values use a sentinel for
 * "off": DateTime.MinValue for the date limit, long.MaxValue for the size limit and 0 for the day
 * count. SummaryText builds a text version of the same state, and IsValid plus OnChanged keep the
 * wizard informed while the user edits.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    /// <summary>
    /// Specify files for backup wizard step: choose different filters for backup.
    /// </summary>
    public class FilesForBackup : TorbeRo.Wizard.WizardStep
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkDontBackupSystemFiles;
        private TorbeRo.Backup.Console.Controls.SpecifyFileTypes specifyFileTypes;
        private TorbeRo.Backup.Console.Controls.FilterTextBox maskSkipFolders;
        private CheckBox chkSkipFolders;
        private Label lblTime;
        /// <summary>
        /// Holds only the time of day for the date limit; its date part is ignored when the limit
        /// is read.
        /// </summary>
        private DateTimePicker dtpSpecificTime;
        /// <summary>
        /// Holds only the day for the date limit; its time part is ignored when the limit is read.
        /// </summary>
        private DateTimePicker dtpDate;
        private CheckBox cbBackupOnlyAfter;
        private Label lblBackupOnlyAfter;
        private CheckBox chkBackupEmptyFolders;
        private CheckBox checkMaxSize;
        /// <summary>
        /// Counts megabytes, not bytes; MaxFileSize converts with a factor of 1024 * 1024.
        /// </summary>
        private NumericUpDown upDownMaxSize;
        private Label lblMB;
        private CheckBox chkBackupAfterDays;
        private NumericUpDown numBackupAfterDays;
        private Label lblBackupAfterDays;
        private Label lblBackupAfterDaysDescription;

        #region Selected filter
        /// <summary>
        /// Get or set filters for file selection.
        /// </summary>
        public FilesFilter Filter
        {
            get
            {
                // The checkbox asks "don't back up", so its checked state is negated to give
                // IncludeSystemAndHidden.
                var res = specifyFileTypes.Filter;
                res.IncludeSystemAndHidden = !this.chkDontBackupSystemFiles.Checked;
                return res; 
            }
            set
            {
                specifyFileTypes.Filter = value;
                chkDontBackupSystemFiles.Checked = !value.IncludeSystemAndHidden;
            }
        }
        #endregion

        #region Selected skip folders
        /// <summary>
        /// Get or set skip folders for file selection.
        /// </summary>
        public List<string> SkipFolders
        {
            get
            {
                // Disabled or unchecked both mean no folders are skipped, whatever text the box
                // still holds.
                if (!chkSkipFolders.Checked || !chkSkipFolders.Enabled)
                    return new List<string>();

                return this.maskSkipFolders.Items;
            }
            set
            {
                // A non-empty list turns the option on. Null or an empty list turns it off and
                // clears the box, so reading SkipFolders back gives an empty list.
                if (value != null && value.Count > 0)
                {
                    this.chkSkipFolders.Checked = true;
                    this.maskSkipFolders.Items = value;
                }
                else
                {
                    this.chkSkipFolders.Checked = false;
                    this.maskSkipFolders.Items = new List<string>();
                }
            }
        }
        #endregion

		#region Empty Folders
		/// <summary>
		/// Is empty folders backup requested.
		/// </summary>
		public bool BackupEmptyFolders
		{
			get { return chkBackupEmptyFolders.Checked; }
			set { chkBackupEmptyFolders.Checked = value; }
		}
		#endregion

        #region Only New Files Backup
        private DateTime BackupOnlyAfter
        {
            get
            {
				DateTime date = dtpDate.Value;
				// Keeps hours and minutes only, so seconds are dropped. For example, day D with
				// time 14:35:50 gives D at 14:35:00 local time.
				return date.Date.AddSeconds(dtpSpecificTime.Value.TimeOfDay.Hours * 3600 + dtpSpecificTime.Value.TimeOfDay.Minutes * 60);
			}
        }

        public DateTime BackupOnlyAfterUTC
        {
            get
            {
				if (cbBackupOnlyAfter.Checked)
				{
					// ToUniversalTime treats a value not marked UTC as local time, so the local
					// choice becomes UTC for the plan.
					return BackupOnlyAfter.ToUniversalTime();
				}
				else
				{
					return DateTime.MinValue;
				}
            }
            set
            {
                cbBackupOnlyAfter.Checked = (value != DateTime.MinValue);
                
                // With no limit, both pickers show the current time, so ticking the box later
                // starts from now instead of from an old value.
                if (value == DateTime.MinValue)
                {
                    dtpDate.Value = DateTime.Now;
                    dtpSpecificTime.Value = DateTime.Now;
                }
                else
                {
                    // Both pickers get the same local value. The getter takes the date from one
                    // and the time from the other, so a stored value round-trips apart from its
                    // seconds.
                    dtpDate.Value = value.ToLocalTime();
                    dtpSpecificTime.Value = value.ToLocalTime();
                }
            }
        }
        #endregion

        #region Backup after days generation
        /// <summary>
        /// Return number of day from which backup starts
        /// </summary>
        public Int32 BackupAfterDays
        {
            get
            {
                if (chkBackupAfterDays.Checked)
                {
                    return (Int32)numBackupAfterDays.Value;
                }

                // 0 means the option is off; the setter treats any value below 1 the same way.
                return 0;
            }
            set
            {
                if (value < 1)
                {
                    // The counter keeps its previous number, so ticking the box again shows that
                    // number.
                    this.chkBackupAfterDays.Checked = false;
                }
                else
                {
                    this.chkBackupAfterDays.Checked = true;
                    decimal intValue = value;
                    // The value is clamped into the counter's range so that setting it cannot
                    // throw. For example, with a range of 1 to 100, 250 stores 100.
                    intValue = Math.Max(this.numBackupAfterDays.Minimum, intValue);
                    intValue = Math.Min(this.numBackupAfterDays.Maximum, intValue);
                    this.numBackupAfterDays.Value = intValue;
                }
            }
        }
        #endregion

        #region Summary Text
        /// <summary>
        /// gets description of selected options for Summary page
        /// </summary>
        public override string SummaryText
        {
            get
            {
                var summary = Resources.strFileFilter + Environment.NewLine + Localization.ResourceKeys.C();

                // Exclude lists what to skip, All needs no list, and every other filter type is
                // worded as the list of files to back up.
                switch (specifyFileTypes.Filter.FilterType)
                {
                    case FilterTypes.All:
                        {
                            summary += Resources.strBackupAllFiles;
                            if (chkDontBackupSystemFiles.Checked)
                                summary += Resources.strBackupAllFilesExceptSystem;
                            break;
                        }
                    case FilterTypes.Exclude:
                        {
                            summary += Resources.strDoNotBackupFiles + BackupTypeNames.FormatFilters(specifyFileTypes.Filter.Filters);
                            if (chkDontBackupSystemFiles.Checked)
                                summary += Environment.NewLine + Localization.ResourceKeys.C() + Resources.strDoNotBackupSystemFiles;
                            break;
                        }
                    default:
                        {
                            summary += Resources.strBackupFiles + BackupTypeNames.FormatFilters(specifyFileTypes.Filter.Filters);
                            if (chkDontBackupSystemFiles.Checked)
                                summary += Environment.NewLine + Localization.ResourceKeys.C() + Resources.strDoNotBackupSystemFiles;
                            break;
                        }
                }
                if (chkBackupAfterDays.Checked)
                {
                    summary += Environment.NewLine + Localization.ResourceKeys.C() + String.Format(Resources.strBackupAfterDaysSummaryText, BackupAfterDays);
                }
                if (cbBackupOnlyAfter.Checked)
                {
                    summary += Environment.NewLine + Localization.ResourceKeys.C() + String.Format(Resources.strBackupOnlyAfterSummaryText, BackupOnlyAfter);
                }
                if (checkMaxSize.Checked)
                {
                    // The counter is in MB, so it is turned into bytes before formatting. For
                    // example, 5 becomes 5242880.
                    summary += Environment.NewLine + Localization.ResourceKeys.C() + String.Format(Resources.strDoNotBackupFilesLargerThan, BackupTypeNames.FormatSize( (long)this.upDownMaxSize.Value* 1024 * 1024));
                }
                if (chkBackupEmptyFolders.Checked)
                {
                    // Unlike the other detail lines, this one gets no ResourceKeys.C() prefix.
                    summary += Environment.NewLine + Resources.strSummaryBackupEmptyFolders;
                }
                // The folder line appears only when the option is on and the box has text.
                if (chkSkipFolders.Checked && !String.IsNullOrEmpty(maskSkipFolders.Text))
                {
                    summary += Environment.NewLine + Resources.strSkipFoldersSummary + Environment.NewLine + Localization.ResourceKeys.C() + maskSkipFolders.Text;
                }

                return summary;
            }
        }
        #endregion

        #region Max File Size

        public long MaxFileSize 
        {
            get
            {
                if (checkMaxSize.Checked)
                    return (long)this.upDownMaxSize.Value * 1024 * 1024; // set value when checked

                // long.MaxValue means no size limit. The largest counter value, 8·2^40 − 1 MB, is
                // 2^63 − 2^20 bytes, so a real limit never equals this sentinel.
                return long.MaxValue;  // To show it is specific value
            }
            set
            {
                // The counter keeps its old number when the limit is off, so ticking the box
                // restores it.
                if (value == long.MaxValue)
                {
                    checkMaxSize.Checked = false;
                    return;
                }

                checkMaxSize.Checked = true;
                // Integer division truncates. For example, 1500000 bytes loads as 1 MB, so a limit
                // that is not a whole number of MB changes on a round trip.
                this.upDownMaxSize.Value = (value / (1024 * 1024));  // convert to MB
            }
        }
        #endregion

        /// <summary>
        /// Is "Dont backup system and hidden files" option should be visible.
        /// </summary>
        [System.ComponentModel.Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowDontBackupSystemAndHidden
        {
            // Hiding the checkbox does not clear it, so Filter still reports its checked state.
            set { this.chkDontBackupSystemFiles.Visible = value; }
        }

        #region WizardStep overrides
        public override bool IsValid
        {
            get
            {
                // A skip-folders option that is on but holds only blanks blocks the step. Unlike
                // the SkipFolders getter, this check ignores Enabled.
                if (this.chkSkipFolders.Checked && string.IsNullOrEmpty(this.maskSkipFolders.Text.Trim()))
                    return false;

                return specifyFileTypes.IsValid;
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// InitializeComponent must run first because it creates every control that the lines below
        /// and the properties touch.
        /// </summary>
        public FilesForBackup()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            base.Title = Resources.strFilesForBackupTitle;
            base.Description = Resources.strFilesForBackupDescription;

            // This runs after InitializeComponent, so it replaces the maximum set there.
            this.upDownMaxSize.Maximum = (decimal)1024 * 1024 * 1024 * 1024 * 8 - 1; // just under 8 EB, in MB
        }
        #endregion

		/// <summary>
		/// Updates UI with current connection specific properties.
		/// </summary>
		/// <param name="connection"></param>
		public void ApplyConnectionCapabilities(BaseConnection connection)
		{
			// A null connection leaves visibility unchanged. Hiding the checkbox does not uncheck
			// it, so BackupEmptyFolders still returns its state.
			if (connection != null)
			{
				this.chkBackupEmptyFolders.Visible = connection.IsSupportBackupEmptyFolders;
			}
		}


        #region Control events
        /// <summary>
        /// Handles changes in a child control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileTypesPanel_ValueChanged(object sender, EventArgs e)
        {
            // Only the controls that IsValid reads raise OnChanged; the date, size and day
            // handlers below only enable or disable their inputs.
            OnChanged();
        }

        /// <summary>
        /// Updates skip folders panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void chkSkipFolders_CheckedChanged(object sender, EventArgs e)
        {
            // SkipFolders tests chkSkipFolders.Enabled, not this box's Enabled state.
            maskSkipFolders.Enabled = this.chkSkipFolders.Checked;
            OnChanged();
        }

        /// <summary>
        /// Handles changes in a child control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void maskSkipFolders_ValueChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        /// <summary>
        /// Enables or disables backup files modified since
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbBackupOnlyAfter_CheckedChanged(object sender, EventArgs e)
        {
            dtpDate.Enabled = cbBackupOnlyAfter.Checked;
            dtpSpecificTime.Enabled = cbBackupOnlyAfter.Checked;
        }

        /// <summary>
        /// Enables or disables maxFileSize
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBackupMax_CheckedChanged(object sender, EventArgs e)
        {
            this.upDownMaxSize.Enabled = checkMaxSize.Checked;
        }

        /// <summary>
        /// Enables or disables chkBackupAfterDays
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkBackupAfterDays_CheckedChanged(object sender, EventArgs e)
        {
            this.numBackupAfterDays.Enabled = chkBackupAfterDays.Checked;
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Creates the controls, loads each one's layout and text from resources by its name key,
        /// and wires the handlers above. BeginInit and SuspendLayout hold back initialization and
        /// layout until every property is set, and the matching EndInit and ResumeLayout calls at
        /// the end release them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilesForBackup));
            this.chkDontBackupSystemFiles = new System.Windows.Forms.CheckBox();
            this.specifyFileTypes = new TorbeRo.Backup.Console.Controls.SpecifyFileTypes();
            this.maskSkipFolders = new TorbeRo.Backup.Console.Controls.FilterTextBox();
            this.chkSkipFolders = new System.Windows.Forms.CheckBox();
            this.lblTime = new System.Windows.Forms.Label();
            this.dtpSpecificTime = new System.Windows.Forms.DateTimePicker();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.cbBackupOnlyAfter = new System.Windows.Forms.CheckBox();
            this.lblBackupOnlyAfter = new System.Windows.Forms.Label();
            this.chkBackupEmptyFolders = new System.Windows.Forms.CheckBox();
            this.checkMaxSize = new System.Windows.Forms.CheckBox();
            this.upDownMaxSize = new System.Windows.Forms.NumericUpDown();
            this.lblMB = new System.Windows.Forms.Label();
            this.chkBackupAfterDays = new System.Windows.Forms.CheckBox();
            this.numBackupAfterDays = new System.Windows.Forms.NumericUpDown();
            this.lblBackupAfterDays = new System.Windows.Forms.Label();
            this.lblBackupAfterDaysDescription = new System.Windows.Forms.Label();
            this.upDownMaxSize.BeginInit();
            this.numBackupAfterDays.BeginInit();
            this.SuspendLayout();
            // 
            // chkDontBackupSystemFiles
            // 
            resources.ApplyResources(this.chkDontBackupSystemFiles, Localization.ResourceKeys.pu());
            this.chkDontBackupSystemFiles.Name = Localization.ResourceKeys.pu();
            this.chkDontBackupSystemFiles.UseVisualStyleBackColor = true;
            // 
            // specifyFileTypes
            // 
            resources.ApplyResources(this.specifyFileTypes, Localization.ResourceKeys.fO());
            this.specifyFileTypes.IncludeExcludeVisible = true;
            this.specifyFileTypes.Name = Localization.ResourceKeys.fO();
            this.specifyFileTypes.ShowDontSpecifyRadioButton = false;
            this.specifyFileTypes.AddValueChanged(new System.EventHandler(this.fileTypesPanel_ValueChanged));
            // 
            // maskSkipFolders
            // 
            resources.ApplyResources(this.maskSkipFolders, Localization.ResourceKeys.pV());
            this.maskSkipFolders.Name = Localization.ResourceKeys.pV();
            this.maskSkipFolders.AddValueChanged(new System.EventHandler(this.maskSkipFolders_ValueChanged));
            // 
            // chkSkipFolders
            // 
            resources.ApplyResources(this.chkSkipFolders, Localization.ResourceKeys.pv());
            this.chkSkipFolders.Name = Localization.ResourceKeys.pv();
            this.chkSkipFolders.UseVisualStyleBackColor = true;
            this.chkSkipFolders.CheckedChanged += new System.EventHandler(this.chkSkipFolders_CheckedChanged);
            // 
            // lblTime
            // 
            resources.ApplyResources(this.lblTime, Localization.ResourceKeys.In());
            this.lblTime.BackColor = System.Drawing.Color.Transparent;
            this.lblTime.Name = Localization.ResourceKeys.In();
            // 
            // dtpSpecificTime
            // 
            resources.ApplyResources(this.dtpSpecificTime, Localization.ResourceKeys.pW());
            this.dtpSpecificTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpSpecificTime.Name = Localization.ResourceKeys.pW();
            this.dtpSpecificTime.ShowUpDown = true;
            // 
            // dtpDate
            // 
            resources.ApplyResources(this.dtpDate, Localization.ResourceKeys.pw());
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDate.Name = Localization.ResourceKeys.pw();
            // 
            // cbBackupOnlyAfter
            // 
            resources.ApplyResources(this.cbBackupOnlyAfter, Localization.ResourceKeys.pX());
            this.cbBackupOnlyAfter.Name = Localization.ResourceKeys.pX();
            this.cbBackupOnlyAfter.UseVisualStyleBackColor = true;
            this.cbBackupOnlyAfter.CheckedChanged += new System.EventHandler(this.cbBackupOnlyAfter_CheckedChanged);
            // 
            // lblBackupOnlyAfter
            // 
            resources.ApplyResources(this.lblBackupOnlyAfter, Localization.ResourceKeys.px());
            this.lblBackupOnlyAfter.Name = Localization.ResourceKeys.px();
            // 
            // chkBackupEmptyFolders
            // 
            resources.ApplyResources(this.chkBackupEmptyFolders, Localization.ResourceKeys.pY());
            this.chkBackupEmptyFolders.Name = Localization.ResourceKeys.pY();
            this.chkBackupEmptyFolders.UseVisualStyleBackColor = true;
            // 
            // checkMaxSize
            // 
            resources.ApplyResources(this.checkMaxSize, Localization.ResourceKeys.py());
            this.checkMaxSize.Name = Localization.ResourceKeys.py();
            this.checkMaxSize.UseVisualStyleBackColor = true;
            this.checkMaxSize.CheckedChanged += new System.EventHandler(this.checkBackupMax_CheckedChanged);
            // 
            // upDownMaxSize
            // 
            resources.ApplyResources(this.upDownMaxSize, Localization.ResourceKeys.pZ());
            this.upDownMaxSize.Maximum = new decimal(new int[] {
            -402653185,
            -1613725636,
            54210108,
            0});
            this.upDownMaxSize.Name = Localization.ResourceKeys.pZ();
            this.upDownMaxSize.Value = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            // 
            // lblMB
            // 
            resources.ApplyResources(this.lblMB, Localization.ResourceKeys.HA());
            this.lblMB.Name = Localization.ResourceKeys.HA();
            // 
            // chkBackupAfterDays
            // 
            resources.ApplyResources(this.chkBackupAfterDays, Localization.ResourceKeys.pz());
            this.chkBackupAfterDays.Name = Localization.ResourceKeys.pz();
            this.chkBackupAfterDays.UseVisualStyleBackColor = true;
            this.chkBackupAfterDays.CheckedChanged += new System.EventHandler(this.chkBackupAfterDays_CheckedChanged);
            // 
            // numBackupAfterDays
            // 
            resources.ApplyResources(this.numBackupAfterDays, Localization.ResourceKeys.QA());
            this.numBackupAfterDays.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.numBackupAfterDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numBackupAfterDays.Name = Localization.ResourceKeys.QA();
            this.numBackupAfterDays.Value = new decimal(new int[] {
            14,
            0,
            0,
            0});
            // 
            // lblBackupAfterDays
            // 
            resources.ApplyResources(this.lblBackupAfterDays, Localization.ResourceKeys.Qa());
            this.lblBackupAfterDays.Name = Localization.ResourceKeys.Qa();
            // 
            // lblBackupAfterDaysDescription
            // 
            resources.ApplyResources(this.lblBackupAfterDaysDescription, Localization.ResourceKeys.QB());
            this.lblBackupAfterDaysDescription.Name = Localization.ResourceKeys.QB();
            // 
            // FilesForBackup
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblBackupAfterDaysDescription);
            this.Controls.Add(this.lblBackupAfterDays);
            this.Controls.Add(this.numBackupAfterDays);
            this.Controls.Add(this.chkBackupAfterDays);
            this.Controls.Add(this.lblMB);
            this.Controls.Add(this.upDownMaxSize);
            this.Controls.Add(this.checkMaxSize);
            this.Controls.Add(this.chkBackupEmptyFolders);
            this.Controls.Add(this.dtpDate);
            this.Controls.Add(this.lblBackupOnlyAfter);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.dtpSpecificTime);
            this.Controls.Add(this.cbBackupOnlyAfter);
            this.Controls.Add(this.chkSkipFolders);
            this.Controls.Add(this.maskSkipFolders);
            this.Controls.Add(this.specifyFileTypes);
            this.Controls.Add(this.chkDontBackupSystemFiles);
            this.Name = Localization.ResourceKeys.Qb();
            this.upDownMaxSize.EndInit();
            this.numBackupAfterDays.EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
