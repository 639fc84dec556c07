using System;
using System.Collections.Generic;

/// <summary>
/// Holds the latest XmlStatus per plan and folder.
/// </summary>
class StatusStore
{
	/// <summary>
	/// The store has no lock, so callers on several threads must synchronise themselves.
	/// </summary>
	Dictionary<PlanKey, TorbeRo.Backup.Engine.Status.XmlStatus> monitoredStatusFiles = new Dictionary<PlanKey, TorbeRo.Backup.Engine.Status.XmlStatus>(new PlanKeyComparer());

	/// <summary>
	/// Is plan status registered in the store.
	/// </summary>
	public bool Contains(Guid planId, string folderPath)
	{
		return monitoredStatusFiles.ContainsKey(new PlanKey(planId, folderPath));
	}

	/// <summary>
	/// Add or replace plan status in the store.
	/// </summary>
	public void Set(Guid planId, string folderPath, TorbeRo.Backup.Engine.Status.XmlStatus planStatus)
	{
		monitoredStatusFiles[new PlanKey(planId, folderPath)] = planStatus;
	}

	/// <summary>
	/// Get XMLStatus for specified plan ID.
	/// </summary>
	public TorbeRo.Backup.Engine.Status.XmlStatus Get(Guid planId, string folderPath)
	{
		TorbeRo.Backup.Engine.Status.XmlStatus planStatus;
		if (monitoredStatusFiles.TryGetValue(new PlanKey(planId, folderPath), out planStatus))
		{
			return planStatus;
		}
		// Null means the plan and folder pair was never set.
		return null;
	}
}
