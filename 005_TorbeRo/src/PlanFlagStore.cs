/*
 * Holds the latest flag for each plan and folder. Keys are built so that folder paths differing
 * only in letter case or trailing backslashes share one entry.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Plan;

internal class PlanFlagStore
{
	Dictionary<PlanKey, PlanFlag> planFlags = new Dictionary<PlanKey, PlanFlag>(new PlanKeyComparer());

	public bool Contains(Guid planId, string folderPath)
	{
		return planFlags.ContainsKey(new PlanKey(planId, folderPath));
	}

	public void Set(Guid planId, string folderPath, PlanFlag planFlag)
	{
		planFlags[new PlanKey(planId, folderPath)] = planFlag;
	}

	public PlanFlag Get(Guid planId, string folderPath)
	{
		PlanFlag planFlag;
		if (planFlags.TryGetValue(new PlanKey(planId, folderPath), out planFlag))
		{
			return planFlag;
		}
		// A missing key returns null instead of throwing.
		return null;
	}
}
