/*
 * Runs an operation on a thread-pool thread for a WCF service call and hands the outcome back to
 * the calling client. Start saves the client's callback channel from the current operation
 * context, then invokes RunOperation asynchronously. When the work finishes, the completion
 * callback calls OnBegin, collects the result or the exception, and logs any failure. It then
 * passes both to OnCompleted, where subclasses report to the client through the saved callback
 * field.
 */
using System;
using TorbeRo.Backup.Engine.Status.Monitoring;
using System.ServiceModel;

internal abstract class AsyncOperationBase<T0>
{
	protected IPlanStatusMonitorCallback callback;

	public void Start()
	{
		// OperationContext.Current is only set on a thread serving a WCF operation, so Start must
		// be called from inside one. The field is filled before the work is queued because
		// subclasses read it later in OnCompleted.
		callback = OperationContext.Current.GetCallbackChannel<IPlanStatusMonitorCallback>();
		Func<IPlanStatusMonitorCallback, T0> d = new Func<IPlanStatusMonitorCallback, T0>(Work);
		AsyncCallback completeCallback = new AsyncCallback(delegate(IAsyncResult r)
		{
			try
			{
				this.OnBegin();
				Exception ex = null;
				T0 result = default(T0);
				try
				{
					// EndInvoke rethrows whatever RunOperation threw; result then stays
					// default(T0), for example 0 for long or null for a list.
					result = d.EndInvoke(r);
				}
				catch (Exception exception)
				{
					ex = exception;
					LogFacade.LogError(string.Format(LocalizedStrings.PlanStatusMonitorSocketCallOfType, OperationName), ex);
				}
				// Reached on both success and failure; ex is null on success.
				this.OnCompleted(result, ex);
			}
			catch (Exception exc)
			{
				// Catches faults thrown by OnBegin or OnCompleted, such as a failed call on the
				// client channel, so they are logged instead of thrown on the thread-pool thread.
				LogFacade.LogError(string.Format(LocalizedStrings.PlanStatusMonitorSocketCallEndOfType, OperationName), exc);
			}
		});
		d.BeginInvoke(callback, completeCallback, null);
	}

	private T0 Work(IPlanStatusMonitorCallback cb)
	{
		return RunOperation();
	}

	protected abstract T0 RunOperation();

	protected virtual void OnBegin()
	{
	}

	protected virtual void OnCompleted(T0 result, Exception exception)
	{
	}

	protected virtual string OperationName
	{
		// Used in the failure log messages; EstimateSizeTask does not override it and has T0 =
		// long, so its name here is "Int64".
		get { return typeof(T0).Name; }
	}

	public void Execute() { Start(); }
}
