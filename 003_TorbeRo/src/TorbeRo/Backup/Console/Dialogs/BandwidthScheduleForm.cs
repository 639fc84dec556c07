/*
 * Edits a bandwidth schedule: a daily time window, the weekdays it applies to, and separate cloud
 * and local speed limits. The Schedule property maps between a BandwidthSchedule and the controls
 * in both directions; the constructor fills them with BandwidthSchedule.CreateDefault(). The OK
 * handler rejects invalid input by setting DialogResult to None, which keeps the dialog open.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Utils.Schedule;
namespace TorbeRo.Backup.Console.Dialogs
{
	/// <summary>
	/// Summary description for BandwidthScheduleForm.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class BandwidthScheduleForm : BaseDialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DateTimePicker timeDailyFrom;
		private System.Windows.Forms.DateTimePicker timeDailyTill;
		private System.Windows.Forms.Label lblDailyFrom;
		private System.Windows.Forms.Label lblDailyTill;
		private TorbeRo.Backup.Console.Controls.Schedule.Recurrence.Weekly ucWeekly;
		private Label lblFrequency;
		protected Label line;
		protected Label label1;
		private Label label2;
		private Shared.Controls.BandwidthFlatControl bandwidthLocal;
		private Shared.Controls.BandwidthFlatControl bandwidthCloud;

		public BandwidthScheduleForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Overrides the designer's 1000 and Unlimited settings with the default schedule
			// through the setter.
			Schedule = BandwidthSchedule.CreateDefault();		
		}

		//*****************************************************************************************************************
		// Public
		//*****************************************************************************************************************
		public BandwidthSchedule Schedule
		{
			get
			{
				// Each read builds a new BandwidthSchedule from the controls. For example, cloud
				// limited to 500 with local unlimited gives BandwidthLimit 500,
				// BandwidthLimitEnabled true and BandwidthLocalLimitEnabled false, while
				// BandwidthLocalLimit still takes the local control's MaxSpeed.
				var schedule = new BandwidthSchedule();
				schedule.DayStartTime = timeDailyFrom.Value;
				schedule.DayFinishTime = timeDailyTill.Value;
				schedule.WeekDays = ucWeekly.Day;

				schedule.Bandwidth.BandwidthLimit = bandwidthCloud.MaxSpeed;
				schedule.Bandwidth.BandwidthLimitEnabled = !bandwidthCloud.Unlimited;
				schedule.Bandwidth.BandwidthLocalLimit = bandwidthLocal.MaxSpeed;
				schedule.Bandwidth.BandwidthLocalLimitEnabled = !bandwidthLocal.Unlimited;

				return schedule;
			}
			set
			{
				// The inverse mapping: each Enabled flag is negated into the control's Unlimited.
				timeDailyFrom.Value = value.DayStartTime;
				timeDailyTill.Value = value.DayFinishTime;
				ucWeekly.Day = value.WeekDays;

				bandwidthCloud.MaxSpeed = value.Bandwidth.BandwidthLimit;
				bandwidthCloud.Unlimited = !value.Bandwidth.BandwidthLimitEnabled;
				bandwidthLocal.MaxSpeed = value.Bandwidth.BandwidthLocalLimit;
				bandwidthLocal.Unlimited = !value.Bandwidth.BandwidthLocalLimitEnabled;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{

			// Checks run in a fixed order, and only the first failing one is reported: no weekday
			// chosen, then both limits unlimited, then an empty daily window.
			if (ucWeekly.Day.Count == 0)
			{
				MessageBox.Show(this, Resources.strWarningOneWeekDayShouldBeSelected, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.DialogResult = DialogResult.None;
			} 
			else if (bandwidthCloud.Unlimited && bandwidthLocal.Unlimited)
			{
				MessageBox.Show(this, Resources.strWarningYouHaveToRestrictCloudOrLocalBandwidth, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.DialogResult = DialogResult.None;
			}
			else
			{
				DateTime timeDailyIntervalStart = timeDailyFrom.Value;
				// Only TimeOfDay is compared, so the date parts of the pickers are ignored; 08:00
				// to 08:00 is rejected, while 22:00 to 06:00 passes this check.
				if (timeDailyIntervalStart.TimeOfDay == timeDailyTill.Value.TimeOfDay)
				{
					MessageBox.Show(this, Resources.strWarningDailyIntervalIncorrect, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.DialogResult = DialogResult.None;
					// Focus goes to the start-time picker so the user can correct the window
					// directly.
					this.timeDailyFrom.Select();						
					return;
				}
			}
		}
		//******************************************************
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region private void InitializeComponent()

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BandwidthScheduleForm));
			this.timeDailyFrom = new System.Windows.Forms.DateTimePicker();
			this.timeDailyTill = new System.Windows.Forms.DateTimePicker();
			this.lblDailyFrom = new System.Windows.Forms.Label();
			this.lblDailyTill = new System.Windows.Forms.Label();
			this.ucWeekly = new TorbeRo.Backup.Console.Controls.Schedule.Recurrence.Weekly();
			this.lblFrequency = new System.Windows.Forms.Label();
			this.line = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.bandwidthLocal = new TorbeRo.Shared.Controls.BandwidthFlatControl();
			this.bandwidthCloud = new TorbeRo.Shared.Controls.BandwidthFlatControl();
			this.ButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 

			resources.ApplyResources(this.btnCancel, "btnCancel");
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// bottomLine
			// 
			resources.ApplyResources(this.bottomLine, "bottomLine");
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			// 
			// timeDailyFrom
			// 
			resources.ApplyResources(this.timeDailyFrom, "timeDailyFrom");
			this.timeDailyFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.timeDailyFrom.Name = "timeDailyFrom";
			this.timeDailyFrom.ShowUpDown = true;
			// 
			// timeDailyTill
			// 
			resources.ApplyResources(this.timeDailyTill, "timeDailyTill");
			this.timeDailyTill.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.timeDailyTill.Name = "timeDailyTill";
			this.timeDailyTill.ShowUpDown = true;
			// 
			// lblDailyFrom
			// 
			resources.ApplyResources(this.lblDailyFrom, "lblDailyFrom");
			this.lblDailyFrom.Name = "lblDailyFrom";
			// 
			// lblDailyTill
			// 
			resources.ApplyResources(this.lblDailyTill, "lblDailyTill");
			this.lblDailyTill.Name = "lblDailyTill";
			// 
			// ucWeekly
			// 
			resources.ApplyResources(this.ucWeekly, "ucWeekly");
			this.ucWeekly.Name = "ucWeekly";
			// 
			// lblFrequency
			// 
			resources.ApplyResources(this.lblFrequency, "lblFrequency");
			this.lblFrequency.Name = "lblFrequency";
			// 
			// line
			// 
			resources.ApplyResources(this.line, "line");
			this.line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.line.Name = "line";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// bandwidthLocal
			// 
			resources.ApplyResources(this.bandwidthLocal, "bandwidthLocal");
			this.bandwidthLocal.DefaultMaxSpeed = 1000;
			this.bandwidthLocal.MaxSpeed = 1000;
			this.bandwidthLocal.Name = "bandwidthLocal";
			this.bandwidthLocal.Unlimited = true;
			// 
			// bandwidthCloud
			// 
			resources.ApplyResources(this.bandwidthCloud, "bandwidthCloud");
			this.bandwidthCloud.DefaultMaxSpeed = 1000;
			this.bandwidthCloud.MaxSpeed = 1000;
			this.bandwidthCloud.Name = "bandwidthCloud";
			this.bandwidthCloud.Unlimited = true;
			// 
			// BandwidthScheduleForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.bandwidthLocal);
			this.Controls.Add(this.bandwidthCloud);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblFrequency);
			this.Controls.Add(this.line);
			this.Controls.Add(this.ucWeekly);
			this.Controls.Add(this.timeDailyFrom);
			this.Controls.Add(this.timeDailyTill);
			this.Controls.Add(this.lblDailyFrom);
			this.Controls.Add(this.lblDailyTill);
			this.Name = "BandwidthScheduleForm";
			this.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.Controls.SetChildIndex(this.lblDailyTill, 0);
			this.Controls.SetChildIndex(this.lblDailyFrom, 0);
			this.Controls.SetChildIndex(this.timeDailyTill, 0);
			this.Controls.SetChildIndex(this.timeDailyFrom, 0);
			this.Controls.SetChildIndex(this.ucWeekly, 0);
			this.Controls.SetChildIndex(this.line, 0);
			this.Controls.SetChildIndex(this.lblFrequency, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.bandwidthCloud, 0);
			this.Controls.SetChildIndex(this.bandwidthLocal, 0);
			this.ButtonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion

	}
}
