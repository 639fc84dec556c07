using System;

namespace TorbeRo.Base.StreamImpl
{
    /// <summary>Progress of a scan or stream: Done of Total units.</summary>
    public class ScanProgressEventArgs : EventArgs
    {
        public ScanProgressEventArgs(long done, long total)
        {
            Done = done;
            Total = total;
        }

        public long Done { get; private set; }

        public long Total { get; private set; }
    }

    /// <summary>
    /// Options of a folder scan or stream read that is also its cancel token; ReportProgress reports progress
    /// to <see cref="ProgressChanged"/>. Storage clients and the engine derive their own options.
    /// </summary>
    public class ScanOptions : ICancelable
    {
        private volatile bool cancelled;

        public bool Cancelled
        {
            get { return cancelled; }
        }

        public void Cancel()
        {
            cancelled = true;
            EventHandler handler = WasCancelled;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public event EventHandler WasCancelled;

        public event EventHandler CancelReady;

        public event EventHandler<ScanProgressEventArgs> ProgressChanged;

        public void ReportProgress(ScanProgressEventArgs progress)
        {
            EventHandler<ScanProgressEventArgs> handler = ProgressChanged;
            if (handler != null)
                handler(this, progress);
        }
    }
}
