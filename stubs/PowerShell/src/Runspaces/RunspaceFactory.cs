// Stand-in for System.Management.Automation.Runspaces.RunspaceFactory (PowerShell is not
// available under Mono).
namespace System.Management.Automation.Runspaces
{
	public static class RunspaceFactory
	{
		public static Runspace CreateRunspace(RunspaceConfiguration configuration)
		{
			return new Runspace(configuration, null);
		}

		public static Runspace CreateRunspace(WSManConnectionInfo connectionInfo)
		{
			return new Runspace(null, connectionInfo);
		}
	}
}
