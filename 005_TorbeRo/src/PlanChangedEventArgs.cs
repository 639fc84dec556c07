/*
 * Immutable event data for a change to a plan file: the plan id, the changed file's full path, the
 * watched folder and the kind of change.
 */
using System;
using System.IO;

public class PlanChangedEventArgs : EventArgs
{
	public PlanChangedEventArgs(Guid planId, string filePath, string folderPath, WatcherChangeTypes changeType)
	{
		PlanId = planId;
		FilePath = filePath;
		FolderPath = folderPath;
		ChangeType = changeType;
	}

	public Guid PlanId { get; private set; }

	public string FilePath { get; private set; }

	public string FolderPath { get; private set; }

	public WatcherChangeTypes ChangeType { get; private set; }
}
