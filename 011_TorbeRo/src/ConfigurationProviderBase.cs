using System;
using System.Management.Automation.Runspaces;

/// <summary>
/// A local PowerShell session whose runspace is built from a configuration.
/// </summary>
public abstract class ConfigurationProviderBase : ConnectionBase
{
	/// <summary>
	/// Creates the configuration of the local runspace.
	/// </summary>
	protected abstract RunspaceConfiguration CreateConfiguration();

	/// <summary>
	/// Opens a local runspace with the configuration of <see cref="CreateConfiguration"/>.
	/// </summary>
	protected override void Connect(QueryOptions cancel)
	{
		SetRunspace(RunspaceFactory.CreateRunspace(CreateConfiguration()));

		if (cancel != null && cancel.IsCancelled)
		{
			throw new OperationCanceledException();
		}

		GetRunspace().Open();
	}
}
