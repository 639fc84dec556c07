using System.Management.Automation;

/// <summary>
/// Wraps one object returned by a PowerShell command.
/// </summary>
public abstract class PowerShellObject
{
	private readonly PSObject _psObject;

	/// <summary>
	/// Initializes a new instance of the <see cref="PowerShellObject"/> class.
	/// </summary>
	/// <param name="psObject">Source instance.</param>
	protected PowerShellObject(PSObject psObject)
	{
		_psObject = psObject;
	}

	/// <summary>
	/// Gets the source instance.
	/// </summary>
	public PSObject GetPsObject()
	{
		return _psObject;
	}
}
