/*
 * Tallies the outcome events of a backup run. RecordError sorts each event by its kind and, for
 * failures, by its exception: cancellations are dropped, a missing file or denied access only sets
 * a flag, and other failures raise the error count. The count, the per-type table and the flags
 * build up across calls and are read through the properties or the matching extension methods.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.BackupService;

internal class ErrorCounter
{
    private bool fileMissing;
    private bool accessDenied;
    /// <summary>
    /// Keyed by the exact runtime type, so two subclasses of one exception are counted apart.
    /// </summary>
    private readonly Dictionary<Type, int> errorTypesToNumber = new Dictionary<Type, int>();
    public Dictionary<Type, int> GetExceptionCounts
    {
        get { return errorTypesToNumber; }
    }

    public int GetErrorCount { get; private set; }
    public bool GetFileMissing
    {
        get { return fileMissing; }
        private set { fileMissing = value; }
    }

    public bool GetAccessDenied
    {
        get { return accessDenied; }
        private set { accessDenied = value; }
    }

    public virtual void RecordError(BackupItem2 e, EngineInterruptedReason reason)
    {
        if (e.EventType == EventKind.Removed)
        {
            return;
        }

        // Cancellation types are tested before the file and access checks, so a cancelled item is
        // never counted or flagged.
        if (e.EventType == EventKind.Failed)
        {
            if (e.Exception != null && e.Exception is OperationCanceledException)
            {
                return;
            }
            
            if (e.Exception != null && e.Exception is TorbeRo.Base.Exceptions.RequestAbortedException)
            {
                return;
            }

            if (e.Exception != null && e.Exception is System.Threading.Tasks.TaskCanceledException)
            {
                return;
            }

            // Missing-file and access-denied failures set their flag and return before the
            // counter, so they add nothing to GetErrorCount or the type table.
            if (e.Exception != null && e.Exception is System.IO.FileNotFoundException)
            {
                GetFileMissing = true;
                return;
            }

            if (e.Exception != null && e.Exception is System.UnauthorizedAccessException)
            {
                GetAccessDenied = true;
                return;
            }

            GetErrorCount++;
            // A failure with no exception still raises GetErrorCount but adds no table entry, so
            // the table can sum to less than the count; two InvalidOperationException failures
            // leave that entry at 1, then 2.
            if (e.Exception != null)
            {
                if (!errorTypesToNumber.ContainsKey(e.Exception.GetType()))
                {
                    errorTypesToNumber[e.Exception.GetType()] = 1;
                }
                else
                {
                    errorTypesToNumber[e.Exception.GetType()]++;
                }
            }
            return;

        }

        if (e.EventType == EventKind.BackupFailed)
        {
            // Counted whatever the interruption reason; a missing exception is logged as an empty
            // string.
            Log2.Error(Localization.LogMessages.BackupStorageProcessFailed, e.FilePath, (e.Exception == null ? string.Empty : e.Exception.Message));
            GetErrorCount++;
            return;

        }

        // These two branches apply only when the run was not interrupted for a known reason; only
        // the second, an item missing on storage, counts as an error.
        if (e.EventType == EventKind.Backuped && reason == EngineInterruptedReason.Unknown)
        {
            Log2.Info(string.Format(Localization.LogMessages.BackupSuccessful, e.FilePath));
            return;
        }

        if (e.EventType == EventKind.Finished && reason == EngineInterruptedReason.Unknown)
        {
            Log2.Info(string.Format(Localization.LogMessages.BackupFailedNotExistOnStorage, e.FilePath));
            GetErrorCount++;
        }

    }

}

/// <summary>The counts as the runners ask for them: errorCollector.GetErrorCount().</summary>
internal static class ErrorCounterCounts
{
    public static int GetErrorCount(this ErrorCounter counter) { return counter.GetErrorCount; }
    /// <summary>
    /// Returns the live dictionary itself, so callers see later updates and any change they make
    /// alters the counter.
    /// </summary>
    public static Dictionary<Type, int> GetExceptionCounts(this ErrorCounter counter) { return counter.GetExceptionCounts; }
    public static bool GetFileMissing(this ErrorCounter counter) { return counter.GetFileMissing; }
    public static bool GetAccessDenied(this ErrorCounter counter) { return counter.GetAccessDenied; }
}
