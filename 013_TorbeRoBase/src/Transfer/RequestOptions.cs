using System;
using TorbeRo.Base;

/// <summary>
/// What a storage request is told by its caller, and tells back: whether it is cancelled, and how
/// far it has come. Global, as its callers (the Walrus client) import no common TorbeRo.Base
/// namespace. Cancel raises the cancel handlers once; ReportProgress keeps the position and passes
/// it to the progress handlers; Finish raises the finished handlers.
/// </summary>
public class RequestOptions
{
    private volatile bool cancelled;
    private EventHandler cancelHandlers;
    private EventHandler<ProgressInfo> progressHandlers;
    private EventHandler finishedHandlers;

    /// <summary>Bytes done so far.</summary>
    public long Transferred { get; set; }

    /// <summary>Bytes of the whole transfer, 0 while unknown.</summary>
    public long Total { get; set; }

    public bool IsCancelled
    {
        get { return cancelled; }
    }

    public bool IsCanceled()
    {
        return cancelled;
    }

    public void Cancel()
    {
        if (cancelled)
            return;
        cancelled = true;
        EventHandler handler = cancelHandlers;
        if (handler != null)
            handler(this, EventArgs.Empty);
    }

    public void AddCancelHandler(EventHandler handler)
    {
        cancelHandlers += handler;
    }

    public void AddProgressHandler(EventHandler<ProgressInfo> handler)
    {
        progressHandlers += handler;
    }

    /// <summary>Reports the bytes done so far, out of <see cref="Total"/>.</summary>
    public void ReportProgress(long transferred)
    {
        int percent = Total > 0 ? (int)Math.Min(100L, transferred * 100L / Total) : 0;
        ReportProgress(ProgressInfo.Create(percent, transferred, Total));
    }

    public void ReportProgress(ProgressInfo info)
    {
        Transferred = info.Position;
        if (info.Length > 0)
            Total = info.Length;
        EventHandler<ProgressInfo> handler = progressHandlers;
        if (handler != null)
            handler(this, info);
    }

    public void AddFinishedHandler(EventHandler handler)
    {
        finishedHandlers += handler;
    }

    public void Finish()
    {
        EventHandler handler = finishedHandlers;
        if (handler != null)
            handler(this, EventArgs.Empty);
    }
}
