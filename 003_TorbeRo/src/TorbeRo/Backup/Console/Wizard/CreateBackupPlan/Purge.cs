/*
 * A wizard step for purge settings. The user chooses default purge rules or custom ones edited in
 * a PurgeOptions control, and can separately turn on deletion of files after a number of days.
 * Properties let the caller seed and read these values, and IsSimpleMode, ShowDeleteFilesOption
 * and IsCloudBackup hide or disable parts of the page. The warning about not keeping the last
 * version is recomputed from either the custom values or the EngineSettings defaults. SummaryText
 * builds the wizard summary from the same controls, and subclasses reach lblPurging,
 * purgeOptionsPanel and purgeOptions as protected fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Wizard;
using TorbeRo.Backup.Engine.Utils;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
	public class Purge : TorbeRo.Wizard.WizardStep
	{
		#region Private members

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.RadioButton rbUseDefaults;
		private System.Windows.Forms.RadioButton rbCustom;
		private System.Windows.Forms.LinkLabel lnkUseDefaults;
		private TorbeRo.Shared.Controls.WarningPrompt warningPrompt;
        private System.Windows.Forms.CheckBox chkDeleteFiles;
        protected System.Windows.Forms.Label lblPurging;
		private System.Windows.Forms.NumericUpDown udNumberOfDaysToDelete;
        private System.Windows.Forms.Label lblDeleteFilesPeriod;
        private System.Windows.Forms.Label lblDeleteFilesPeriod2;
		protected System.Windows.Forms.Panel purgeOptionsPanel;
		protected TorbeRo.Backup.Console.Controls.PurgeOptions purgeOptions;
	    private TorbeRo.Shared.Controls.WarningPrompt warningDoNotKeepLastVersion;
		#endregion

		#region Public properties

		/// <summary>
		/// Write-only. Simple mode disables the whole default/custom panel, and SummaryText then
		/// prints a not-allowed line instead of purge rules.
		/// </summary>
		public bool IsSimpleMode
		{
			set 
			{
				purgeOptionsPanel.Enabled = !value;
            }
		}

		/// <summary>
		/// DefaultValue is designer metadata only; the starting value comes from the
		/// m_showDeleteFilesOption initializer. The stored flag gates the delete-files line in
		/// SummaryText.
		/// </summary>
		[DefaultValue(true)]
        public bool ShowDeleteFilesOption
		{
			set
			{
                this.m_showDeleteFilesOption = value;
				chkDeleteFiles.Visible = value;
                this.lblDeleteFilesPeriod.Visible = value;
                this.lblDeleteFilesPeriod2.Visible = value;
				udNumberOfDaysToDelete.Visible = value;
			}
		}

		public bool UseDefaults
		{
			get
			{
				return rbUseDefaults.Checked;
			}
			set
			{
				// Both buttons are set explicitly, so passing false checks rbCustom. A change to
				// rbCustom fires rbCustom_CheckedChanged, which enables purgeOptions and refreshes
				// the warning.
				rbUseDefaults.Checked = value;
                rbCustom.Checked = !value;
            }
		}

		public int NumberOfVersions
		{
			get { return purgeOptions.NumberOfVersions; }
			set { purgeOptions.NumberOfVersions = value; }
		}

		public TimeSpan RetentionTime
		{
			get { return purgeOptions.RetentionTime; }
			set { purgeOptions.RetentionTime = value;  }
		}

        public bool RetentionDeleteLastVersion
        {
            get { return purgeOptions.RetentionDeleteLastVersion; }
            set { purgeOptions.RetentionDeleteLastVersion = value; }
        }

		public bool DeleteFiles
		{
			get
			{
				return chkDeleteFiles.Checked;
			}
			set
			{
				chkDeleteFiles.Checked = value;
			}
		}

        /// <summary>
        /// Delete all the files that have been deleted locally and through this amount of days
        /// passed
        /// </summary>
		public int DeleteFilesAfter
		{
			get
			{
				// NumericUpDown holds a decimal, and the cast drops any fraction.
				return (int)udNumberOfDaysToDelete.Value;
			}
			set
			{
				// NumericUpDown throws ArgumentOutOfRangeException for values outside its Minimum
				// and Maximum.
				udNumberOfDaysToDelete.Value = value;
			}
		}

		public bool IsCloudBackup
		{
			set
			{
		        // Only true has an effect. False returns at once and does not make the
		        // delete-files controls visible again.
		        if (!value)
					return;

                chkDeleteFiles.Visible = false;
                this.lblDeleteFilesPeriod.Visible = false;
				udNumberOfDaysToDelete.Visible = false;
                this.lblDeleteFilesPeriod2.Visible = false;

                chkDeleteFiles.Text = Properties.Resources.strPurgeStepChkDeleteFilesText;
                warningPrompt.WarningText =
                    Properties.Resources.strPurgeStepWarningPromptText;
			}
		}
		#endregion

		#region implementation of WizardStep members

		public override string SummaryText
		{
			get 
			{
                string res = Properties.Resources.strPurgeOptions + Environment.NewLine;

                // The panel's Enabled state is the one IsSimpleMode sets.
                if (purgeOptionsPanel.Enabled)
                {
				    if (rbUseDefaults.Checked)
				    {
                        res +=
                            Tab() + Properties.Resources.strDefaultPurgeOptions +
                            Environment.NewLine;
					}
					else
					{
				    
					    // Zero and MaxValue both mean no age limit. Any other retention prints the
					    // age number and unit that purgeOptions reports.
					    if (purgeOptions.RetentionTime == TimeSpan.Zero ||
					        purgeOptions.RetentionTime == TimeSpan.MaxValue)
					    {
                            res += Tab() + Properties.Resources.strNeverPurgeVersions + Environment.NewLine;
                        }
					    else
					    {
                            res += Tab() + String.Format(Properties.Resources.strPurgeVersionsOlderThan,
                                purgeOptions.FileVersionAgeNum, purgeOptions.FileVersionAge) + Environment.NewLine;
					    }                    

					    // Int32.MaxValue marks keep-all, and InitializeComponent seeds
					    // purgeOptions with that value.
					    if (purgeOptions.NumberOfVersions == Int32.MaxValue)
						{
						    res += Tab() + Properties.Resources.strKeepAllVersions + Environment.NewLine;
						}
						else
						{
                            res += Tab() + String.Format(Properties.Resources.strKeepOnlyNVersions, purgeOptions.NumberOfVersions) + Environment.NewLine;
                        }
				    }
                }
                else
                {
                    res += Tab() + Properties.Resources.strDoesntAllowedForSimpleMode +
                    Environment.NewLine;
				}

				// Gated by the flag stored by ShowDeleteFilesOption and by the checkbox state, not
				// by the checkbox's visibility.
				if (m_showDeleteFilesOption && chkDeleteFiles.Checked)
				{
                    res += Tab() +
                        String.Format(Properties.Resources.strDeleteFilesThatHaveBeenDeletedLocally, DeleteFilesAfter);					
				}

			    // Trim removes the trailing newline left by the last appended line.
			    return res.Trim();
			}

        }
		#endregion

		#region Other private members

		/// <summary>
		/// The backing value for ShowDeleteFilesOption, whose property has no getter.
		/// </summary>
		private bool m_showDeleteFilesOption = true;
        
		#endregion

		#region Constructors

		/// <summary>
		/// Title and Description are set after InitializeComponent, and a subclass constructor runs
		/// after this one.
		/// </summary>
		public Purge()
		{
			InitializeComponent();
			this.Title =  Properties.Resources.strPurgeTitle;
			this.Description =  Properties.Resources.strPurgeDescription;
		}
        
		#endregion

		#region Event handlers

		private void rbCustom_CheckedChanged(object sender, EventArgs e)
		{
			// Custom values can be edited only while rbCustom is checked. The warning is
			// re-evaluated because its source switches between purgeOptions and the engine
			// defaults.
			purgeOptions.Enabled = rbCustom.Checked;
            PurgeOptions_VersionChanged(this, EventArgs.Empty);
		}

		private void lnkUseDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            // Opens the options dialog modally, showing only its purge tab; nothing from the
            // dialog is read back here.
            Dialogs.Options dlg1 = new TorbeRo.Backup.Console.Dialogs.Options();
            dlg1.ShowOnlyTab(TorbeRo.Backup.Console.Dialogs.Options.TabKind.Purge);
            dlg1.ShowDialog(this);
        }

		private void chkDeleteFiles_CheckedChanged(object sender, EventArgs e)
		{
			warningPrompt.Visible = chkDeleteFiles.Checked;
            // The days controls are enabled and disabled, not hidden, so the number stays visible
            // while the box is unchecked.
            this.lblDeleteFilesPeriod.Enabled = this.lblDeleteFilesPeriod2.Enabled = udNumberOfDaysToDelete.Enabled = chkDeleteFiles.Checked;
		}

        private void PurgeOptions_VersionChanged(object sender, EventArgs e)
        {
            // MaxValue means no warning. A threshold is taken only when the active source both
            // deletes the last version and has a finite retention. For example, custom rules with
            // RetentionDeleteLastVersion true and 7 days give a 7-day threshold.
            TimeSpan warningThresholdTime = TimeSpan.MaxValue;
            if (!rbUseDefaults.Checked)
            {
                if (purgeOptions.RetentionDeleteLastVersion && purgeOptions.RetentionTime != TimeSpan.MaxValue)
                    warningThresholdTime = purgeOptions.RetentionTime;
            }
            else
            {
                // The defaults are read from EngineSettings.Instance at each call, so they reflect
                // the current engine settings.
                if (TorbeRo.Backup.Engine.EngineSettings.Instance.DefaultRetentionDeleteLastVersion &&
                    TorbeRo.Backup.Engine.EngineSettings.Instance.DefaultRetentionTime != TimeSpan.MaxValue)
                    warningThresholdTime = TorbeRo.Backup.Engine.EngineSettings.Instance.DefaultRetentionTime;
            }

            if (warningThresholdTime == TimeSpan.MaxValue)
            {
                warningDoNotKeepLastVersion.Visible = false;
                return;
            }
            
            // TotalDays is a double, so a 36-hour retention is shown as 1.5.
            this.warningDoNotKeepLastVersion.WarningText = 
                string.Format(Properties.Resources.strWarningDoNotKeepLastVersion,
                    warningThresholdTime.TotalDays);
            warningDoNotKeepLastVersion.Visible = true;
        }


		#endregion

		#region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Purge));
		    this.purgeOptions = new TorbeRo.Backup.Console.Controls.PurgeOptions();
		    this.rbUseDefaults = new System.Windows.Forms.RadioButton();
		    this.rbCustom = new System.Windows.Forms.RadioButton();
		    this.lnkUseDefaults = new System.Windows.Forms.LinkLabel();
		    this.warningPrompt = new TorbeRo.Shared.Controls.WarningPrompt();
		    this.chkDeleteFiles = new System.Windows.Forms.CheckBox();
		    this.lblPurging = new System.Windows.Forms.Label();
			this.udNumberOfDaysToDelete = new System.Windows.Forms.NumericUpDown();
            this.lblDeleteFilesPeriod2 = new System.Windows.Forms.Label();
            this.lblDeleteFilesPeriod = new System.Windows.Forms.Label();
		    this.purgeOptionsPanel = new System.Windows.Forms.Panel();
		    this.warningDoNotKeepLastVersion = new TorbeRo.Shared.Controls.WarningPrompt();
			this.purgeOptionsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udNumberOfDaysToDelete)).BeginInit();
			this.SuspendLayout();
		    // 
		    // purgeOptions
		    // 
		    resources.ApplyResources(this.purgeOptions, "purgeOptions");
		    this.purgeOptions.FileVersionAgeLabelText = Properties.Resources.strPurgeStepFileVersionAgeLabelText;
		    this.purgeOptions.Name = "purgeOptions";
		    this.purgeOptions.NumberOfVersions = 2147483647;
		    this.purgeOptions.NumberOfVersionsCheckBoxText = Properties.Resources.strPurgeStepResourceString;
		    this.purgeOptions.RetentionDeleteLastVersion = false;
		    this.purgeOptions.RetentionTime = System.TimeSpan.Parse(Properties.Resources.strPurgeStepTimeSpanParseString);
		    this.purgeOptions.VersionChanged += this.PurgeOptions_VersionChanged;
		    // 
		    // rbUseDefaults
		    // 
		    resources.ApplyResources(this.rbUseDefaults, "rbUseDefaults");
		    this.rbUseDefaults.Checked = true;
		    this.rbUseDefaults.Name = "rbUseDefaults";
		    this.rbUseDefaults.TabStop = true;
		    this.rbUseDefaults.UseVisualStyleBackColor = true;
		    // 
		    // rbCustom
		    // 
		    resources.ApplyResources(this.rbCustom, "rbCustom");
		    this.rbCustom.Name = "rbCustom";
		    this.rbCustom.UseVisualStyleBackColor = true;
		    this.rbCustom.CheckedChanged += this.rbCustom_CheckedChanged;
		    // 
		    // lnkUseDefaults
		    // 
		    resources.ApplyResources(this.lnkUseDefaults, "lnkUseDefaults");
		    this.lnkUseDefaults.Name = "lnkUseDefaults";
		    this.lnkUseDefaults.TabStop = true;
		    this.lnkUseDefaults.UseCompatibleTextRendering = true;
		    this.lnkUseDefaults.LinkClicked += this.lnkUseDefaults_LinkClicked;
		    // 
		    // warningPrompt
		    // 
		    resources.ApplyResources(this.warningPrompt, "warningPrompt");
		    this.warningPrompt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
		    this.warningPrompt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		    this.warningPrompt.Image = ((System.Drawing.Image)(resources.GetObject(Properties.Resources.strPurgeStepImageResourceGetObjectName)));
		    this.warningPrompt.Name = "warningPrompt";
		    // 
		    // chkDeleteFiles
		    // 
		    resources.ApplyResources(this.chkDeleteFiles, "chkDeleteFiles");
		    this.chkDeleteFiles.Name = "chkDeleteFiles";
		    this.chkDeleteFiles.UseVisualStyleBackColor = true;
		    this.chkDeleteFiles.CheckedChanged += this.chkDeleteFiles_CheckedChanged;
		    // 
		    // lblPurging
		    // 
		    resources.ApplyResources(this.lblPurging, "lblPurging");
		    this.lblPurging.Name = "lblPurging";
		    // 
		    // purgeOptionsPanel
		    // 
		    resources.ApplyResources(this.purgeOptionsPanel, "purgeOptionsPanel");
		    this.purgeOptionsPanel.Controls.Add(this.rbUseDefaults);
		    this.purgeOptionsPanel.Controls.Add(this.purgeOptions);
		    this.purgeOptionsPanel.Controls.Add(this.rbCustom);
		    this.purgeOptionsPanel.Controls.Add(this.lnkUseDefaults);
		    this.purgeOptionsPanel.Name = "purgeOptionsPanel";
		    // 
		    // udNumberOfDaysToDelete
		    // 
		    resources.ApplyResources(this.udNumberOfDaysToDelete, "udNumberOfDaysToDelete");
		    System.Windows.Forms.NumericUpDown udNumberOfDaysToDelete = this.udNumberOfDaysToDelete;
		    int[] udNumberOfDaysToDelete_bits = new int[1];
		    udNumberOfDaysToDelete_bits[0] = 2147483647;
		    int[] udNumberOfDaysToDelete_bits1 = new int[4];
		    udNumberOfDaysToDelete_bits1[0] = udNumberOfDaysToDelete_bits[0];
		    udNumberOfDaysToDelete.Maximum = new decimal(udNumberOfDaysToDelete_bits1);
		    this.udNumberOfDaysToDelete.Name = "udNumberOfDaysToDelete";
		    System.Windows.Forms.NumericUpDown udNumberOfDaysToDelete1 = this.udNumberOfDaysToDelete;
		    int[] udNumberOfDaysToDelete_bits2 = new int[1];
		    udNumberOfDaysToDelete_bits2[0] = 3;
		    int[] udNumberOfDaysToDelete_bits3 = new int[4];
		    udNumberOfDaysToDelete_bits3[0] = udNumberOfDaysToDelete_bits2[0];
		    udNumberOfDaysToDelete1.Value = new decimal(udNumberOfDaysToDelete_bits3);
		    // 
		    // lblDeleteFilesPeriod
		    // 
		    resources.ApplyResources(this.lblDeleteFilesPeriod, "lblDeleteFilesPeriod");
		    this.lblDeleteFilesPeriod.BackColor = System.Drawing.Color.Transparent;
		    this.lblDeleteFilesPeriod.Name = "lblDeleteFilesPeriod";
		    // 
		    // lblDeleteFilesPeriod2
		    // 
		    resources.ApplyResources(this.lblDeleteFilesPeriod2, "lblDeleteFilesPeriod2");
		    this.lblDeleteFilesPeriod2.Name = "lblDeleteFilesPeriod2";
		    // 
		    // warningDoNotKeepLastVersion
		    // 
		    resources.ApplyResources(this.warningDoNotKeepLastVersion, "warningDoNotKeepLastVersion");
		    this.warningDoNotKeepLastVersion.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
		    this.warningDoNotKeepLastVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		    this.warningDoNotKeepLastVersion.Image = ((System.Drawing.Image)(resources.GetObject(Properties.Resources.strPurgeStepImageResourceGetObjectName1)));
		    this.warningDoNotKeepLastVersion.Name = "warningDoNotKeepLastVersion";
		    // 
		    // Purge
		    // 
		    resources.ApplyResources(this, "$this");
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.Controls.Add(this.warningDoNotKeepLastVersion);
		    this.Controls.Add(this.udNumberOfDaysToDelete);
		    this.Controls.Add(this.lblDeleteFilesPeriod2);
		    this.Controls.Add(this.lblDeleteFilesPeriod);
		    this.Controls.Add(this.purgeOptionsPanel);
		    this.Controls.Add(this.lblPurging);
		    this.Controls.Add(this.chkDeleteFiles);
		    this.Controls.Add(this.warningPrompt);
		    this.Name = Properties.Resources.strPurgeStepName1;
		    this.purgeOptionsPanel.ResumeLayout(false);
		    this.purgeOptionsPanel.PerformLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.udNumberOfDaysToDelete)).EndInit();
		    this.ResumeLayout(false);
		    this.PerformLayout();
		}
        #endregion

		/// <summary>The indent of a summary line.</summary>
		private static string Tab() => Constants.SummaryPadding;
    }
}
