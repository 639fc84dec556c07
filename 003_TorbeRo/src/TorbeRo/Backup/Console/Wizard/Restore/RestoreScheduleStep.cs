/*
 * Reuses the schedule wizard step for restores by swapping in a restore-specific schedule control
 * and restore wording. The constructor must replace scheduleControl before any property here is
 * read, because DeletePlan and IsSynchronizeRepository cast it to RestoreScheduleControl.
 * SummaryText extends the base summary with the repository-synchronization option.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace TorbeRo.Backup.Console.Wizard.Restore
{
	using Console.Controls.Schedule;
	using CreateBackupPlan;
	using Engine.Plan;
	using Properties;

	[Obfuscation( Feature = "Apply to member RestoreScheduleStep.{of all classes, fields with type IComponent or subtype thereof}: renaming" )]
	[Obfuscation( Feature = "Apply to member RestoreScheduleStep.{of all classes, class StepSummary, constructor StepSummary.StepSummary}: rename" )]
	[Obfuscation( Feature = "Apply to member RestoreScheduleStep.{of all classes, method StepSummary.AddSummary}: rename, renaming" )]
	public class RestoreScheduleStep : Schedule
	{
		private IContainer components;

		#region Properties

		public DeletePlan DeletePlan
		{
			get { return ( (RestoreScheduleControl) scheduleControl ).DeletePlan; }
		}

		public bool IsSynchronizeRepository
		{
			get { return ( (RestoreScheduleControl) scheduleControl ).IsSynchronizeRepository; }
			set { ( (RestoreScheduleControl) scheduleControl ).IsSynchronizeRepository = value; }
		}

		public override string SummaryText
		{
			get
			{
				// A hidden step adds nothing to the wizard summary.
				if (!ShowStep)
					return string.Empty;

				string retValue = base.SummaryText;
				if( IsSynchronizeRepository )
					retValue += System.Environment.NewLine + Resources.strSynchronizeRepositoryBeforeRestore;
				return retValue;
			}
		}

		#endregion Properties

		#region Constructors

		public RestoreScheduleStep()
		{
			InitializeComponent();

			// The base control is removed and replaced. Resources come from Schedule rather than
			// this class, so the new control takes the same layout and name as the one it
			// replaces.
			this.schedulePanel.Controls.Remove( scheduleControl );
			ComponentResourceManager resources = new ComponentResourceManager( typeof( Schedule ) );
			scheduleControl = new RestoreScheduleControl();
			resources.ApplyResources( scheduleControl, "scheduleControl" );
			scheduleControl.Name = "scheduleControl";
			this.schedulePanel.Controls.Add( scheduleControl );

			// Replaces the plan-oriented messages the base step uses with restore wording.
			m_strPlanIsNotScheduled = Resources.strRestoreIsNotScheduled;
			m_strSchedulePlan = Resources.strScheduleRestore;
			m_strRunPlanOnStartup = Resources.summaryText_RunMissedRestoreOnStart;
		}

		#endregion Constructors

		#region Methods

	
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( RestoreScheduleStep ) );
			this.schedulePanel.SuspendLayout();
			this.SuspendLayout();

			// 
			// lblRunBackupPlan
			// 
			resources.ApplyResources( this.lblRunBackupPlan, "lblRunBackupPlan" );
			// 
			// RestoreScheduleStep
			// 
			resources.ApplyResources( this, "$this" );
			this.Name = "RestoreScheduleStep";
			this.schedulePanel.ResumeLayout( false );
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		#endregion Component Designer generated code
		#endregion Methods
	}
}
