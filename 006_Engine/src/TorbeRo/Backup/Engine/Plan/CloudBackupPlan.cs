using System;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Plan
{
    /// <summary>
    /// Plan for using filenames as backup source (substituted during runtime), in order to create backup in our own cloud using other storages
    /// </summary>
    [Serializable]
	[Obfuscation]
	public class CloudBackupPlan : BaseCloudBackupPlan
	{
		/// <summary>
		/// The new object keeps the CloudBackupPlan type, so a copy made through the base class
		/// keeps this plan's behavior.
		/// </summary>
		public override BasePlan CreatePlanCopy()
		{
			var plan = new CloudBackupPlan();
			CopyTo(plan);
			plan.Name = PlanRepository.CreateCopyName(this);
			return plan;
		}
	}
}
