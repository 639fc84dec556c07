/*
 * Adds only a copy method to its base plan: CopyTo fills a new instance, then the repository
 * supplies a copy name.
 */
using System;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Plan
{
	[Serializable]
	[Obfuscation]
	public class Cloud2CloudBackupPlan : BaseCloudBackupPlan
	{
		public override BasePlan CreatePlanCopy()
		{
			var plan = new Cloud2CloudBackupPlan();
			CopyTo(plan);
			plan.Name = PlanRepository.CreateCopyName(this);
			return plan;
		}
	}
}
