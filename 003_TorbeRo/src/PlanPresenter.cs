using System;
using System.Threading;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Properties;
using PlanActionEventArgs = PlanEventArgs;

/// <summary>
/// Wraps one engine plan and keeps its detail control and overview control in step with the plan's
/// change and status events.
/// </summary>
public class PlanPresenter
{
	protected readonly BasePlan plan;
	
	protected BasePlanControl planControl;
	
	protected PlanControlOverview overviewControl;

	public BasePlan Plan
	{
		get
		{
			return plan;
		}
	}

	public PlanPresenter(BasePlan plan)
	{
		this.plan = plan;
		// The plan holds these handlers until Detach removes them, so the plan keeps this
		// presenter alive while subscribed.
		this.plan.PlanChanged += new EventHandler<PlanActionEventArgs>(OnPlanChanged);
		this.plan.StatusChanged += new EventHandler<PlanCopyEventArgs>(OnStatusChanged);
	}

	public static string NextRunTimeText(BasePlan basePlan)
	{
		DateTime dateTime = basePlan.GetNextRunTime();
		// Both extremes mean no next run, and the caller gets an empty string instead of a
		// formatted time.
		if (dateTime == DateTime.MaxValue || dateTime == DateTime.MinValue)
		{
			return string.Empty;
		}
		return string.Format(Resources.strNextRunTime, dateTime.ToShortTimeString(), dateTime.ToShortDateString());
	}

	public static PlanPresenter Create(BasePlan basePlan)
	{
		// Restore plans get their own presenter type; every other plan kind falls through to the
		// overview presenter.
		if (basePlan is BaseRestorePlan)
		{
			return new RestorePlanPage(basePlan);
		}
		return new OverviewPlanPresenter(basePlan);
	}

	public void RaisePlanChanged()
	{
		OnPlanChanged(this, null);
	}

	public virtual void ConfirmDelete(Form form)
	{
	}

	public virtual void EditPlan(IWin32Window owner)
	{
	}

	public BasePlanControl GetPlanControl(bool noWait)
	{
		if (!noWait)
		{
			EngineSettings.WaitForUIInitialization();
		}
		if (planControl == null)
		{
			// Controls must be built on the UI thread, so creation is marshalled there when called
			// from a worker.
			if (ConsoleActions.MainControlView() != null && ConsoleActions.MainControlView().InvokeRequired)
			{
				ConsoleActions.MainControlView().InvokeOnUi(new ThreadStart(CreatePlanControl));
			}
			else
			{
				CreatePlanControl();
			}
		}
		return planControl;
	}

	public override string ToString()
	{
		return Plan.Name;
	}

	public virtual void CreatePlanControl()
	{
	}

	protected void UpdatePlanInfo()
	{
		if (planControl != null)
		{
			planControl.SetPlanInfo();
		}
	}

	protected void UpdateOverview()
	{
		if (overviewControl != null)
		{
			overviewControl.EnginePlan = plan;
		}
	}

	protected void OnPlanChanged(object sender, PlanActionEventArgs args)
	{
		// Blocks until the UI is up, unlike OnStatusChanged, which just drops events that arrive
		// early.
		EngineSettings.WaitForUIInitialization();
		if (planControl != null)
		{
			if (planControl.InvokeRequired)
			{
				planControl.Invoke(new ThreadStart(UpdatePlanInfo));
			}
			else
			{
				UpdatePlanInfo();
			}
		}
		if (overviewControl != null)
		{
			if (overviewControl.InvokeRequired)
			{
				overviewControl.Invoke(new ThreadStart(UpdateOverview));
			}
			else
			{
				UpdateOverview();
			}
		}
	}

	protected void OnStatusChanged(object sender, PlanCopyEventArgs args)
	{
		if (!EngineSettings.IsUIInitialized())
		{
			return;
		}
		try
		{
			// Invoke throws without a window handle, so status updates before the handle exists
			// are skipped.
			if (planControl != null && planControl.IsHandleCreated)
			{
				if (planControl.InvokeRequired)
				{
					planControl.Invoke(new MethodInvoker(ApplyStatus));
				}
				else
				{
					// Same work as ApplyStatus, done inline when already on the UI thread.
					planControl.Status = plan.Status;
					if (overviewControl != null)
					{
						overviewControl.EnginePlan = plan;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Log.ErrorWithException(Localization.ResourceKeys.StatusChangedError(), ex);
		}
	}

	public void StartPlan(IWin32Window owner, bool startOption = false, bool extraOption = false)
	{
		try
		{
			plan.Start(startOption, extraOption);
			// A fresh status record is created only after Start returns; if Start throws, the old
			// status stays.
			plan.Status = new PlanStatus(plan.ID);
			plan.Status.Save(ExecutionStatus.Started);
		}
		catch (CredentionalsNotSetException)
		{
			// Missing storage credentials open the plan editor only when the user picks OK.
			if (MessageBox.Show(owner, Resources.strSpecifyStorageAccount, ConsoleActions.ProductTitle(), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
			{
				EditPlan(owner);
			}
			if (planControl != null)
			{
				planControl.OnExtendedInfo();
			}
		}
		catch (Exception ex)
		{
			Log.ErrorWithException(Localization.ResourceKeys.StartPlanError(), ex);
		}
	}

	public void StopPlan()
	{
		plan.Stop();
	}

	protected void ShowHistory(object obj, EventArgs args)
	{
		ConsoleActions.SwitchTab(TorbeRo.Backup.Console.Controls.TabControl.MainControlTab.History);
		ConsoleActions.SelectHistoryPlan(this);
	}

	protected void Detach(object obj, EventArgs args)
	{
		plan.PlanChanged -= new EventHandler<PlanActionEventArgs>(OnPlanChanged);
		plan.StatusChanged -= new EventHandler<PlanCopyEventArgs>(OnStatusChanged);
	}

	protected void ShowSettings(object obj, EventArgs args)
	{
		ConsoleActions.SwitchTab(TorbeRo.Backup.Console.Controls.TabControl.MainControlTab.History);
		ConsoleActions.ShowHistoryPlan(this);
	}

	private void ApplyStatus()
	{
		planControl.Status = plan.Status;
		if (overviewControl != null)
		{
			overviewControl.EnginePlan = plan;
		}
	}
}
