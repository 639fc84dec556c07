/*
 * Immutable event data carrying one changed plan flag.
 */
using System;
using TorbeRo.Backup.Engine.Plan;

public class PlanFlagEventArgs : EventArgs
{
	public PlanFlagEventArgs(PlanFlag planFlag)
	{
		PlanFlag = planFlag;
	}

	public PlanFlag PlanFlag { get; private set; }
}
