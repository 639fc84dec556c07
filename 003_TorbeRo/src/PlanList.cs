/*
 * Keeps a list of presenters for the stored plans whose exact runtime type is one of the given
 * types. The constructor fills the list from PlanStore and then subscribes SynchContent to the
 * store's change event. SynchContent moves each change onto the main view's thread, applies it
 * under lockObject and then raises PlanUpdated with the affected presenter. GetSnapshot takes the
 * same lock, so readers on other threads get a consistent copy.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils;
using PlanActionEventArgs = PlanEventArgs;
using PlanStore = PlanRepository;

public class PlanList : List<PlanPresenter>
{
    /// <summary>
    /// Backing delegate for the PlanAction event, which is exposed through AddPlanChanged and
    /// RemovePlanChanged.
    /// </summary>
    EventHandler<PlanActionEventArgs> PlanUpdated;

    private readonly List<Type> mPlanTypes;

    public void AddPlanChanged(EventHandler<PlanActionEventArgs> value)
    {
        EventHandler<PlanActionEventArgs> handler, tmpHandler = PlanUpdated;
        // Lock-free update: combine with the handler read, and store the result only if the field
        // still holds that handler; otherwise retry with the newer value, so concurrent
        // subscribers are not lost.
        do
        {
            handler = tmpHandler;
            EventHandler<PlanActionEventArgs> combined = (EventHandler<PlanActionEventArgs>) Delegate.Combine(handler, value);
            tmpHandler = System.Threading.Interlocked.CompareExchange(ref PlanUpdated, combined, handler);
        } while (tmpHandler != handler);
    }

    public void RemovePlanChanged(EventHandler<PlanActionEventArgs> value)
    {
        EventHandler<PlanActionEventArgs> handler, tmpHandler = PlanUpdated;
        do
        {
            handler = tmpHandler;
            EventHandler<PlanActionEventArgs> combined = (EventHandler<PlanActionEventArgs>)Delegate.Remove(handler, value);
            tmpHandler = System.Threading.Interlocked.CompareExchange(ref PlanUpdated, combined, handler);
        } while (tmpHandler != handler);
    }

    private readonly object lockObject = new object();

    public PlanList(List<Type> planTypes) {
        mPlanTypes = planTypes;

        foreach (BasePlan item in PlanStore.GetPlans()) {
            // Contains compares Type objects, so a subclass of a listed type is skipped unless it
            // is listed itself.
            if (!mPlanTypes.Contains(item.GetType())) {
                continue;
            }
            Add(PlanPresenter.Create(item));
        }
        // From here on, every store change reaches SynchContent.
        PlanStore.AddPlanChanged(new EventHandler<PlanActionEventArgs>(SynchContent));
    }

    public PlanPresenter FindPlanItem(BasePlan plan)
    {
        // Linear search by ID that returns the first match, or null when none matches; plan must
        // not be null.
        foreach (var item in this)
        {
            if (plan.ID == item.Plan.ID)
            {
                return item;
            }
        }
        return null;
    }

    private void SynchContent(object s, PlanActionEventArgs e) {
        if (e == null) {
            return;
        }

        if (!mPlanTypes.Contains(e.Plan.GetType()))
        {
            return;
        }

        // When called off the view's thread, the same method is run synchronously on that thread
        // and this call returns, so list changes happen there.
        if (ConsoleActions.MainControlView() != null && ConsoleActions.MainControlView().InvokeRequired) {
            ConsoleActions.MainControlView().Invoke(new EventHandler<PlanActionEventArgs>(SynchContent), new object[] { s, e });
            return; 
        }

        lock (lockObject) {
            switch (e.Action) {
                case EnumPlanAction.Add:
                    var newitem = PlanPresenter.Create(e.Plan);
                    Add(newitem);
                    if (PlanUpdated != null) {
                        PlanUpdated(newitem, e);    
                    }
                    break;
                case EnumPlanAction.Remove:
                    var removeitem = FindPlanItem(e.Plan);
                    if (removeitem != null) {
                        Remove(removeitem);
                        if (PlanUpdated != null) {
                            PlanUpdated(removeitem, e);    
                        }    
                    }
                    break;
                // The list is left unchanged; handlers get the existing presenter, or null if the
                // plan is not in the list.
                case EnumPlanAction.Change:
                    var planCacheItem = FindPlanItem(e.Plan);
                    if (PlanUpdated != null) {
                        PlanUpdated(planCacheItem, e);    
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the lock SynchContent holds while changing the list, so the array is never taken
    /// mid-change.
    /// </summary>
    public PlanPresenter[] GetSnapshot() {
        lock (lockObject) {
            return ToArray();
        }
    }

    // The names the overview page calls.
    public event EventHandler<PlanEventArgs> PlanAction { add { AddPlanChanged(value); } remove { RemovePlanChanged(value); } }
    public PlanPresenter[] GetPlans() => GetSnapshot();
}
