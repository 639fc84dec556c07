// Stand-ins for the PowerShell exceptions thrown when a snap-in cannot be loaded
// (PowerShell is not available under Mono).
namespace System.Management.Automation
{
	/// <summary>
	/// Thrown by AddPSSnapIn when the snap-in is not installed.
	/// </summary>
	public class PSArgumentException : ArgumentException
	{
		public PSArgumentException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// A warning from loading a snap-in that did load.
	/// </summary>
	public class PSSnapInException : Exception
	{
		public PSSnapInException(string message) : base(message)
		{
		}
	}
}
