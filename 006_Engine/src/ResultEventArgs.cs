using System;

/// <summary>
///     Represents a class that provides a file version item as event data.
/// </summary>
public class ResultEventArgs : EventArgs
{
    /// <summary>
    ///     Class constructor.
    /// </summary>
    /// <param name="state">The file version item.</param>
    public ResultEventArgs(FileVersionItem state)
    {
        Result = state;
    }

    /// <summary>
    ///     Gets the file version item.
    /// </summary>
    public FileVersionItem Result { get; internal set; }
}
