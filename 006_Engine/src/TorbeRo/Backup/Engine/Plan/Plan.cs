/*
 * Holds the settings of a file backup plan and decides which local paths it covers. Several
 * getters return an effective value rather than the stored one: simple mode turns off encryption
 * and file-name encryption, CustomPath is visible only in simple mode, and import settings depend
 * on a product flag. CopyTo builds on the base copy and gives the target its own filter, item and
 * exclude-list objects, and CreatePlanCopy pairs it with a generated name. Path checks go from the
 * instance overload, which handles history paths, to the static one, which weighs items, folder
 * masks and the file filter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Options;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Client.Options;
using TorbeRo.Backup.Engine.PlanHistory;
using static TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Client;

namespace TorbeRo.Backup.Engine.Plan
{
	/// <summary>A plan.</summary>
	[Serializable]
	[Obfuscation]
	public class Plan : BaseBackupPlan, IBackupFileSettings, IEncryptionSettings, IPlanPathSettings, IRetentionSettings, IFullSchedule
	{
		#region IBackupFileSettings Members

		/// <summary>Gets or sets the compression filter.</summary>
		/// <value>The compression filter.</value>
		public FilesFilter CompressionFilter
		{
			get { return compressionFilter; }
			set { compressionFilter = value; }
		}

		public long MaxFileSize { get; set; }

		/// <summary>Gets or sets the pre process file filter.</summary>
		/// <value>The backup filter.</value>
		public FilesFilter BackupFilter
		{
			get { return backupFilter; }
			set { backupFilter = value; }
		}


		/// <summary>
		/// Never null through the property, because the setter swaps null for an empty list; the
		/// static path check reads Count on it directly.
		/// </summary>
		private List<string> excludeFodlerList = new List<string>();

		/// <summary>Gets or sets the exclude folder list.</summary>
		/// <value>The exclude folder list.</value>
		public List<string> ExcludeFodlerList
		{
			get { return excludeFodlerList; }
			set { excludeFodlerList = value ?? new List<string>(); }
		}

		/// <summary>Gets or sets the backup only files created after.</summary>
		/// <value>The backup only files created after.</value>
		public DateTime BackupOnlyAfterUTC { get; set; }

		/// <summary>Gets the real backup only files created after.(Retention policy and etc)</summary>
		/// <value>The backup only files created after.</value>
		public DateTime GetRealBackupOnlyAfterUTC()
		{
			var retentionUTC = DateTime.MinValue;
			// A retention cutoff applies only when last versions are deleted and the retention
			// time is finite and non-zero; subtracting TimeSpan.MaxValue from now would go below
			// DateTime.MinValue and throw.
			if (CurrentRetentionDeleteLastVersion && CurrentRetentionTime != TimeSpan.MaxValue && CurrentRetentionTime != TimeSpan.Zero)
			{
				retentionUTC = DateTime.UtcNow.Subtract(CurrentRetentionTime);
			}
			// The later date wins: with 30 days of retention and the default MinValue for
			// BackupOnlyAfterUTC, the result is now minus 30 days.
			return retentionUTC > BackupOnlyAfterUTC ? retentionUTC : BackupOnlyAfterUTC;
		}

		/// <summary>Gets or sets the files created within last how many days.</summary>
		/// <value>The files created within last how many days.</value>
		public int BackupOnlyModifiedDaysAgo { get; set; }

		/// <summary>Gets or sets a value indicating whether to b ackup empty folders.</summary>
		/// <value>true if b ackup empty folders, false if not.</value>
		public bool BackupEmptyFolders { get; set; }

		/// <summary>Gets or sets a value indicating whether to always use VSS.</summary>
		/// <value>true if always use VSS, false if not.</value>
		public bool AlwaysUseVSS { get; set; }

		/// <summary>Gets or sets a value indicating the full mode (shadowcopy or diskbackup) to always use VSS.</summary>
		/// <value>VSS mode</value>
		public bool UseVSSFullMode { get; set; }

		/// <summary>Gets or sets a value indicating whether to Use Smart Upload.</summary>
		/// <value>true if backup only changed blocks, false if not.</value>
		public bool UseDifferentialUpload { get; set; }

		/// <summary>
		/// Not written to XML, so a loaded plan gets the constructor's true; CopyTo carries it
		/// across explicitly.
		/// </summary>
		[XmlIgnore]
		public bool UseVSSForDifferentialUpload { get; set; }

		public override bool UseEncryption
		{
			get
			{
				// Simple plans report no encryption whatever is stored; the setter still stores
				// the value, so leaving simple mode brings it back.
				if (IsSimple)
					return false;
				return base.UseEncryption;
			}
			set
			{
				base.UseEncryption = value;
			}
		}
		#endregion

		/// <summary>Creates the plan copy.</summary>
		/// <returns>A Plan.</returns>
		public override BasePlan CreatePlanCopy()
		{
			var plan = new Plan();
			CopyTo(plan);
			plan.Name = PlanRepository.CreateCopyName(this);
			return plan;
		}

		/// <param name="plan">The plan.</param>
		public override void CopyTo(BasePlan plan)
		{
			base.CopyTo(plan);

			var bcPlan = (Plan)plan;

			bcPlan.AlwaysUseVSS = AlwaysUseVSS;
			bcPlan.BackupEmptyFolders = BackupEmptyFolders;
			if (BackupFilter != null)
				bcPlan.BackupFilter = (FilesFilter)BackupFilter.Clone();
			bcPlan.BackupOnlyAfterUTC = BackupOnlyAfterUTC;
			bcPlan.BackupOnlyModifiedDaysAgo = BackupOnlyModifiedDaysAgo;
			if (CompressionFilter != null)
				bcPlan.CompressionFilter = (FilesFilter)CompressionFilter.Clone();
			// Values are read through getters, so the copy gets effective values: CustomPath
			// arrives as null for a non-simple source, and both encryption flags arrive as false
			// for a simple one.
			bcPlan.CustomPath = CustomPath;
			bcPlan.DeleteCloudVersionIfDeletedLocally = DeleteCloudVersionIfDeletedLocally;
			bcPlan.DeleteIfDeletedLocallyAfter = DeleteIfDeletedLocallyAfter;
			if (ExcludeFodlerList != null)
				bcPlan.ExcludeFodlerList = new List<string>(ExcludeFodlerList);
			bcPlan.ForceFullApplyDiffSizeCondition = ForceFullApplyDiffSizeCondition;
			bcPlan.ForceFullDiffSizeCondition = ForceFullDiffSizeCondition;
			bcPlan.IsSimple = IsSimple;
			if (Items != null)
				bcPlan.Items = (PlanItems)Items.Clone();
			if (ExcludedItems != null)
				bcPlan.ExcludedItems = (PlanItems)ExcludedItems.Clone();
			bcPlan.UseDifferentialUpload = UseDifferentialUpload;
			bcPlan.UseEncryption = UseEncryption;
			bcPlan.UseFileNameEncryption = UseFileNameEncryption;
			bcPlan.UseShareReadWriteModeOnError = UseShareReadWriteModeOnError;
			bcPlan.UseVSSForDifferentialUpload = UseVSSForDifferentialUpload;
			bcPlan.MaxFileSize = MaxFileSize;
		}

		private bool m_useFileNameEncryption = false;
		public bool UseFileNameEncryption
		{
			get
			{
				// Needs a non-simple plan, encryption on and the feature check passing; otherwise
				// false is reported while the stored flag stays unchanged.
				if (IsSimple || !UseEncryption || !ProductFeatures.IsNotDisabled())
					return false;
				return m_useFileNameEncryption;
			}
			set
			{
				m_useFileNameEncryption = value;
			}
		}

		public bool IsSimple { get; set; }

		private string m_simplePath = null;
		public string CustomPath
		{
			get
			{
				// Null outside simple mode; IsPathBelongsToPlan uses that null to tell custom-path
				// mode from item mode.
				return IsSimple ? m_simplePath : null;
			}
			set
			{
				m_simplePath = value;
			}
		}

		public bool UseShareReadWriteModeOnError { get; set; }

		public bool DeleteCloudVersionIfDeletedLocally { get; set; }

		public int DeleteIfDeletedLocallyAfter { get; set; }

		private ImportSettings importSettings;

		public ImportSettings ImportSettings
		{
			get
			{
				// With the flag off the plan acts as if it has no import settings, so the import
				// status and cancel methods log an error and stop.
				if (ProductFeatures.IsEnabledFlag())
					return importSettings;
				return null;
			}
			set
			{
				importSettings = value;
			}
		}

		public string GetImportStatusDescription()
		{
			if (ImportSettings == null)
			{
				Log2.Error3("Import settings is null in import status description");
				return String.Empty;
			}
			if (!(GetActualConnection() is S3Connection))
			{
				Log2.Error3("Plan connection is not S3 in import status description");
				return String.Empty;
			}
			var importStatus = BaseDatabaseUtil.GetImportStatus(ImportSettings.JobID);
			// Only a canceled job (resource text) or a finished initial backup (the S3
			// connection's description for the job ID) gives text; any other status yields an
			// empty string.
			if (importStatus == ImportStatus.InitialBackupFinished || importStatus == ImportStatus.Canceled)
			{
				string importStatusDescription;
				if (importStatus == ImportStatus.Canceled)
				{
					importStatusDescription = Resources.importJobIsReadyBackupShouldBeDone;
				}
				else
				{
					importStatusDescription = ((S3Connection)GetActualConnection()).GetImportStatusDescription(ImportSettings.JobID);
				}
				return importStatusDescription;
			}
			else
			{
				return string.Empty;
			}
		}

		public bool UseFullSchedule
		{
			// Force-full scheduling applies only to non-simple plans with differential upload on.
			get { return !IsSimple && UseDifferentialUpload; }
		}

		public ScheduleSettings ForceFullSchedule { get; set; }

		public bool ForceFullApplyDiffSizeCondition { get; set; }

		public int ForceFullDiffSizeCondition { get; set; }
		

		#region Constructors

		/// <summary>
		/// Field initializers run before any constructor body, so subclass constructors can set
		/// options on both filters.
		/// </summary>
		private FilesFilter compressionFilter = new FilesFilter();
		private FilesFilter backupFilter = new FilesFilter();

		#endregion

		#region Variables

		public PlanItems Items = new PlanItems();
		public PlanItems ExcludedItems = new PlanItems();

		#endregion

		#region Constructor

		public Plan()
		{
			DeleteIfDeletedLocallyAfter = 30;
			BackupOnlyAfterUTC = DateTime.MinValue;
			ImportSettings = null;
			RuntimeForceFullBackup = false;

			ForceFullDiffSizeCondition = 50;
			ForceFullApplyDiffSizeCondition = false;

			ForceFullSchedule = new ScheduleSettings();
			ForceFullSchedule.RecurType = RecurType.Monthly;
			ForceFullSchedule.DailyRecurrence = false;
			ForceFullSchedule.WeekDays.Clear();
			ForceFullSchedule.WeekDays.Add(DayOfWeek.Sunday);
			ForceFullSchedule.DayOfWeek = DayOfWeek.Sunday;
			ForceFullSchedule.WeekNumber = WeekNumber.First;
			ForceFullSchedule.Enabled = false;

			UseShareReadWriteModeOnError = false;

			UseVSSForDifferentialUpload = true;

			MaxFileSize = Int64.MaxValue;
		}

		#endregion

		#region Utility methods

		public virtual bool IsPathBelongsToPlan(string historyPath, bool skipHiddenCheck = true)
		{
			var isCustomPath = HistoryPathHelper.IsCustomPath(historyPath);
			// A plan with a CustomPath accepts only custom history paths, and one without accepts
			// only normal ones; a matching custom path is accepted with no item or filter check.
			if (isCustomPath != (CustomPath != null))
			{
				Log2.DebugFormat5("File backup mode {0} is not the same as plan", historyPath);
				return false;
			}
			if (isCustomPath) return true;
			var path = HistoryPathHelper.GetLocalPathFromHistory(historyPath);
			return IsPathBelongsToPlan(path, Items, ExcludedItems, BackupFilter, ExcludeFodlerList, skipHiddenCheck);
		}

		/// <summary>
		/// True only when the deepest included item covering the path is deeper than the deepest
		/// excluded one, no middle folder matches an exclude mask, and, for files, the filter
		/// accepts it.
		/// </summary>
		public static bool IsPathBelongsToPlan(string path, PlanItems included, PlanItems excluded, FilesFilter filter, List<string> excludeFodlerList, bool skipHiddenCheck, bool isFile = true)
		{
			try
			{
				string shortestPathAllowed = String.Empty;
				if (included != null)
				{
					foreach (PlanItem item in included)
					{
						// Despite its name, shortestPathAllowed ends up as the longest included
						// path that is a folder prefix, so nested items win over their parents.
						if (StartsWithFolder(path, item.Path) && item.Path.Length > shortestPathAllowed.Length)
						{
							shortestPathAllowed = item.Path;
						}
					}
				}

				string shortestPathDenied = String.Empty;
				if (excluded != null)
				{
					foreach (PlanItem item in excluded)
					{
						if (StartsWithFolder(path, item.Path) && item.Path.Length > shortestPathDenied.Length)
						{
							shortestPathDenied = item.Path;
						}
					}
				}

				// A null list throws here; the catch logs any exception and the result is false.
				if (excludeFodlerList.Count > 0)
				{
					var folders = path.Split('\\', '/');
					// Skips the first segment and the last: for C:\Data\obj\x.cs only Data and obj
					// are tested against the masks.
					for (int i = 1; i < folders.Length - 1; i++)
					{
						if (FilesFilter.MatchesAnyMask(folders[i], excludeFodlerList))
						{
							return false;
						}
					}
				}

				// Example: included C:\Data, excluded C:\Data\Temp; C:\Data\Temp\a.txt gives 7
				// against 12 and is rejected, while C:\Data\b.txt gives 7 against 0 and goes on to
				// the filter. Ties, including no match at all, are rejected.
				if (shortestPathAllowed.Length > shortestPathDenied.Length)
				{
					return isFile ? filter.ShouldInclude(path, skipHiddenCheck) : true;
				}
			}
			catch (Exception ex)
			{
				Log2.Error2("Error on checking if file belongs to plan", ex);
			}

			return false;
		}

		private static bool StartsWithFolder(string path, string prefix)
		{
			if (!path.StartsWith(prefix, true, System.Globalization.CultureInfo.CurrentCulture))
				return false;
			// An empty prefix, an exact match or a prefix ending in a separator counts; otherwise
			// the next character must be a separator, so C:\Data matches C:\Data\x but not
			// C:\Database.
			if (prefix.Length == 0 || path.Length == prefix.Length || prefix.EndsWith("\\") || prefix.EndsWith("/"))
				return true;
			char next = path[prefix.Length];
			return next == '\\' || next == '/';
		}

		#endregion

		public void CancelImportJob()
		{
			try
			{
				if (ImportSettings == null)
				{
					Log2.Error3("Cannot cancel import job. Import settings not exists");
					return;
				}
				if (!(GetActualConnection() is S3Connection))
				{
					Log2.Error3("Cancelling import job. Connection is not S3");
					return;
				}
				Log2.InfoFormat4("Cancelling import job.ID: {0}", ImportSettings.JobID);
				// The local status is removed first, then the S3 job, then the settings are
				// cleared and the plan saved; if a step throws, later steps, including the save,
				// are skipped.
				BaseDatabaseUtil.DeleteImportStatus(ImportSettings.JobID);
				((S3Connection)GetActualConnection()).DeleteJob(ImportSettings.JobID);
				ImportSettings = null;

				PlanRepository.SavePlan(this);
				
				Log2.Info3("Job cancelled");
			}
			catch (Exception ex)
			{
				Log2.Error2("Error on cancelling job", ex);
			}
		}
	}
}
