using System;

/// <summary>
///     Represents a class that provides a backup folder record as event data.
/// </summary>
public class RecordEventArgs : EventArgs
{
    /// <summary>
    ///     Class constructor.
    /// </summary>
    /// <param name="task">The backup folder record.</param>
    public RecordEventArgs(BackupFolder2 task)
    {
        // The setter is internal, so code in the same assembly can swap the record after the event
        // is created.
        Record = task;
    }

    /// <summary>
    ///     Gets the backup folder record.
    /// </summary>
    public BackupFolder2 Record { get; internal set; }
}
