using System;

public class ProgressEventArgs : EventArgs
{
	double percentComplete;
	int itemIndex = 0;
	uint chunkSize;
	long totalBytes;
	bool isCompleted;
	string path;

	public double PercentComplete
	{
		get { return percentComplete; }
		private set { percentComplete = value; }
	}
	public int ItemIndex
	{
		get { return itemIndex; }
		private set { itemIndex = value; }
	}
	public uint ChunkSize
	{
		get { return chunkSize; }
		private set { chunkSize = value; }
	}
	public long TotalBytes
	{
		get { return totalBytes; }
		private set { totalBytes = value; }
	}
	public bool IsCompleted
	{
		get { return isCompleted; }
		set { isCompleted = value; }
	}
	public string Path
	{
		get { return path; }
		set { path = value; }
	}

	public ProgressEventArgs(string filePath, double percent, int index, uint chunk, long total)
	{
		Path = filePath; PercentComplete = percent; ItemIndex = index; ChunkSize = chunk; TotalBytes = total;
	}

	bool cancel;

	/// <summary>What the progress is about: the file, or the message of the work.</summary>
	public string GetDescription()
	{
		return Path;
	}

	public int GetProgress()
	{
		// Truncates toward zero: 99.9 becomes 99.
		return (int)PercentComplete;
	}

	/// <summary>A listener asks the work that raised the event to stop at its next step.</summary>
	public void SetCancel(bool value)
	{
		// A separate flag from Cancel, which writes IsCompleted.
		cancel = value;
	}

	public bool GetCancel()
	{
		return cancel;
	}

	/// <summary>Set to stop the hasher in the middle of the file (IsCompleted).</summary>
	public bool Cancel { get { return IsCompleted; } set { IsCompleted = value; } }
}
