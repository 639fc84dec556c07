/*
 * At the prepare and complete stages, accepts only Stable writers and only Success errors. After
 * the snapshot it also accepts WaitingForBackupComplete.
 */
using Alphaleonis.Win32.Vss;
using System.Collections.Generic;

internal class DefaultVssWriterSelector : VssWriterSelector
{
    protected override List<VssWriterState> GetCompleteWriterStates()
    {
        // Each call returns a new list, so callers may change it freely.
        return new List<VssWriterState>()
        {
            VssWriterState.Stable,
        };
    }

    /// <summary>
    /// At the snapshot stage CompleteBackup has not been called yet, so writers may still be
    /// waiting for it.
    /// </summary>
    protected override List<VssWriterState> GetSnapshotWriterStates()
    {
        return new List<VssWriterState>()
        {
            VssWriterState.Stable,
            VssWriterState.WaitingForBackupComplete,
        };
    }

    protected override List<VssWriterState> GetPrepareWriterStates()
    {
        return new List<VssWriterState>()
        {
          VssWriterState.Stable,
        };
    }

    protected override List<VssError> GetCompleteErrors()
    {
        return new List<VssError>()
        {
            VssError.Success,
        };
    }

    protected override List<VssError> GetPrepareErrors()
    {
        return new List<VssError>()
        {
            VssError.Success,
        };
    }

    protected override List<VssError> GetSnapshotErrors()
    {
        return new List<VssError>()
        {
            VssError.Success,
        };
    }
}
