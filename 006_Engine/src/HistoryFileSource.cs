/*
 * Yields the file versions of the report item's Exchange databases, filtered by the base class.
 * For each database it first loads the history files of its full backups, then collects two
 * history folder paths. For each folder that resolves to a positive node id, it lists the files
 * and passes each one, with its dependency set, to GetFileVersionsFiltered. The sequence is lazy,
 * so this work runs as callers enumerate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TorbeRo.Backup.Engine.BackupBrowser;
using TorbeRo.Backup.Engine.BackupBrowser.Exchange;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.PlanHistory;

public class HistoryFileSource : VersionProviderBase
{
	private DatabaseUtil _browser;

	public HistoryFileSource(IRetentionSettings sourceEnum, DatabaseUtil browser, CloudHistoryDatabase cloudProvider, Mutex uploadMutex) : base(sourceEnum, cloudProvider, uploadMutex)
	{
		_browser = browser;
	}

	public override IEnumerable<FileVersionItem> GetVersions()
	{
		HashSet<string> historyFolders = new HashSet<string>();

		List<Database> databases = ((GenericBackupItem)this.ReportItem).Databases;
		string bucket = ((GenericBackupItem)this.ReportItem).BucketName;
		foreach (Database db in databases)
		{
			// A database with a positive id is looked up by id; otherwise by storage group and
			// name.
			List<BaseBackupData> backups = new List<BaseBackupData>(db.Id > 0 ? _browser.GetFullBackupHistory(bucket, db.Id) : _browser.GetFullBackupHistory(bucket, db.StorageGroupName, db.Name));
			foreach (ExchangeBackupData backup in WrapBackupData(backups).Cast<ExchangeBackupData>())
			{
				if (Cancelable.Cancelled)
				{
					break;
				}

				_browser.LoadHistoryFiles(backup);
			}

			// The set drops the duplicate when both path builders give the same folder.
			historyFolders.Add(BackupPaths.BuildPathOrFallback(true, bucket, db.StorageGroupName, db.Name, string.Empty));
			historyFolders.Add(BackupPaths.BuildPathOrDefault(true, bucket, db.StorageGroupName, db.Name));
		}

		foreach (string historyFolder in historyFolders)
		{
			if (Cancelable.Cancelled)
			{
				break;
			}

			int parentId = _browser.GetNodeId(historyFolder);

			// A folder that doesn't resolve to a positive node id has nothing to list and is
			// skipped.
			if(parentId <= 0)
			{
				continue;
			}

			Dictionary<int, HashSet<int>> dependency = _browser.GetNodeHistory(parentId);
			
			File[] files = _browser.GetFileHistory(parentId);

			foreach (File file in files)
			{
				if (Cancelable.Cancelled)
				{
					break;
				}

				// A file with no entry in the dependency map is filtered against an empty set.
				foreach (FileVersionItem bf in GetFileVersionsFiltered(file, dependency.ContainsKey(file.DBId) ? dependency[file.DBId] : new HashSet<int>()))
				{
					if (Cancelable.Cancelled)
					{
						// This break leaves only the inner loop; the file loop and the folder loop
						// check the flag again and stop too.
						break;
					}

					yield return bf;
				}
			}
		}
	}
}
