/*
 * Holds a cancellation flag and two events. Cancel sets the flag and then raises WasCancelled,
 * while handlers added to CancelReady are stored but never raised by this class. Both events add
 * and remove handlers with a compare-exchange retry loop rather than a lock.
 */
using System;

using TorbeRo.Base.StreamImpl;

/// <summary>
/// Implementation of ICancelable 
/// </summary>
public class CancelToken : ICancelable
{
    /// <summary>
    /// Event for cancel 
    /// </summary>
    private EventHandler wasCancelled;

    /// <summary>
    /// Backing variable for Cancelled
    /// </summary>
    private bool cancelled;

    /// <summary>
    /// Handlers of the CancelReady event
    /// </summary>
    private EventHandler cancelReady;

    /// <summary>
    ///     Cancels operation
    /// </summary>
    public void Cancel()
    {
        // The flag is set before any handler runs, so a handler that reads Cancelled already sees
        // true.
        this.SetCancelled(true);

        if (wasCancelled != null)
        {
            wasCancelled(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Cancelled state
    /// </summary>
    public bool Cancelled
    {
        get
        {
            return cancelled;
        }
    }

    /// <summary>
    /// Sets the cancelled state
    /// </summary>
    public void SetCancelled(bool value)
    {
        // Setting false clears the flag without raising any event.
        cancelled = value;
    }

    /// <summary>
    ///     Event occurs on Cancel
    /// </summary>
    public event EventHandler WasCancelled
    {
        add
        {
            // Builds the combined list from a snapshot and swaps it in only if the field still
            // holds that snapshot. If another thread changed the field meanwhile, CompareExchange
            // returns the newer list and the loop retries with it.
            EventHandler eventHandler = wasCancelled;
            EventHandler eventHandler1;
            do
            {
                eventHandler1 = eventHandler;
                EventHandler eventHandler2 = (EventHandler)Delegate.Combine(eventHandler1, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref wasCancelled, eventHandler2, eventHandler1);
            } while (eventHandler != eventHandler1);
        }

        remove
        {
            EventHandler eventHandler = wasCancelled;
            EventHandler eventHandler1;
            do
            {
                eventHandler1 = eventHandler;
                // Removing a handler that is not in the list leaves the list unchanged; removing
                // the only remaining handler leaves null.
                EventHandler eventHandler2 = (EventHandler)Delegate.Remove(eventHandler1, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref wasCancelled, eventHandler2, eventHandler1);
            } while (eventHandler != eventHandler1);
        }
    }

    /// <summary>
    ///     CancelReady event of ICancelable
    /// </summary>
    public event EventHandler CancelReady
    {
        add
        {
            // Same retry loop as WasCancelled, applied to the CancelReady handler list.
            EventHandler eventHandler = cancelReady;
            EventHandler eventHandler1;
            do
            {
                eventHandler1 = eventHandler;
                EventHandler eventHandler2 = (EventHandler)Delegate.Combine(eventHandler1, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref cancelReady, eventHandler2, eventHandler1);
            } while (eventHandler != eventHandler1);
        }

        remove
        {
            EventHandler eventHandler = cancelReady;
            EventHandler eventHandler1;
            do
            {
                eventHandler1 = eventHandler;
                EventHandler eventHandler2 = (EventHandler)Delegate.Remove(eventHandler1, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref cancelReady, eventHandler2, eventHandler1);
            } while (eventHandler != eventHandler1);
        }
    }
}
