using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

/// <summary>
/// A PowerShell session which runs commands; derived classes open its runspace.
/// </summary>
public abstract class ConnectionBase
{
	private Runspace _runspace;

	/// <summary>
	/// Opens the runspace and stores it with <see cref="SetRunspace"/>.
	/// </summary>
	/// <param name="cancel">Optional <see cref="QueryOptions"/> object is used to track operation cancellation.</param>
	protected abstract void Connect(QueryOptions cancel);

	protected void SetRunspace(Runspace runspace)
	{
		_runspace = runspace;
	}

	protected Runspace GetRunspace()
	{
		return _runspace;
	}

	/// <summary>
	/// Runs a command, connecting first if no runspace is open yet, and returns its output objects.
	/// </summary>
	/// <param name="command">A command.</param>
	/// <param name="options">Optional query options; <c>null</c> means no cancellation.</param>
	/// <returns>The output objects.</returns>
	public IEnumerable<PSObject> GetShellObjectValue(string command, QueryOptions options)
	{
		if (_runspace == null)
		{
			Connect(options);
		}

		if (options != null && options.IsCancelled)
		{
			throw new OperationCanceledException();
		}

		using (var pipeline = _runspace.CreatePipeline(command))
		{
			return pipeline.Invoke();
		}
	}
}
