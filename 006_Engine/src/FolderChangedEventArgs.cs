using System;

/// <summary>
/// Folder change arguments
/// </summary>
public class FolderChangedEventArgs : EventArgs
{
    /// <summary>
    /// Folder which changed
    /// </summary>
    private FolderWatcher2 owner;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="FolderChangedEventArgs"/> class.
    /// </summary>
    /// <param name="device">The folder.</param>
    public FolderChangedEventArgs(FolderWatcher2 device)
    {
        // The owner is set only here, so the arguments always refer to the folder that raised the
        // event.
        this.SetOwner(device);
    }

    /// <summary>
    /// Gets the folder.
    /// </summary>
    public FolderWatcher2 GetOwner()
    {
        return this.owner;
    }

    /// <summary>
    /// Sets the folder.
    /// </summary>
    private void SetOwner(FolderWatcher2 value)
    {
        this.owner = value;
    }
}
