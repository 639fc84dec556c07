/*
 * Backup plan for a virtual machine host that can be reached through a VCenter: ConnectionHost
 * returns VCenter when it is set and Host otherwise. New plans default to port 902, and copying
 * adds VCenter to the inherited settings.
 */
using System;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Plan.VM
{
	[Serializable]
	[Obfuscation]
	public class BackupVirtualMachinesESXiPlan : BackupVirtualMachinesPlan
	{
		public string VCenter { get; set; }

		/// <summary>
		/// Return the server we connect to (VCenter / ESXi)
		/// </summary>
		public string ConnectionHost { get { return string.IsNullOrEmpty(VCenter) ? Host : VCenter; } }

		public BackupVirtualMachinesESXiPlan()
		{
			Port = 902;
		}

		public override BasePlan CreatePlanCopy()
		{
			var plan = new BackupVirtualMachinesESXiPlan();
			CopyTo(plan);
			plan.Name = PlanRepository.CreateCopyName(this);
			return plan;
		}

		public override void CopyTo(BasePlan plan)
		{
			base.CopyTo(plan);
			var p = (BackupVirtualMachinesESXiPlan)plan;
			p.VCenter = VCenter;
		}
	}
}
