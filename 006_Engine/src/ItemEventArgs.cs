using System;

/// <summary>
/// One transfer item that a queue has finished. A handler that deals with the item itself sets
/// IsHandled, so the handlers after it leave the item alone.
/// </summary>
public class ItemEventArgs : EventArgs
{
    public ItemEventArgs(BackupItem2 item)
    {
        Item = item;
    }

    public BackupItem2 Item { get; private set; }

    public bool IsHandled { get; set; }

    public BackupItem2 GetItem() { return Item; }
}

/// <summary>One item an operation reports (the worker's ItemEventArgs&lt;T&gt;): GetItem gives it.</summary>
public class ItemEventArgs<T> : PayloadEventArgs<T>
{
    public ItemEventArgs(T item) : base(item)
    {
    }
}
