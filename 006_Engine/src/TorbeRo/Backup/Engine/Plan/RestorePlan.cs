using System;
using System.Collections.Generic;

namespace TorbeRo.Backup.Engine.Plan
{
	/// <summary>Restore plan, which describes what files should be downloaded in concrete version from Cloud to FS</summary>
	[Serializable]
	[global::System.Reflection.Obfuscation( ApplyToMembers = true )]
	public class RestorePlan : BaseRestorePlan
	{
		/// <summary>
		/// PointInTime set to DateTime.MaxValue means no date limit. Without a default restore
		/// path, files go back to their original location.
		/// </summary>
		public RestorePlan()
		{
			SkipExistingFiles = true;
			RenameExistingFilesBeforeOverride = false;
			PointInTime = DateTime.MaxValue;
			Items = new PlanItems();
			Versions = new PlanVersions();
			LimitRestore = false;
			PeakRetrievalRateLimit = 0x2C700000;
			Destination = SettingsManager.GetGeneralOptions().DefaultRestorePath;
			RestoreToOriginalLocation = String.IsNullOrEmpty( SettingsManager.GetGeneralOptions().DefaultRestorePath );
		}
		
		/// <summary>Skip objects with the same path as existing files</summary>
		public Boolean SkipExistingFiles { get; set; }

		/// <summary>Try to rename src local file before restore</summary>
		public Boolean RenameExistingFilesBeforeOverride { get; set; }

		/// <summary>Restore to the original location</summary>
		public bool RestoreToOriginalLocation { get; set;}

		/// <summary>Local destination path</summary>
		public String Destination { get; set; }

		/// <summary>Restore files that was modified after the restore date in each file version set </summary>
		public Boolean OnlyNewFiles { get; set; }

		/// <summary>Items to be restored</summary>
		public PlanItems Items { get; set; }

		/// <summary>Version to restore</summary>
		public PlanVersions Versions { get; set; }

		/// <summary>Create copy of the plan object actuzlized</summary>
		/// <returns>new plan</returns>
		public override BasePlan CreatePlanCopy()
		{
			var newPlan = new RestorePlan();

			this.CopyTo( newPlan );
			newPlan.Name = PlanRepository.CreateCopyName( this );

			return newPlan;
		}

		/// <summary>Copy current RestorePlan information into given one</summary>
		/// <param name="plan">Destination BaseRestorePlan</param>
		public override void CopyTo( BasePlan plan )
		{
			base.CopyTo( plan );

			// Items and Versions are cloned, so editing the copy leaves the source plan's lists
			// untouched.
			var backupPlan = (RestorePlan)plan;
			backupPlan.Destination = Destination;
			backupPlan.Items = Items.Clone() as PlanItems;
			backupPlan.OnlyNewFiles = OnlyNewFiles;
			backupPlan.RenameExistingFilesBeforeOverride = RenameExistingFilesBeforeOverride;
			backupPlan.RestoreToOriginalLocation = RestoreToOriginalLocation;
			backupPlan.SkipExistingFiles = SkipExistingFiles;
			backupPlan.Versions = (PlanVersions)Versions.Clone();
		}

		private RestorePlanType m_restorePlanType;
		public override RestorePlanType RestorePlanType
		{
			get { return m_restorePlanType; }
			set { m_restorePlanType = value; }
		}
	}

	/// <summary>Version information: path to the version root and modification timestamp</summary>
	[Serializable]
	[global::System.Reflection.Obfuscation( ApplyToMembers = true )]
	public class VersionInfo : ICloneable
	{
		public VersionInfo() {}

		public VersionInfo( String path, DateTime modifyDate )
		{
			Path = path;
			ModifyDate = modifyDate;
		}

		/// <summary>Root folder path</summary>
		public String Path { get; set; }

		/// <summary>Version modification date</summary>
		public DateTime ModifyDate { get; set; }

		public object Clone()
		{
			var result = new VersionInfo();

			result.ModifyDate = ModifyDate;
			result.Path = Path;

			return result;
		}

	}

	/// <summary>Version information collection ordered by descent</summary>
	[Serializable]
	[global::System.Reflection.Obfuscation( ApplyToMembers = true )]
	public class PlanVersions : List<VersionInfo>, ICloneable
	{
		/// <summary>
		/// Each VersionInfo is cloned, so the copy shares no entries with the source.
		/// </summary>
		public object Clone()
		{
			var result = new PlanVersions();

			foreach( var vi in this )
			{
				result.Add( (VersionInfo)vi.Clone() );
			}

			return result;
		}
	}
}
