using System.Collections.Generic;

/// <summary>
/// Represents queue of backup items with calculated data size.
/// </summary>
public class SizeTrackingQueue<T> where T : VersionedBackupItem
{
    /// <summary>
    /// All items added to the queue.
    /// </summary>
    private List<T> items;

    /// <summary>
    /// Total size of data to backup.
    /// </summary>
    private long totalSize;

    /// <summary>
    /// Holds only the items not yet dequeued, while the items list keeps every item added since the
    /// last Clear2, so the two counts diverge after a Dequeue.
    /// </summary>
    private readonly Queue<T> source = new Queue<T>();

    /// <summary>
    /// Initializes a new instance of the <see cref="SizeTrackingQueue{T}" /> class.
    /// </summary>
    public SizeTrackingQueue()
    {
        // SetItems is public and replaces the list without touching the queue, so later Add2 calls
        // append to whatever list the caller supplied.
        this.SetItems(new List<T>());
    }

    /// <summary>
    /// Gets the items.
    /// </summary>
    public List<T> GetItems()
    {
        return this.items;
    }

    /// <summary>
    /// Sets the items.
    /// </summary>
    public void SetItems(List<T> value)
    {
        this.items = value;
    }

    /// <summary>
    /// Gets the total size of data to backup.
    /// </summary>
    public long GetTotalSize()
    {
        return this.totalSize;
    }

    /// <summary>
    /// Sets the total size of data to backup.
    /// </summary>
    private void SetTotalSize(long value)
    {
        this.totalSize = value;
    }

    /// <summary>
    /// Adds the item.
    /// </summary>
    /// <param name="backupPlan">The backup item.</param>
    public void Add2(T backupPlan)
    {
        // The size is added before enqueueing, so an overflowing sum throws OverflowException and
        // leaves both the queue and the items list unchanged.
        this.SetTotalSize(checked(this.GetTotalSize() + backupPlan.CompressedSize));
        this.source.Enqueue(backupPlan);
        // Dequeue never removes from this list and never subtracts from the total size, so the
        // total always covers every item added since construction.
        this.GetItems().Add(backupPlan);
    }

    /// <summary>
    /// Pops the item from queue.
    /// </summary>
    /// <returns>Item from queue.</returns>
    public T Dequeue()
    {
        // Throws InvalidOperationException when the queue is empty; check IsEmpty or PendingCount
        // first.
        return this.source.Dequeue();
    }

    /// <summary>
    /// Peeks the item.
    /// </summary>
    /// <returns> Item from queue head, keeps it in the queue. </returns>
    public T Peek()
    {
        return this.source.Peek();
    }

    /// <summary>
    /// Gets the queue count.
    /// </summary>
    /// <value>
    /// The queue count.
    /// </value>
    public int PendingCount
    {
        get { return this.source.Count; }
    }

    /// <summary>
    /// Determines whether this instance is empty.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance is empty; otherwise, <c>false</c>.
    /// </returns>
    public bool IsEmpty()
    {
        return this.source.Count == 0;
    }

    /// <summary>
    /// Clears the queue.
    /// </summary>
    public void Clear2()
    {
        // The total size is not reset here and keeps growing across Clear2 calls.
        this.source.Clear();
        this.GetItems().Clear();
    }
}
