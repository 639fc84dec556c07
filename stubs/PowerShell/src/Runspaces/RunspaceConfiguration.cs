// Stand-in for System.Management.Automation.Runspaces.RunspaceConfiguration (PowerShell is not
// available under Mono): loads snap-ins of the stand-in Exchange (src/StandInExchange.cs).
using System.Collections.Generic;

namespace System.Management.Automation.Runspaces
{
	public class RunspaceConfiguration
	{
		private readonly List<string> _snapIns = new List<string>();

		private RunspaceConfiguration()
		{
			Exchange = StandInExchange.Load();
		}

		/// <summary>
		/// The stand-in Exchange installed on this machine, or null when there is none.
		/// </summary>
		internal StandInExchange Exchange { get; private set; }

		internal bool HasSnapIns
		{
			get { return _snapIns.Count > 0; }
		}

		public static RunspaceConfiguration Create()
		{
			return new RunspaceConfiguration();
		}

		/// <summary>
		/// Adds a snap-in that the stand-in Exchange's data lists; any other name throws
		/// <see cref="PSArgumentException"/>, as PowerShell does for a snap-in that is not installed.
		/// </summary>
		public void AddPSSnapIn(string name, out PSSnapInException warning)
		{
			warning = null;
			if (Exchange == null || !Exchange.HasSnapIn(name))
			{
				throw new PSArgumentException(string.Format("The Windows PowerShell snap-in '{0}' is not installed on this computer.", name));
			}

			_snapIns.Add(name);
		}
	}
}
