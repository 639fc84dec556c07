/*
 * Event data pairing a plan with a copy status, both set by the constructor and read-only outside
 * the class.
 */
using System;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;

public class PlanCopyEventArgs : EventArgs
{
    public BasePlan Plan { get; private set; }
    public CopyStatus CopyStatus { get; private set; }

    public PlanCopyEventArgs(BasePlan Pln, CopyStatus Stt)
    {
        this.Plan = Pln;
        this.CopyStatus = Stt;
    }        
}
