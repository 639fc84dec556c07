using System;

namespace TorbeRo.Base.StreamImpl
{
    /// <summary>
    /// A plain cancel flag for callers that own the cancellation themselves: it is never cancelled
    /// unless <see cref="Cancel"/> is called, and <see cref="SetCancel"/> makes it reusable.
    /// </summary>
    public class NeverCancelable : ICancelable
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

        public void SetCancel(bool value)
        {
            cancelled = value;
        }

        public event EventHandler WasCancelled;

        public event EventHandler CancelReady;
    }
}
