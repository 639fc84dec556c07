using TorbeRo.Backup.Engine.Status;

namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>
    /// The card of a restore plan (RestorePlanPage builds it): the base card with the plan's name,
    /// account and storage and the run/stop link, coloured by the plan's last status.
    /// </summary>
    public class RestorePlanControl : BasePlanControl
    {
        protected override void SetStatus()
        {
            IsRunning = Status != null && Status.IsRunning;
            if (IsRunning)
                State = PlanState.Running;
            else if (Status != null && (Status.Mode == ExecutionStatus.Error || Status.Mode == ExecutionStatus.Interrupted))
                State = PlanState.Failed;
            else
                State = PlanState.Idle;
            base.SetStatus();
        }
    }
}
