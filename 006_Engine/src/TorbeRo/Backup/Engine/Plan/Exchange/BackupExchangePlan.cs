using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Base;


namespace TorbeRo.Backup.Engine.Plan.Exchange
{
	/// <summary>Backup plan for Exchange Server</summary>
	[Serializable]
	[Obfuscation]
	public class BackupExchangePlan : BaseBackupPlan, IFullSchedule
	{
		/// <summary>
		/// By default a forced full backup is scheduled monthly on the first Sunday but stays
		/// disabled, with a 50 percent diff-size threshold that is not applied.
		/// </summary>
		public BackupExchangePlan()
		{
			this.Databases = new List<Database>();
			this.StorageGroups = new List<StorageGroup>();
			ForceFullDiffSizeCondition = 50;
			ForceFullApplyDiffSizeCondition = false;

			ForceFullSchedule = new ScheduleSettings();
			ForceFullSchedule.RecurType = RecurType.Monthly;
			ForceFullSchedule.DailyRecurrence = false;
			ForceFullSchedule.WeekDays.Clear();
			ForceFullSchedule.WeekDays.Add( DayOfWeek.Sunday );
			ForceFullSchedule.DayOfWeek = DayOfWeek.Sunday;
			ForceFullSchedule.WeekNumber = WeekNumber.First;
			ForceFullSchedule.Enabled = false;

			RuntimeForceFullBackup = false;
		}

		/// <summary>Computer display name</summary>
		[XmlIgnore]
		public string InstanceName
		{
			get
			{
				// An empty domain is contained in every host name, so the result is then the host
				// name alone. Host "srv" in domain "corp.local" gives "srv.corp.local".
				string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
				string computerName = Dns.GetHostName();

				string result = "";

				//Add missing part to instance name
				if( !computerName.Contains( domain ) )
				{
					result = computerName + "." + domain;
				}
				else
				{
					result = computerName;
				}

				return result;
			}
		}

		/// <summary>Database list to be processed or restored</summary>
		public List<Database> Databases { get { return m_databases; } set { m_databases = value; } }
		private List<Database> m_databases;

		/// <summary>Storage group list to be processed or restored</summary>
		public List<StorageGroup> StorageGroups { get; set; }

		/// <summary>
		/// Names are compared ordinally and case-sensitively. A missing name throws instead of
		/// returning null.
		/// </summary>
		public StorageGroup GetStorageGroupByName(string name)
		{
			foreach(StorageGroup grp in this.StorageGroups)
			{
				if( ( string.Compare( name, grp.Name, StringComparison.Ordinal ) ) == 0 )
				{
					return grp;
				}
			}

			throw new Exception( string.Format( "Storage group {0} not found", name ) );
		}
		
		/// <summary>Create copy of the plan object actuzlized</summary>
		/// <returns>new plan</returns>
		public override BasePlan CreatePlanCopy()
		{
			var newPlan = new BackupExchangePlan();

			this.CopyTo( newPlan );
			newPlan.Name = PlanRepository.CreateCopyName( this );

			return newPlan;
		}

		/// <summary>Copy current BackupPlan information into given one</summary>
		/// <param name="plan">Destination BackupPlan</param>
		public override void CopyTo( BasePlan plan )
		{
			// The destination gets its own lists, but they hold the same Database and StorageGroup
			// objects, so changing one of those objects affects both plans.
			base.CopyTo( plan );

			var backupPlan = (BackupExchangePlan)plan;
			backupPlan.Databases.Clear();
			foreach( var db in this.Databases )
			{
				backupPlan.Databases.Add( db );
			}

			backupPlan.StorageGroups.Clear();
			foreach( var sg in this.StorageGroups )
			{
				backupPlan.StorageGroups.Add( sg );
			}
		}

		/// <summary>
		/// False when there is no actual connection or it lacks advanced differential support.
		/// </summary>
		public bool UseFullSchedule
		{
			get
			{
				var conn = this.GetActualConnection();
				return conn != null && conn.IsSupportAdvancedDifferential;
			}
		}

		/// <summary>
		/// Force make Full backup on schedule
		/// </summary>
		public ScheduleSettings ForceFullSchedule { get; set; }

		/// <summary>
		/// Skip Full Backup if diff sise less then N%
		/// </summary>
		public bool ForceFullApplyDiffSizeCondition { get; set; }

		/// <summary>
		/// Skip Full Backup if diff sise less then N%
		/// </summary>
		public int ForceFullDiffSizeCondition { get; set; }

		/// <summary>Exchange Version</summary>
		public string ExchangeVersion { get; set; }
	}

	/// <summary>Exchange Server database description</summary>
	[Serializable]
	[Obfuscation]
	public class Database : ICloneable
	{
		/// <summary>Database name</summary>
		public string Name { get; set; }

		/// <summary>Database type</summary>
		public DatabaseTypes DatabaseType { get; set; }

		public Database() { }

		public Database( string name, DatabaseTypes type )
		{
			Name = name;
			DatabaseType = type;
		}
		
		/// <summary>Exchange 2010: Database data file path</summary>
		public string DataFilePath { get; set; }

		/// <summary>Exchange 2010: Database transaction log folder path</summary>
		public string LogFolderPath { get; set; }		
		
		/// <summary>Name of storage group database belongs to</summary>
		public string StorageGroupName { get; set; }

		public object Clone()
		{
			var result = new Database( this.Name, this.DatabaseType );
			result.DataFilePath = this.DataFilePath;
			result.LogFolderPath = this.LogFolderPath;
			result.StorageGroupName = this.StorageGroupName;

			return result;
		}
	}
}
