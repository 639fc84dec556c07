/*
 * Repeats a VSS writer status check until it passes, the attempts run out or the caller cancels.
 * Each attempt calls prepare and then session.CheckWriterStatus. Only a WriterStatusException
 * leads to a retry, after a 600-second wait spent in one-second ticks that report the remaining
 * time to subscribed handlers. Cancellation pulses a shared lock object to end the current tick
 * early.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Utils.VSS;
using TorbeRo.Base.StreamImpl;
using Obfuscated.Strings;

class WriterRetryRunner
{
    /// <summary>
    /// 600000 ms is 600 seconds between attempts; the log call passes 600 as a literal, so both
    /// must change together.
    /// </summary>
    private const int RetryDelayMilliseconds = 600000;
    private const int TickMilliseconds = 1000;
    /// <summary>
    /// Set on each run to retryCount + 1 total attempts.
    /// </summary>
    private int attemptsLeft;
    private EventHandler<RetryEventArgs> retryHandler;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddRetryHandler(EventHandler<RetryEventArgs> handler)
    {
        // Synchronized on this instance so concurrent add and remove calls do not lose handlers.
        retryHandler = (EventHandler<RetryEventArgs>)Delegate.Combine(retryHandler, handler);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveRetryHandler(EventHandler<RetryEventArgs> handler)
    {
        retryHandler = (EventHandler<RetryEventArgs>)Delegate.Remove(retryHandler, handler);
    }

    private void ReportStatus(string message)
    {
        Log2.Debug3(message);
        if (retryHandler != null)
        {
            retryHandler(this, new RetryEventArgs(message));
        }
    }

    public void RunWithRetry(VssBackupSession session, OperationResult result, Action prepare, int retryCount, ICancelable cancelable)
    {
        // For example, retryCount 2 gives 3 attempts; checked makes int.MaxValue throw
        // OverflowException instead of wrapping.
        this.attemptsLeft = checked(retryCount + 1);
        object o = new object();
        if (cancelable != null)
        {
            // The handler blocks until the runner releases o, which it does inside Monitor.Wait or
            // once the run ends, so the pulse wakes a waiting tick.
            cancelable.WasCancelled += delegate (object s, EventArgs ea)
            {
                lock (o)
                {
                    Monitor.Pulse(o);
                }
            };
        }
        lock (o)
        {
            while (true)
            {
                // Called before every attempt, including the first.
                prepare();
                try
                {
                    session.CheckWriterStatus(result);
                    break;
                }
                catch (WriterStatusException exception)
                {
                    Log2.InfoFormat3(AppStrings.StringTable.CE(), exception.StatusInfo.Failure, exception.StatusInfo.State);
                    // Decrement, then test: at zero the caught exception is rethrown with its
                    // stack intact.
                    if ((this.attemptsLeft = checked(this.attemptsLeft - 1)) == 0)
                    {
                        throw;
                    }
                    Log2.InfoFormat3(AppStrings.StringTable.Ce(), this.attemptsLeft, 600);
                    DateTime time = DateTime.Now.AddMilliseconds((double)RetryDelayMilliseconds);
                    DateTime nextTick = DateTime.Now;
                    while (true)
                    {
                        // Ticks advance from the previous tick rather than from now, so a late
                        // wake-up shortens the next wait and an overdue tick is skipped without
                        // sleeping.
                        nextTick = nextTick.AddMilliseconds((double)TickMilliseconds);
                        TimeSpan wait = nextTick.Subtract(DateTime.Now);
                        if (wait.TotalMilliseconds > 0.0)
                        {
                            Monitor.Wait(o, wait);
                            // Checked after every wake, whether it came from a pulse or from the
                            // timeout.
                            if ((cancelable != null) && cancelable.Cancelled)
                            {
                                throw new OperationCanceledException();
                            }
                            TimeSpan remaining = time.Subtract(DateTime.Now);
                            // Once the 600 seconds have passed, the inner loop ends and the outer
                            // loop makes the next attempt.
                            if (remaining.TotalMilliseconds <= 0.0)
                            {
                                break;
                            }
                            this.ReportStatus(string.Format(Resources.strRetryingOperationIn, string.Format(AppStrings.StringTable.CF(), remaining)));
                        }
                    }
                }
            }
        }
    }
}
