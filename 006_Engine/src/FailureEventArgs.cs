using System;

/// <summary>
///     Represents a class that provides data about a failed backup item.
/// </summary>
public class FailureEventArgs : EventArgs
{
    #region Constructors

    /// <summary>
    ///     Class constructor.
    /// </summary>
    /// <param name="err">An exception occured during task.</param>
    /// <param name="args">The backup item that failed</param>
    public FailureEventArgs(Exception err, BackupItem2 args)
    {
        // Message is the item's RemotePath, not the exception text. A null item throws here.
        Message = args.RemotePath;
        Error = err;
        Context = args;
    }

    #endregion

    /// <summary>
    ///     Gets the remote path of the failed backup item.
    /// </summary>
    public string Message { get; private set; }

    /// <summary>
    ///     Gets a task exception.
    /// </summary>
    public Exception Error { get; private set; }

    /// <summary>
    ///     Gets the failed backup item.
    /// </summary>
    public BackupItem2 Context { get; private set; }

    public Exception GetException() { return Error; }
    public bool IsFatal() { return BackupQueue.IsFatalError(Error); }
}
