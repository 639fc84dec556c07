using System.Collections.Generic;
using System.Xml.Serialization;

using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Client.Options;

/// <summary>
/// Settings are held in private fields with Get/Set methods instead of properties. A plain property
/// is used only for the encrypted password.
/// </summary>
public abstract class RestoreVirtualMachinesBasePlan : BaseRestorePlan
{
	private List<RestoredVirtualMachine> m_restoredVirtualMachines;
	private bool m_replaceExistingVMs;
	private string m_sourceHostName;
	private int m_port;
	private string m_destinationFolder;
	private bool m_overwriteExisting;
	private VMRestoreBehavior m_restoreBehavior;

	public List<RestoredVirtualMachine> GetRestoredVirtualMachines()
	{
		return m_restoredVirtualMachines;
	}

	public void SetRestoredVirtualMachines(List<RestoredVirtualMachine> value)
	{
		m_restoredVirtualMachines = value;
	}

	public bool GetReplaceExistingVMs()
	{
		return m_replaceExistingVMs;
	}

	public void SetReplaceExistingVMs(bool value)
	{
		m_replaceExistingVMs = value;
	}

	public string GetSourceHostName()
	{
		return m_sourceHostName;
	}

	public void SetSourceHostName(string value)
	{
		m_sourceHostName = value;
	}

	public int GetPort()
	{
		return m_port;
	}

	public void SetPort(int value)
	{
		m_port = value;
	}

	public string GetDestinationFolder()
	{
		return m_destinationFolder;
	}

	public void SetDestinationFolder(string value)
	{
		m_destinationFolder = value;
	}

	/// <summary>Gets or sets the password encrypted.</summary>
	[XmlElement("Password")]
	public string PasswordEncrypted { get; set; }

	/// <summary>Gets or sets the password.</summary>
	[XmlIgnore]
	public string Password
	{
		// The plain password is never stored; each read decrypts PasswordEncrypted.
		get { return Settings.Decrypt(PasswordEncrypted); }
		set { PasswordEncrypted = Settings.Encrypt(value); }
	}

	public bool GetOverwriteExisting()
	{
		return m_overwriteExisting;
	}

	public void SetOverwriteExisting(bool value)
	{
		m_overwriteExisting = value;
	}

	public VMRestoreBehavior GetRestoreBehavior()
	{
		return m_restoreBehavior;
	}

	public void SetRestoreBehavior(VMRestoreBehavior value)
	{
		m_restoreBehavior = value;
	}

	protected RestoreVirtualMachinesBasePlan()
	{
		// The list starts empty, not null, so callers can add machines straight away.
		SetRestoredVirtualMachines(new List<RestoredVirtualMachine>());
	}

	public List<RestoredVirtualMachine> GetVirtualMachines() => GetRestoredVirtualMachines();
}
