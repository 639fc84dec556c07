using System.Collections.Generic;

namespace TorbeRo.Backup.Engine.Plan.VM
{
	/// <summary>
	/// The machines and the target host a VMware restore plan holds, as the restore wizard reads and
	/// writes them.
	/// </summary>
	public interface IVirtualMachineSelection
	{
		List<RestoredVirtualMachine> VirtualMachines { get; set; }

		/// <summary>The server the machines are restored to.</summary>
		string Host { get; set; }

		string UserName { get; set; }

		string Password { get; set; }

		bool Overwrite { get; set; }

		VMRestoreBehavior RestoreBehavior { get; set; }

		bool PowerOnAfterRestore { get; set; }
	}
}
