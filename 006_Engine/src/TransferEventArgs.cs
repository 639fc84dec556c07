using System;
using TorbeRo.Client.Command;

/// <summary>
///     Represents a class that provides a backup item and a command as event data.
/// </summary>
public class TransferEventArgs : EventArgs
{
    /// <summary>
    ///     Class constructor.
    /// </summary>
    /// <param name="taskArgs">The backup item</param>
    /// <param name="progressInfo">The backup command</param>
    public TransferEventArgs(BackupItem2 taskArgs, BackupCommand progressInfo)
    {
        // Both values are stored as passed, and null is not rejected.
        Source = taskArgs;
        Target = progressInfo;
    }

    /// <summary>
    ///     Gets the backup item.
    /// </summary>
    public BackupItem2 Source { get; private set; }

    /// <summary>
    ///     Gets the backup command
    /// </summary>
    public BackupCommand Target { get; private set; }
}
