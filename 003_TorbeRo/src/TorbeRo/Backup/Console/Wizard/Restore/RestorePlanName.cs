/*
 * Adapts the plan-name wizard step for restores by adding a choice between a one-off run and a
 * saved plan. The radio buttons decide both what PlanName returns and which inherited name and
 * cloud-save controls are enabled. SummaryText reports the choice for the wizard summary.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Backup.Console.Properties;

using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
namespace TorbeRo.Backup.Console.Wizard.Restore
{
    [Obfuscation(Feature = "Apply to member RestorePlanName.{of all classes, fields with type IComponent or subtype thereof}: renaming")]
    [Obfuscation(Feature = "Apply to member RestorePlanName.{of all classes, class StepSummary, constructor StepSummary.StepSummary}: rename")]
    [Obfuscation(Feature = "Apply to member RestorePlanName.{of all classes, method StepSummary.AddSummary}: rename, renaming")]
    public class RestorePlanName : PlanNameStep
    {
        private IContainer components;
        /// <summary>
        /// Checked by default in InitializeComponent, so a fresh page starts in run-once mode.
        /// </summary>
        private RadioButton rdbRunRestoreOnce;
        private Label lblRunRestoreOnceDescription;
        private RadioButton rdbSaveRestorePlan;
        private Label lblSaveRestorePlanDescription;

        #region Properties

        public bool IsRunRestoreOnce
        {
            get
            {
                return rdbRunRestoreOnce.Checked;
            }
            set
            {
                // The two radio buttons share a parent, so checking one clears the other; false
                // therefore selects the save-plan option.
                if( value )
                    rdbRunRestoreOnce.Checked = true;
                else
                    rdbSaveRestorePlan.Checked = true;
            }
        }

        public override string PlanName
        {
            get
            {
                // A run-once restore ignores the typed name and formats m_planNameFormatString
                // with the current time, so each read can yield a different name.
                if( IsRunRestoreOnce )
                    return string.Format( this.m_planNameFormatString, DateTime.Now );
                else
                    return base.PlanName;
            }
            set
            {
                base.PlanName = value;
            }
        }

        public override string SummaryText
        {
            get
            {
                if( this.IsRunRestoreOnce )
                {
                    return Resources.strRunRestoreOnce;
                }

                string retValue = string.Format( Resources.strBackupPlanName, PlanName );
                // Cloud saving adds a second, tab-indented line under the plan name.
                if( this.SavePlanInCloud )
                    retValue += Environment.NewLine + "\t" + Resources.summaryText_SaveRestorePlanConfiguraionToTheCloud;
                return retValue;
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Consructor
        /// </summary>
        public RestorePlanName()
        {
            InitializeComponent();

            // Set after InitializeComponent so the inherited format string is replaced with the
            // restore-specific one before PlanName is read.
            m_planNameFormatString = Resources.strRestorePlanName;
        }

        #endregion

        #region Events handlers

        private void rdbSaveRestorePlan_CheckedChanged( object sender, EventArgs e )
        {
            // The handler runs on both check and uncheck. It enables the name, cloud-save and note
            // controls only while the save-plan option is chosen.
            lblPlanName.Enabled = rdbSaveRestorePlan.Checked;
            txtPlanName.Enabled = rdbSaveRestorePlan.Checked;
			chkSavePlanInCloud.Enabled = rdbSaveRestorePlan.Checked;
            noteSaveConfiguration.Enabled = rdbSaveRestorePlan.Checked;
        }
        #endregion Events handlers

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( RestorePlanName ) );
            this.rdbRunRestoreOnce = new System.Windows.Forms.RadioButton();
            this.lblRunRestoreOnceDescription = new System.Windows.Forms.Label();
            this.rdbSaveRestorePlan = new System.Windows.Forms.RadioButton();
            this.lblSaveRestorePlanDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtPlanName
            // 
            resources.ApplyResources( this.txtPlanName, "txtPlanName" );
            // 
            // lblPlanName
            // 
            resources.ApplyResources( this.lblPlanName, "lblPlanName" );
            // 
            // noteControlImportExport
            // 
            resources.ApplyResources( this.noteControlImportExport, "noteControlImportExport" );
            // 
            // lnkUseAwsImportExport
            // 
            resources.ApplyResources( this.lnkUseAwsImportExport, "lnkUseAwsImportExport" );
            // 
            // chkUseAwsImportExport
            // 
            resources.ApplyResources( this.chkUseAwsImportExport, "chkUseAwsImportExport" );
            // 
            // chkSavePlanInCloud
            // 
            resources.ApplyResources( this.chkSavePlanInCloud, "checkSavePlanInCloud" );
            // 
            // noteSaveConfiguration
            // 
            resources.ApplyResources( this.noteSaveConfiguration, "noteSaveConfiguration" );
            // 
            // rdbRunRestoreOnce
            // 
            resources.ApplyResources( this.rdbRunRestoreOnce, "rdbRunRestoreOnce" );
            this.rdbRunRestoreOnce.Checked = true;
            this.rdbRunRestoreOnce.Name = "rdbRunRestoreOnce";
            this.rdbRunRestoreOnce.TabStop = true;
            this.rdbRunRestoreOnce.UseVisualStyleBackColor = true;
            // 
            // lblRunRestoreOnceDescription
            // 
            resources.ApplyResources( this.lblRunRestoreOnceDescription, "lblRunRestoreOnceDescription" );
            this.lblRunRestoreOnceDescription.Name = "lblRunRestoreOnceDescription";
            // 
            // rdbSaveRestorePlan
            // 
            resources.ApplyResources( this.rdbSaveRestorePlan, "rdbSaveRestorePlan" );
            this.rdbSaveRestorePlan.Name = "rdbSaveRestorePlan";
            this.rdbSaveRestorePlan.UseVisualStyleBackColor = true;
            this.rdbSaveRestorePlan.CheckedChanged += new System.EventHandler( this.rdbSaveRestorePlan_CheckedChanged );
            // 
            // lblSaveRestorePlanDescription
            // 
            resources.ApplyResources( this.lblSaveRestorePlanDescription, "lblSaveRestorePlanDescription" );
            this.lblSaveRestorePlanDescription.Name = "lblSaveRestorePlanDescription";
            // 
            // RestorePlanName
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.rdbSaveRestorePlan );
            this.Controls.Add( this.lblSaveRestorePlanDescription );
            this.Controls.Add( this.rdbRunRestoreOnce );
            this.Controls.Add( this.lblRunRestoreOnceDescription );
            this.Name = "RestorePlanName";
            this.Controls.SetChildIndex( this.lblRunRestoreOnceDescription, 0 );
            this.Controls.SetChildIndex( this.rdbRunRestoreOnce, 0 );
            this.Controls.SetChildIndex( this.lblPlanName, 0 );
            this.Controls.SetChildIndex( this.txtPlanName, 0 );
            this.Controls.SetChildIndex( this.chkUseAwsImportExport, 0 );
            this.Controls.SetChildIndex( this.lnkUseAwsImportExport, 0 );
            this.Controls.SetChildIndex( this.noteControlImportExport, 0 );
            this.Controls.SetChildIndex( this.noteSaveConfiguration, 0 );
            this.Controls.SetChildIndex( this.chkSavePlanInCloud, 0 );
            this.Controls.SetChildIndex( this.lblSaveRestorePlanDescription, 0 );
            this.Controls.SetChildIndex( this.rdbSaveRestorePlan, 0 );
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion Component Designer generated code
    }
}
