using System;

/// <summary>
/// Event data carrying one value: the account id of deleted files (ConsoleActions.DeletedFilesChanged,
/// read by the overview page) or the status of a download (RestoreBackupPlan).
/// </summary>
public class StatusEventArgs<T> : EventArgs
{
    private readonly T value;

    public StatusEventArgs(T value)
    {
        this.value = value;
    }

    public T GetValue()
    {
        return value;
    }
}
