using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Properties;

/// <summary>
/// One row of the overview page's plan list: the plan's name and, for plans that delete cloud
/// versions of locally deleted files, when the next of those versions will be purged
/// (OverviewPlanPresenter.SetRecurrence passes the retention estimate on: whether there are such
/// versions, how many expire within a day of the soonest, and the time left to the soonest).
/// </summary>
public class PlanControlOverview : UserControl
{
	private BasePlan enginePlan;
	private Label lblName;
	private Label lblWarning;

	public PlanControlOverview(OverviewPlanPresenter presenter)
	{
		InitializeComponent();
		EnginePlan = presenter.Plan;
	}

	public BasePlan EnginePlan
	{
		get { return enginePlan; }
		set
		{
			enginePlan = value;
			lblName.Text = enginePlan == null ? string.Empty : enginePlan.Name;
		}
	}

	/// <summary>
	/// No versions hides the warning. A zero time left means the versions go with the next run;
	/// otherwise the text names the count and the time left, in days once it is a day or more.
	/// </summary>
	public void SetRecurrence(bool hasVersions, int count, TimeSpan timeLeft)
	{
		if (!hasVersions)
		{
			lblWarning.Text = string.Empty;
			lblWarning.Visible = false;
			return;
		}

		if (timeLeft <= TimeSpan.Zero)
			lblWarning.Text = string.Format(Resources.strSmallPlanControlWarningFilesWillBeDeletedOnNextRun, count);
		else if (timeLeft.TotalDays >= 1)
			lblWarning.Text = string.Format(Resources.strSmallPlanControlWarningFilesWillBeDeletedInNDays, count, (int)timeLeft.TotalDays);
		else if (count == 1)
			lblWarning.Text = string.Format(Resources.strSmallPlanControlWarningFileWillBeDeletedIn, timeLeft.ToString(@"hh\:mm"));
		else
			lblWarning.Text = string.Format(Resources.strSmallPlanControlWarningFilesWillBeDeletedIn, count, timeLeft.ToString(@"hh\:mm"));
		lblWarning.Visible = true;
	}

	private void InitializeComponent()
	{
		lblName = new Label();
		lblWarning = new Label();
		SuspendLayout();

		lblName.AutoSize = true;
		lblName.Font = new Font(Font, FontStyle.Bold);
		lblName.Location = new Point(8, 4);
		lblName.Name = "lblName";

		lblWarning.AutoSize = true;
		lblWarning.ForeColor = Color.DarkRed;
		lblWarning.Location = new Point(8, 24);
		lblWarning.Name = "lblWarning";
		lblWarning.Visible = false;

		BackColor = Color.White;
		Controls.Add(lblName);
		Controls.Add(lblWarning);
		Name = "PlanControlOverview";
		Size = new Size(400, 44);
		ResumeLayout(false);
		PerformLayout();
	}
}
