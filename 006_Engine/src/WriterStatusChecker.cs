/*
 * Throws a logged WriterStatusException when a writer's state or failure code is missing from its
 * allowed list; a null list skips that check.
 */
using System;
using System.Collections.Generic;
using Alphaleonis.Win32.Vss;
using TorbeRo.Backup.Engine.Utils.VSS;

static class WriterStatusChecker
{
    public static void ThrowIfWriterFailed(string writerName, VssWriterStatusInfo statusInfo, List<VssWriterState> allowedStates, List<VssError> allowedErrors)
    {
        // The state is tested before the failure code, and both checks raise the same exception
        // built from writerName and statusInfo.
        if (allowedStates != null && !allowedStates.Contains(statusInfo.State))
        {
            Log2.Error3(WriterStatusException.GenerateErrorMessage(statusInfo));
            throw WriterStatusException.CreateStatusException(writerName, statusInfo);
        }
        if (allowedErrors != null && !allowedErrors.Contains(statusInfo.Failure))
        {
            Log2.Error3(WriterStatusException.GenerateErrorMessage(statusInfo));
            throw WriterStatusException.CreateStatusException(writerName, statusInfo);
        }
    }
}
