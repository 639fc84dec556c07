using System;
using TorbeRo.Backup.VM;
using TorbeRo.Base.StreamImpl;

/// <summary>
/// A cancellation token that also carries progress: the runner subscribes its progress handlers,
/// the server client (SQL Server, VMware) reports progress through it and checks Cancelled.
/// </summary>
public interface IBackupCancellation : ICancelable
{
    void AddProgressHandler(EventHandler<ProgressEventArgs2> handler);

    void RemoveProgressHandler(EventHandler<ProgressEventArgs2> handler);

    void ReportProgress(int progress, int total);
}

/// <summary>
/// The IBackupCancellation of a run: Cancel sets Cancelled and raises WasCancelled once;
/// ReportProgress passes progress on to every subscribed handler.
/// </summary>
public class CancellationController : IBackupCancellation
{
    private readonly object sync = new object();
    private EventHandler<ProgressEventArgs2> progressChanged;
    private volatile bool cancelled;

    public bool Cancelled
    {
        get { return cancelled; }
    }

    public event EventHandler WasCancelled;

    public event EventHandler CancelReady;

    public void Cancel()
    {
        lock (sync)
        {
            if (cancelled)
                return;
            cancelled = true;
        }
        EventHandler handler = WasCancelled;
        if (handler != null)
            handler(this, EventArgs.Empty);
    }

    /// <summary>Called by the operation once it has stopped after a cancel.</summary>
    public void OnCancelReady()
    {
        EventHandler handler = CancelReady;
        if (handler != null)
            handler(this, EventArgs.Empty);
    }

    public void AddProgressHandler(EventHandler<ProgressEventArgs2> handler)
    {
        lock (sync)
            progressChanged += handler;
    }

    public void RemoveProgressHandler(EventHandler<ProgressEventArgs2> handler)
    {
        lock (sync)
            progressChanged -= handler;
    }

    public void ReportProgress(int progress, int total)
    {
        EventHandler<ProgressEventArgs2> handler = progressChanged;
        if (handler != null)
            handler(this, new ProgressEventArgs2(progress, total));
    }
}

/// <summary>The progress subscriptions as the VMware runner calls them (B adds, b removes).</summary>
public static class BackupCancellationHandlers
{
    public static void B(this IBackupCancellation cancellation, EventHandler<ProgressEventArgs2> handler) { cancellation.AddProgressHandler(handler); }
    public static void b(this IBackupCancellation cancellation, EventHandler<ProgressEventArgs2> handler) { cancellation.RemoveProgressHandler(handler); }
}
