using System;
using System.Collections.Generic;
using TorbeRo.Backup.BackupService;

/// <summary>
/// Tallies per-item failures for one run; missing files and denied access are kept as flags rather
/// than counted.
/// </summary>
internal class ErrorCounter
{
    private bool fileMissing;
    private bool accessDenied;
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
        // Removed items are never counted, whatever the reason.
        if (e.GetState() == EventKind.Removed)
        {
            return;
        }

        if (e.GetState() == EventKind.Failed)
        {
            // Cancellation and aborted requests are not failures of the item, so they leave every
            // counter untouched.
            if (e.Error != null && e.Error is OperationCanceledException)
            {
                return;
            }
            
            if (e.Error != null && e.Error is TorbeRo.Base.Exceptions.RequestAbortedException)
            {
                return;
            }

            if (e.Error != null && e.Error is System.Threading.Tasks.TaskCanceledException)
            {
                return;
            }

            // A missing file or denied access sets its flag once and does not raise the error
            // count or the per-type tally.
            if (e.Error != null && e.Error is System.IO.FileNotFoundException)
            {
                GetFileMissing = true;
                return;
            }

            if (e.Error != null && e.Error is System.UnauthorizedAccessException)
            {
                GetAccessDenied = true;
                return;
            }

            // Failures with a null exception raise the count but add nothing to the per-type
            // tally, so the tally can sum to less than the count.
            GetErrorCount++;
            if (e.Error != null)
            {
                if (!errorTypesToNumber.ContainsKey(e.Error.GetType()))
                {
                    errorTypesToNumber[e.Error.GetType()] = 1;
                }
                else
                {
                    errorTypesToNumber[e.Error.GetType()]++;
                }
            }
            return;

        }

        if (e.GetState() == EventKind.BackupFailed)
        {
            Log2.Error(Localization.LogMessages.BackupStorageProcessFailed, e.HistoryPath, (e.Error == null ? string.Empty : e.Error.Message));
            GetErrorCount++;
            return;

        }

        // These two branches count only when the run was not interrupted for a known reason.
        if (e.GetState() == EventKind.Backuped && reason == EngineInterruptedReason.Unknown)
        {
            Log2.Info(string.Format(Localization.LogMessages.BackupSuccessful, e.HistoryPath));
            GetErrorCount++;
            return;
        }

        if (e.GetState() == EventKind.Finished && reason == EngineInterruptedReason.Unknown)
        {
            Log2.Info(string.Format(Localization.LogMessages.BackupFailedNotExistOnStorage, e.HistoryPath));
            GetErrorCount++;
        }

    }

}
