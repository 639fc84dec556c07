/*
 * Dictionary key made of a plan id and a folder path, with the path normalized for comparison.
 */
using System;

internal class PlanKey
{
	public PlanKey(Guid planId, string folderPath)
	{
		PlanId = planId;
		// For example, C:\Plans\ becomes c:\plans; a null folder path throws here.
		NormalizedPath = folderPath.TrimEnd('\\').ToLower();
	}

	public Guid PlanId { get; private set; }

	public string NormalizedPath { get; private set; }
}
