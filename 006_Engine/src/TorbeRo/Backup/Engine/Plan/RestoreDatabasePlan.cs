using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Client.Options;

public abstract class RestoreDatabasesBasePlan : BaseRestorePlan, IMssqlDatabaseSelection
{

	private List<RestoreDatabase> m_restoreDatabases;

	public List<RestoreDatabase> GetRestoreDatabases()
	{
		return m_restoreDatabases;
	}

	public void SetRestoreDatabases(List<RestoreDatabase> value)
	{
		m_restoreDatabases = value;
	}

	List<RestoreDatabase> IMssqlDatabaseSelection.Data
	{
		get { return GetRestoreDatabases(); }
		set { SetRestoreDatabases(value); }
	}

	List<RestoreDatabase> IMssqlDatabaseSelection.Databases { get { return GetRestoreDatabases(); } }

	List<RestoreDatabase> IMssqlDatabaseSelection.GetCheckedDatabases() { return GetRestoreDatabases(); }

	protected RestoreDatabasesBasePlan()
	{
		SetRestoreDatabases(new List<RestoreDatabase>());
	}

	public override void CopyTo(BasePlan plan)
	{
		base.CopyTo(plan);

		var restoreDatabaseBasePlan = (RestoreDatabasesBasePlan)plan;

		// The target list is cleared first, so the copy holds clones of exactly this plan's
		// databases and no leftovers.
		restoreDatabaseBasePlan.GetRestoreDatabases().Clear();
		GetRestoreDatabases().ForEach(v => restoreDatabaseBasePlan.GetRestoreDatabases().Add((RestoreDatabase)v.Clone()));
	}

	[XmlIgnore]
	public List<RestoreDatabase> Databases => GetRestoreDatabases();
	public List<RestoreDatabase> GetDatabases() { return GetRestoreDatabases(); }
}

namespace TorbeRo.Backup.Engine.Plan
{
	[Serializable]
	[Obfuscation(ApplyToMembers = true)]
	public class RestoreDatabaseFilesPlan : RestoreDatabasesBasePlan
	{
		#region Properties

		public override RestorePlanType RestorePlanType
		{
			get { return RestorePlanType.MSSQLFiles; }
			// The type is fixed, so the setter ignores any value, including one read back from
			// serialized data.
			set { }
		}

		/// <summary>
		/// Skip existing database files
		/// </summary>
		public bool SkipExistingFiles { get; set; }
		/// <summary>
		/// Rename existing database files before overriding
		/// </summary>
		public bool RenameExistingFilesBeforeOverride { get; set; }
		/// <summary>
		/// Destination Path
		/// </summary>
		public string Destination { get; set; }
		/// <summary>
		/// Only Restore Newer Files
		/// When restoring data and log files using the Files option, restore only files that are newer than the files on  disk.
		/// </summary>
		public bool OnlyNewFiles { get; set; }

		public bool CreateFolderForEachDatabase { get; set; }

		public string FileNameTemplate { get; set; }
		#endregion

		public override BasePlan CreatePlanCopy()
		{
			var plan = new RestoreDatabaseFilesPlan();
			CopyTo(plan);
			plan.Name = PlanRepository.CreateCopyName(this);
			return plan;
		}

		/// <param name="plan">The plan.</param>
		public override void CopyTo(BasePlan plan)
		{
			base.CopyTo(plan);

			var restorePlan = (RestoreDatabaseFilesPlan)plan;

			restorePlan.Destination = Destination;
			restorePlan.OnlyNewFiles = OnlyNewFiles;
			restorePlan.RenameExistingFilesBeforeOverride = RenameExistingFilesBeforeOverride;
			restorePlan.SkipExistingFiles = SkipExistingFiles;
			restorePlan.CreateFolderForEachDatabase = CreateFolderForEachDatabase;
			restorePlan.FileNameTemplate = FileNameTemplate;
		}
	}

	/// <summary>A restore database plan.</summary>
	[Serializable]
	[Obfuscation(ApplyToMembers = true)]
	public class RestoreDatabasePlan : RestoreDatabasesBasePlan
	{
		#region Constructors

		/// <summary>Default constructor.</summary>
		public RestoreDatabasePlan()
		{
			Recovery = true;
			RemoveFiles = true;
		}

		#endregion

		#region Properties

		public override RestorePlanType RestorePlanType
		{
			get { return RestorePlanType.MSSQLDatabase; }
			set { }
		}

		/// <summary>Gets or sets the path for the data.</summary>
		/// <value>The full pathname of the data file.</value>
		public string DataPath { get; set; }

		/// <summary>Gets or sets the path for the log.</summary>
		/// <value>The full pathname of the log file.</value>
		public string LogPath { get; set; }

		/// <summary>Gets or sets the file mask.</summary>
		/// <value>The file mask.</value>
		public string FileMask { get; set; }

		/// <summary>Gets or sets a value indicating whether to overwrite.</summary>
		/// <value>true if overwrite, false if not.</value>
		public bool Overwrite { get; set; }

		/// <summary>Gets or sets a value indicating whether to close connection.</summary>
		/// <value>true if close connection, false if not.</value>
		public bool CloseConnection { get; set; }

		/// <summary>Gets or sets the ISinstance name.</summary>
		/// <value>Instance to be restored to.</value>
		public string DestinationInstanceName { get; set; }

		/// <summary>Gets or sets a value indicating whether to use windows authentication.</summary>
		/// <value>true if use windows authentication, false if not.</value>
		public bool WindowsAuthentication { get; set; }

		/// <summary>Gets or sets the name of the user.</summary>
		/// <value>The name of the user.</value>
		public string UserName
		{
			get {
				// With Windows authentication the user name reads as empty, but the stored value
				// is kept.
				return WindowsAuthentication ? String.Empty : m_userName;
			}
			set { m_userName = value; }
		}

		private string m_userName;

		/// <summary>Gets or sets the password encrypted.</summary>
		/// <value>The password encrypted.</value>
		[XmlElement("Password")]
		public string PasswordEncrypted { get; set; }

		/// <summary>Gets or sets the password.</summary>
		/// <value>The password.</value>
		[XmlIgnore]
		public string Password
		{
			// Only the encrypted form is serialized, under the element name Password.
			get { return WindowsAuthentication ? String.Empty : Settings.Decrypt(PasswordEncrypted); }
			set { PasswordEncrypted = Settings.Encrypt(value); }
		}

		/// <summary>Use restore with recovery</summary>
		public bool Recovery { get; set; }

		/// <summary>Backup plan restores data and log files </summary>
		public bool RemoveFiles { get; set; }


		#endregion

		#region Public methods

		/// <summary>Creates the plan copy.</summary>
		/// <returns>A Plan.</returns>
		public override BasePlan CreatePlanCopy()
		{
			var plan = new RestoreDatabasePlan();
			CopyTo(plan);
			plan.Name = PlanRepository.CreateCopyName(this);
			return plan;
		}

		/// <param name="plan">The plan.</param>
		public override void CopyTo(BasePlan plan)
		{
			base.CopyTo(plan);

			var restorePlan = (RestoreDatabasePlan)plan;

			restorePlan.CloseConnection = CloseConnection;
			restorePlan.DataPath = DataPath;
			restorePlan.DestinationInstanceName = DestinationInstanceName;
			restorePlan.FileMask = FileMask;
			restorePlan.LogPath = LogPath;
			restorePlan.Overwrite = Overwrite;
			// The password goes through decrypt and re-encrypt, and it is read as empty under
			// Windows authentication.
			restorePlan.Password = Password;
			restorePlan.Recovery = Recovery;
			restorePlan.RemoveFiles = RemoveFiles;
			// UserName and Password are assigned before WindowsAuthentication, so their stored
			// values are copied. The getters still return empty while Windows authentication is
			// on.
			restorePlan.UserName = UserName;
			restorePlan.WindowsAuthentication = WindowsAuthentication;
		}

		#endregion
	}

	[Serializable]
	[Obfuscation(ApplyToMembers = true)]
	public class RestoreDatabase: ICloneable
	{
		public string InstanceName { get; set; }

		public string DatabaseName { get; set; }

		public string NewDatabaseName { get; set; }

		public object Clone()
		{
			// All fields are strings, so a memberwise copy gives an independent clone.
			var db = new RestoreDatabase() { InstanceName = InstanceName, DatabaseName = DatabaseName, NewDatabaseName = NewDatabaseName };
			return db;
		}
	}
}
