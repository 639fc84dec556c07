using System;
using System.Reflection;

using TorbeRo.Backup.Engine.Utils;

namespace TorbeRo.Backup.Engine.Plan
{
	/// <summary>
	/// Base class for Backup plan which stores info from other cloud storages
	/// </summary>
	[Serializable]
	[Obfuscation]
	public class BaseCloudBackupPlan : Plan
	{
		/// <summary>
		/// Connection id which stores information from other cloud, should copied from original plan
		/// </summary>
		public Guid SourceConnectionID { get; set; }

		/// <summary>
		/// Password for decrypting backups from other cloud
		/// </summary>
		public string DecryptionPassword { get; set; }

		public BaseCloudBackupPlan()
		{
			// Plans copied from other clouds take system and hidden files as well, for both backup
			// and compression.
			BackupFilter.IncludeSystemAndHidden = true;
			CompressionFilter.IncludeSystemAndHidden = true;
		}

		
	}
}
