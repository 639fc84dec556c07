using System;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Client;

namespace TorbeRo.Backup.Engine.Plan
{
	public enum RestoreType
	{
		LatestVersion,
		
		AllVersions,

		// the console's restore wizard: versions as of a chosen date (PointInTime), or picked by hand
		Specific,

		Manual,

		// the console's SQL Server and Exchange nodes: the checked backup files restored into a folder
		ToPath
	}

	[Serializable]
	[Obfuscation(ApplyToMembers = true)]
	public abstract class BaseRestorePlan : BasePlan
	{
		/// <summary>
		/// Specify restore type, which function should be called on run
		/// </summary>
		public abstract RestorePlanType RestorePlanType { get; set; }

		/// <summary>
		/// Specify if restore tyep
		/// </summary>
		public RestoreType RestoreType { get; set; }

		/// <summary>
		/// Restore source prefix
		/// </summary>
		public string RestoreSourcePrefix { get; set; }

		/// <summary>
		/// Point in time of the restore 
		/// </summary>
		public DateTime PointInTime { get; set; }

		/// <summary>
		/// Delete Plan
		/// </summary>
		public DeletePlan DeletePlan { get; set; }


		/// <summary>
		/// Limit restore speed
		/// </summary>

		public bool LimitRestore { get; set; }

		/// <summary>
		/// Maximum retrieval rate for restore
		/// </summary>
		public long PeakRetrievalRateLimit {get;set;}

		public BaseRestorePlan()
		{
			PointInTime = DateTime.MaxValue;
			LimitRestore = false;
			// The default limit is 711 MiB, used only when LimitRestore is set.
			PeakRetrievalRateLimit = 711L * 1024 * 1024;
			DeletePlan = DeletePlan.OnSucceeds;
			RestoreType = RestoreType.LatestVersion;
			// This is a virtual call made from the constructor. It is sealed here, so this version
			// always runs.
			SetDefaultMessageSubject();
		}

		/// <summary>
		/// With no source prefix, the restore locates data through the local history.
		/// </summary>
		public bool UseHistory { get { return String.IsNullOrEmpty(RestoreSourcePrefix); } }

		public bool IsRestoreLatestVersion
		{
			get { return RestoreType == RestoreType.LatestVersion; }
		}

		[XmlIgnore]
		public override bool IsPlanCanBeRunnedWithoutLicense
		{
			get { return true; }
		}

		public sealed override void SetDefaultMessageSubject()
		{
			// The subject depends on build flags: licensing is checked first, then the custom-code
			// build, then the resource default.
			if (ProductFeatures.IsLicensingEnabled())
				Notification.Subject = "Cyleno Restore completed";
			else if (ProductFeatures.IsCustomCodeBuild())
				Notification.Subject = "Ixmeza Restore completed";
			else
				Notification.Subject = Resources.strDefaultRestoreMessageSubject;
		}

		/// <summary>
		/// RestoreType is copied here along with the other restore settings.
		/// </summary>
		public override void CopyTo(BasePlan plan)
		{
			base.CopyTo(plan);
			var restorePlan = (BaseRestorePlan)plan;

			restorePlan.DeletePlan = DeletePlan;
			restorePlan.LimitRestore = LimitRestore;
			restorePlan.PeakRetrievalRateLimit = PeakRetrievalRateLimit;
			restorePlan.PointInTime = PointInTime;
			restorePlan.RestoreSourcePrefix = RestoreSourcePrefix;
			restorePlan.RestoreType = RestoreType;
		}
	}
}
