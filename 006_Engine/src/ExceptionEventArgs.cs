using System;

/// <summary>
///     Represents a class that provides an exception as event data.
/// </summary>
public class ExceptionEventArgs : EventArgs
{
    /// <summary>
    ///     Class constructor.
    /// </summary>
    /// <param name="exception">An exception occured during task.</param>
    public ExceptionEventArgs(Exception exception)
    {
        Error = exception;
        Handled = false;

    }

    /// <summary>
    /// The second argument sets Handled. It defaults to false in the single-argument constructor.
    /// </summary>
    public ExceptionEventArgs(Exception exception, bool error)
    {
        Error = exception;
        Handled = error;

    }

    /// <summary>
    ///     Gets a task exception.
    /// </summary>
    public Exception Error { get; private set; }

    /// <summary>
    ///     Gets the flag passed with the exception
    /// </summary>
    public bool Handled { get; private set; }

    private BackupItem2 item;

    /// <summary>The exception of a failed item (RestoreTask.AddErrorHandler).</summary>
    public ExceptionEventArgs(Exception exception, BackupItem2 item) : this(exception) { this.item = item; }

    public BackupItem2 Item() { return item; }

    public Exception Exception() { return Error; }
}
