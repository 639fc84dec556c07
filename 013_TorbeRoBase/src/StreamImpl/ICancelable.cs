using System;

namespace TorbeRo.Base.StreamImpl
{
    /// <summary>
    /// A cancellation token that long operations poll (<see cref="Cancelled"/>) or listen to
    /// (<see cref="WasCancelled"/>).
    /// </summary>
    public interface ICancelable
    {
        bool Cancelled { get; }

        void Cancel();

        /// <summary>Raised by <see cref="Cancel"/>, after <see cref="Cancelled"/> turns true.</summary>
        event EventHandler WasCancelled;

        /// <summary>Raised by an implementation when a cancelled operation has stopped.</summary>
        event EventHandler CancelReady;
    }
}
