/*
 * Holds the figures of one run for reporting. These cover counts of total, successful, failed,
 * skipped, retried and conflicting files, byte totals, chunk size, timing and remaining-time
 * estimate, a status with its text, and an optional error. Every property only stores and returns
 * its field, with no checks or derived values. Nothing here keeps the counts or byte figures
 * consistent with one another, so the caller must fill them in coherently.
 */
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using System;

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

	public int TotalFiles
	{
		get
		{
			return totalFiles;
		}
		set
		{
			totalFiles = value;
		}
	}

	public TimeSpan ElapsedTime
	{
		get
		{
			return elapsedTime;
		}
		set
		{
			elapsedTime = value;
		}
	}

	public string StatusText
	{
		get
		{
			return statusText;
		}
		set
		{
			statusText = value;
		}
	}

	public DateTime StartTime
	{
		get
		{
			return startTime;
		}
		set
		{
			startTime = value;
		}
	}

	public ExecutionStatus Status
	{
		get
		{
			return status;
		}
		set
		{
			status = value;
		}
	}

	public int FailedCount
	{
		get
		{
			return failedCount;
		}
		set
		{
			failedCount = value;
		}
	}

	public long TotalBytes
	{
		get
		{
			return totalBytes;
		}
		set
		{
			totalBytes = value;
		}
	}

	public int SkippedCount
	{
		get
		{
			return skippedCount;
		}
		set
		{
			skippedCount = value;
		}
	}

	public long BytesTransferred
	{
		get
		{
			return bytesTransferred;
		}
		set
		{
			bytesTransferred = value;
		}
	}

	public int RetryCount
	{
		get
		{
			return retryCount;
		}
		set
		{
			retryCount = value;
		}
	}

	public long BytesRemaining
	{
		get
		{
			return bytesRemaining;
		}
		set
		{
			bytesRemaining = value;
		}
	}

	public int ConflictCount
	{
		get
		{
			return conflictCount;
		}
		set
		{
			conflictCount = value;
		}
	}

	public int SuccessCount
	{
		get
		{
			return successCount;
		}
		set
		{
			successCount = value;
		}
	}

	/// <summary>
	/// Returns the message of the stored error, or an empty string when none is set, so callers can
	/// show it without checking for null.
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

	/// <summary>
	/// Replaces the error that ErrorMessage reads; passing null makes ErrorMessage return an empty
	/// string again.
	/// </summary>
	public void Error(BaseError value)
	{
		error = value;
	}

	public TimeSpan EstimatedRemaining
	{
		get
		{
			return estimatedRemaining;
		}
		set
		{
			estimatedRemaining = value;
		}
	}

	public long ChunkSize
	{
		get
		{
			return chunkSize;
		}
		set
		{
			chunkSize = value;
		}
	}
}
