using System.Collections.Generic;

namespace TorbeRo.Backup.Engine.Plan
{
	/// <summary>
	/// The databases a SQL Server restore plan holds, as the restore wizard reads and writes them.
	/// </summary>
	public interface IMssqlDatabaseSelection
	{
		List<RestoreDatabase> Data { get; set; }

		/// <summary>The console's names for Data.</summary>
		List<RestoreDatabase> Databases { get; }

		List<RestoreDatabase> GetCheckedDatabases();
	}
}
