using System;
using System.Reflection;

namespace TorbeRo.Backup.Engine.Plan.Exchange
{
	[Serializable]
	[Obfuscation]
	public class StorageGroup: ICloneable
	{
		/// <summary>
		/// Name of the Storage group
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Log path of the storage group
		/// </summary>
		public string LogPath { get; set; }

		public StorageGroup()
		{
		}

		public StorageGroup(string name, string logPath)
		{
			Name = name;
			LogPath = logPath;
		}


		/// <summary>
		/// Both fields are strings, so a shallow field copy is enough to make the clone
		/// independent.
		/// </summary>
		public object Clone()
		{
			var sGroup = new StorageGroup(Name, LogPath);
			return sGroup;
		}

	}
}
