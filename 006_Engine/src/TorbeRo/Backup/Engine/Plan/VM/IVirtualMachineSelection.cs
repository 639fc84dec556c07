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

	/// <summary>The restore wizard's names for the selection's values.</summary>
	public static class VirtualMachineSelectionExtensions
	{
		public static string GetServer(this IVirtualMachineSelection selection) { return selection.Host; }
		public static string GetLogin(this IVirtualMachineSelection selection) { return selection.UserName; }
		public static string GetPassword(this IVirtualMachineSelection selection) { return selection.Password; }
		public static List<RestoredVirtualMachine> GetCheckedVirtualMachines(this IVirtualMachineSelection selection) { return selection.VirtualMachines; }
		public static bool GetOverwrite(this IVirtualMachineSelection selection) { return selection.Overwrite; }
		public static VMRestoreBehavior GetRestoreBehavior(this IVirtualMachineSelection selection) { return selection.RestoreBehavior; }
		public static bool GetPowerOnAfterRestore(this IVirtualMachineSelection selection) { return selection.PowerOnAfterRestore; }
	}
}
