using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using EditCloudBackupPlanWizard = EditBackupPlanWizard2;
using PlanStore = PlanRepository;

/// <summary>
/// Presenter for backup plans with an overview control that shows the recurrence settings.
/// </summary>
public class OverviewPlanPresenter : PlanPresenter
{
	private bool enabled;

	private int interval;

	private TimeSpan offset = TimeSpan.Zero;

	public OverviewPlanPresenter(BasePlan plan)
		: base(plan)
	{
	}

	public void SetRecurrence(bool enabled, int interval, TimeSpan offset)
	{
		// Once the overview control exists it gets the values directly; the fields below are read
		// only when that control is first built.
		if (ConsoleActions.MainControlView() != null && overviewControl != null)
		{
			if (ConsoleActions.MainControlView().InvokeRequired)
			{
				// The lambda captures the parameters, not the fields, so the stored recurrence is
				// not updated in this branch.
				ConsoleActions.MainControlView().InvokeOnUi(new MethodInvoker(() => overviewControl.SetRecurrence(enabled, interval, offset)));
			}
			else
			{
				overviewControl.SetRecurrence(enabled, interval, offset);
			}
			return;
		}
		this.enabled = enabled;
		this.interval = interval;
		this.offset = offset;
	}

	/// <summary>
	/// Hides the base GetPlanControl, so the overview control is returned only when called through
	/// this type.
	/// </summary>
	public PlanControlOverview GetPlanControl(bool noWait)
	{
		if (!noWait)
		{
			EngineSettings.WaitForUIInitialization();
		}
		if (overviewControl == null)
		{
			if (ConsoleActions.MainControlView() != null && ConsoleActions.MainControlView().InvokeRequired)
			{
				ConsoleActions.MainControlView().InvokeOnUi(new MethodInvoker(CreateOverviewControl));
			}
			else
			{
				overviewControl = new PlanControlOverview(this);
				overviewControl.SetRecurrence(enabled, interval, offset);
			}
		}
		return overviewControl;
	}

	public override void CreatePlanControl()
	{
		if (planControl == null)
		{
			planControl = new PlanControl();
			planControl.Plan = this;
			// Any status that is not a PlanStatus is shown as no status.
			if (plan.Status is PlanStatus)
			{
				planControl.Status = plan.Status;
			}
			else
			{
				planControl.Status = null;
			}
			planControl.PlanChanged += new EventHandler(ShowHistory);
			planControl.Refreshed += new EventHandler(ShowSettings);
			// Disposing the control unhooks the plan events, so a disposed control never receives
			// updates.
			planControl.Disposed += new EventHandler(Detach);
		}
	}

	public override void ConfirmDelete(Form form)
	{
		// Button2 makes No the default, so pressing Enter does not delete the plan.
		if (DialogResult.Yes == MessageBox.Show(form, string.Format(Resources.strDeleteBackupPlan, plan.Name), form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
		{
			try
			{
				PlanStore.DeletePlan(plan);
			}
			catch (Exception ex)
			{
				Log.ErrorWithException(Localization.ResourceKeys.DeletePlanError(), ex);
				MessageBox.Show(form, ex.Message, Resources.strDeleteBackupPlan2, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}

	public override void EditPlan(IWin32Window owner)
	{
		if (EditionInfo.IsTrialExpired())
		{
			TrialExpired.Show(planControl);
			return;
		}
		Type pPlanFormType;
		Dictionary<Type, Type> planTypesMap = new Dictionary<Type, Type>();
		planTypesMap.Add(typeof(BackupExchangePlan), typeof(EditBackupExchangeWizard));
		planTypesMap.Add(typeof(BackupSystemImagePlan), typeof(EditSystemImagePlanWizard));
		planTypesMap.Add(typeof(TorbeRo.Backup.Engine.Plan.Plan), typeof(EditBackupPlanWizard));
		planTypesMap.Add(typeof(BackupDatabasePlan), typeof(EditBackupDatabasePlanWizard));
		planTypesMap.Add(typeof(CloudBackupPlan), typeof(EditCloudBackupPlanWizard));
		planTypesMap.Add(typeof(Cloud2CloudBackupPlan), typeof(EditCloudToCloudPlanWizard));
		planTypesMap.Add(typeof(BackupVirtualMachinesESXiPlan), typeof(EditVMwareBackupPlanWizard));

		Type pType = plan.GetType();
		// The lookup uses the exact runtime type; a subclass of a listed plan type, or any
		// unlisted type, throws KeyNotFoundException.
		pPlanFormType = planTypesMap[pType];
		// Each wizard must have a constructor that takes the plan and must derive from
		// BackupPlanWizardBase.
		var pPlanForm = (BackupPlanWizardBase)Activator.CreateInstance(pPlanFormType, plan);
		DialogResult dResult = pPlanForm.ShowWizard(owner);
		// The plan is started only after OK and only when the wizard asks for an immediate run.
		if (dResult == DialogResult.OK && pPlanForm.RunBackupNow)
		{
			StartPlan(owner);
		}
	}

	public void ShowPlan(Form form)
	{
		try
		{
			ConsoleActions.RunPlanRestore(Plan);
		}
		catch (Exception ex)
		{
			Log.ErrorWithException(Localization.ResourceKeys.ShowPlanError(), ex);
			MessageBox.Show(form, ex.Message, form.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}

	/// <summary>
	/// Joins item paths one per line, each with the prefix, with no trailing newline. Two items
	/// "a", "b" give prefix+"a", newline, prefix+"b"; no items give an empty string.
	/// </summary>
	public static string JoinPlanItemPaths(PlanItems items)
	{
		StringBuilder stringBuilder = new StringBuilder();
		string prefix = Localization.ResourceKeys.PlanItemPrefix();
		if (items.Count > 0)
		{
			stringBuilder.Append(prefix);
			stringBuilder.Append(items[0].Path);
		}
		for (int i = 1; i < items.Count; i = checked(i + 1))
		{
			stringBuilder.AppendLine();
			stringBuilder.Append(prefix);
			stringBuilder.Append(items[i].Path);
		}
		return stringBuilder.ToString();
	}

	public static string RecurTypeText(RecurType type)
	{
		RecurType recurType = type;
		switch (recurType)
		{
		case RecurType.Once:
			return Resources.strRecurrenceTypeOnce;
		case RecurType.Daily:
			return Resources.strRecurrenceTypeDaily;
		case RecurType.Weekly:
			return Resources.strRecurrenceTypeWeekly;
		case RecurType.Monthly:
			return Resources.strRecurrenceTypeMonthly;
		case RecurType.Day:
			return Resources.strRecurrenceTypeDayOfMonth;
		// Recurrence types not listed here show as an empty label.
		default:
			return string.Empty;
		}
	}

	private void CreateOverviewControl()
	{
		overviewControl = new PlanControlOverview(this);
		overviewControl.SetRecurrence(enabled, interval, offset);
	}
}
