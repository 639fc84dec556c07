/*
 * Restore plan for virtual machines on an ESXi host or VCenter that fixes its plan type and
 * exposes the base-class settings through IVirtualMachineSelection. The interface's Host maps to
 * VCenter, not to the source host name, and Overwrite maps to the base overwrite flag; new plans
 * default to port 902.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Plan.VM
{
    [Serializable]
	[Obfuscation(ApplyToMembers = true)]
	public class RestoreVirtualMachinesESXiPlan : RestoreVirtualMachinesBasePlan, IVirtualMachineSelection
	{
		public RestoreVirtualMachinesESXiPlan()
		{
			SetPort(902);
		}

		public string VCenter { get; set; }

		public string Datastore { get; set; }

		public string UserName { get; set; }

		public bool PowerOnAfterRestore { get; set; }

		List<RestoredVirtualMachine> IVirtualMachineSelection.VirtualMachines
		{
			get { return GetRestoredVirtualMachines(); }
			set { SetRestoredVirtualMachines(value); }
		}

		string IVirtualMachineSelection.Host
		{
			get { return VCenter; }
			set { VCenter = value; }
		}

		bool IVirtualMachineSelection.Overwrite
		{
			get { return GetOverwriteExisting(); }
			set { SetOverwriteExisting(value); }
		}

		VMRestoreBehavior IVirtualMachineSelection.RestoreBehavior
		{
			get { return GetRestoreBehavior(); }
			set { SetRestoreBehavior(value); }
		}

		public override RestorePlanType RestorePlanType
		{
			get { return RestorePlanType.VMwareMachine; }
			set {}
		}

        public override BasePlan CreatePlanCopy()
        {
            var plan = new RestoreVirtualMachinesESXiPlan();
            // base.CopyTo is the nearest inherited CopyTo, here BaseRestorePlan's, since the
            // virtual machine base class declares none; the four ESXi properties are then set by
            // hand before the copy is named.
            base.CopyTo(plan);
            plan.VCenter = VCenter;
            plan.Datastore = Datastore;
            plan.UserName = UserName;
            plan.PowerOnAfterRestore = PowerOnAfterRestore;
            plan.Name = PlanRepository.CreateCopyName(this);
            return plan;
        }

		
	}
}
