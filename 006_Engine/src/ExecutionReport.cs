using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using System;

/// <summary>
/// Mutable holder for one run's status, counts, byte totals, timing and error. It performs no
/// validation or consistency checks between fields.
/// </summary>
public class ExecutionReport
{
	private int totalFiles;

	private TimeSpan elapsedTime;

	private string statusText;

	private DateTime startTime;

	private ExecutionStatus status;

	private int failedCount;

	private long totalBytes;

	private int skippedCount;

	private long bytesTransferred;

	private int retryCount;

	private long bytesRemaining;

	private int conflictCount;

	private int successCount;

	private BaseError error;

	private TimeSpan estimatedRemaining;

	private long chunkSize;

	public int TotalFiles()
	{
		return totalFiles;
	}

	public void TotalFiles(int value)
	{
		totalFiles = value;
	}

	public TimeSpan ElapsedTime()
	{
		return elapsedTime;
	}

	public void ElapsedTime(TimeSpan value)
	{
		elapsedTime = value;
	}

	public string StatusText()
	{
		return statusText;
	}

	public void StatusText(string value)
	{
		statusText = value;
	}

	public DateTime StartTime()
	{
		return startTime;
	}

	public void StartTime(DateTime value)
	{
		startTime = value;
	}

	public ExecutionStatus Status()
	{
		return status;
	}

	public void Status(ExecutionStatus value)
	{
		status = value;
	}

	public int FailedCount()
	{
		return failedCount;
	}

	public void FailedCount(int value)
	{
		failedCount = value;
	}

	public long TotalBytes()
	{
		return totalBytes;
	}

	public void TotalBytes(long value)
	{
		totalBytes = value;
	}

	public int SkippedCount()
	{
		return skippedCount;
	}

	public void SkippedCount(int value)
	{
		skippedCount = value;
	}

	public long BytesTransferred()
	{
		return bytesTransferred;
	}

	public void BytesTransferred(long value)
	{
		bytesTransferred = value;
	}

	public int RetryCount()
	{
		return retryCount;
	}

	public void RetryCount(int value)
	{
		retryCount = value;
	}

	public long BytesRemaining()
	{
		return bytesRemaining;
	}

	public void BytesRemaining(long value)
	{
		bytesRemaining = value;
	}

	public int ConflictCount()
	{
		return conflictCount;
	}

	public void ConflictCount(int value)
	{
		conflictCount = value;
	}

	public int SuccessCount()
	{
		return successCount;
	}

	public void SuccessCount(int value)
	{
		successCount = value;
	}

	/// <summary>
	/// Returns an empty string rather than null when no error is set.
	/// </summary>
	public string ErrorMessage()
	{
		if (Error() == null)
		{
			return string.Empty;
		}
		return Error().Message;
	}

	public BaseError Error()
	{
		return error;
	}

	public void Error(BaseError value)
	{
		error = value;
	}

	public TimeSpan EstimatedRemaining()
	{
		return estimatedRemaining;
	}

	public void EstimatedRemaining(TimeSpan value)
	{
		estimatedRemaining = value;
	}

	public long ChunkSize()
	{
		return chunkSize;
	}

	public void ChunkSize(long value)
	{
		chunkSize = value;
	}
}
