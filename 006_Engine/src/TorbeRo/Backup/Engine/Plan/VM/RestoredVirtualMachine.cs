/*
 * Describes one virtual machine to restore: its host, its name and an optional new name.
 */
using System;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Plan.VM
{
	[Serializable]
	[Obfuscation(ApplyToMembers = true)]
	public class RestoredVirtualMachine: ICloneable
	{
		public string HostName { get; set; }

		public string VMName { get; set; }
		
		public string NewVMName { get; set; }

		public RestoredVirtualMachine()
		{
		}

		public RestoredVirtualMachine(string hostName, string vmName)
		{
			HostName = hostName;
			VMName = vmName;
		}
		

		/// <summary>
		/// Copies all three strings into a new instance, so lists of these can be duplicated
		/// element by element.
		/// </summary>
		public object Clone()
		{
			var vm = new RestoredVirtualMachine { HostName = HostName, VMName = VMName, NewVMName = NewVMName };
			return vm;
		}
	}
}
