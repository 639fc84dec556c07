using System;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils;

/// <summary>
/// Provides data for plan events.
/// </summary>
public class PlanEventArgs : EventArgs
{
    private EnumPlanAction planAction;
    private BasePlan plan;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlanEventArgs"/> class.
    /// </summary>
    /// <param name="action">The performed action.</param>
    /// <param name="plan">The plan.</param>
    public PlanEventArgs(EnumPlanAction action, BasePlan plan)
    {
        this.Action = action;
        this.Plan = plan;
    }

    /// <summary>
    /// Gets the performed action.
    /// </summary>
    /// <value>The action.</value>
    public EnumPlanAction Action
    {
        get { return planAction; }
        private set { planAction = value; }
    }

    /// <summary>
    /// Gets the plan.
    /// </summary>
    /// <value>The plan.</value>
    public BasePlan Plan
    {
        get { return plan; }
        private set { plan = value; }
    }

    /// <summary>
    /// Same value as Action.
    /// </summary>
    public EnumPlanAction GetAction() => Action;
    /// <summary>The plan, by which the API keys its plans.</summary>
    public BasePlan Id { get { return Plan; } }
}
