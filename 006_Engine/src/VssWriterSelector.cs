/*
 * Tells which writer states and errors are acceptable at each VSS stage. GetStatesAndErrors maps
 * the stage to one pair of overridable lists. Every base list is null, so a subclass such as
 * DefaultVssWriterSelector must override them for the result to hold values.
 */
using System;
using System.Collections.Generic;
using Alphaleonis.Win32.Vss;

internal class VssWriterSelector
{
    ///<summary>
    ///Each switch case requires different acceptable parameters and the parameters which used in one method are not
    ///necessarily acceptable for other.
    /// </summary>
    public void GetStatesAndErrors(OperationResult stage, out List<VssWriterState> acceptedWriterState,
         out List<VssError> acceptedError)
    {
        // Succeeded picks the prepare lists, Pending the snapshot lists and Failed the complete
        // lists.
        switch (stage)
        {
            case OperationResult.Succeeded:
                acceptedWriterState = GetPrepareWriterStates();
                acceptedError = GetPrepareErrors();
                break;
            case OperationResult.Pending:
                acceptedWriterState = GetSnapshotWriterStates();
                acceptedError = GetSnapshotErrors();
                break;
            case OperationResult.Failed:
                acceptedWriterState = GetCompleteWriterStates();
                acceptedError = GetCompleteErrors();
                break;
            // Any other stage throws, so both out values are set whenever the method returns.
            default:
                throw new Exception(string.Format("Unsupported VSSAction for retry defined: {0}", stage));
        
        }
    }

    /// <summary>
    /// A null result here reaches the caller unchanged.
    /// </summary>
    protected virtual List<VssWriterState> GetPrepareWriterStates()
    {
        return null;
    }

    protected virtual List<VssWriterState> GetSnapshotWriterStates()
    {
        return null;
    }

    protected virtual List<VssWriterState> GetCompleteWriterStates()
    {
        return null;
    }

    protected virtual List<VssError> GetPrepareErrors()
    {
        return null;
    }

    protected virtual List<VssError> GetSnapshotErrors()
    {
        return null;
    }

    protected virtual List<VssError> GetCompleteErrors()
    {
        return null;
    }
}
