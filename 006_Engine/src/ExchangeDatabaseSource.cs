using System.Collections.Generic;
using System.Threading;
using TorbeRo.Backup.Engine.BackupBrowser;
using TorbeRo.Backup.Engine.BackupBrowser.Exchange;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.PlanHistory;

/// <summary>
/// Lists restorable versions of the given mail-server databases in one bucket, loading each
/// database's history files before reading file versions from its history folders.
/// </summary>
public class ExchangeDatabaseSource : VersionProviderBase
{
	private List<Database> _databases;
	private DatabaseUtil _browser;
	private string _bucket;

	public ExchangeDatabaseSource(string bucket, List<Database> databases, IRetentionSettings sourceEnum, DatabaseUtil browser, CloudHistoryDatabase cloudProvider, Mutex uploadMutex) : base(sourceEnum, cloudProvider, uploadMutex)
	{
		_bucket = bucket;
		_databases = databases;
		_browser = browser;
	}

	/// <summary>
	/// Ties the cleaning of the databases' history folders to the run's cancellation; the
	/// cleaning itself runs as DeleteOrphanedFiles is enumerated.
	/// </summary>
	public void CleanDirectories(TorbeRo.Base.StreamImpl.ICancelable cancel)
	{
		Cancelable = cancel;
	}

	/// <summary>
	/// The versions to delete: those of the backups out of retention, and those of the files in
	/// the databases' history folders that no kept backup holds.
	/// </summary>
	public IEnumerable<FileVersionItem> DeleteOrphanedFiles()
	{
		return GetVersions();
	}

	public override IEnumerable<FileVersionItem> GetVersions()
	{
		// A set, because two databases can map to the same folder and each folder should be read
		// once.
		HashSet<string> historyFolders = new HashSet<string>();

		foreach (Database db in _databases)
		{
			List<BaseBackupData> backups = new List<BaseBackupData>(_browser.GetFullBackupHistory(_bucket, db.StorageGroupName, db.Name));
			foreach (ExchangeBackupData backup in WrapBackupData(backups))
			{
				if (Cancelable.Cancelled)
				{
					// Cancellation ends the whole enumeration, not just the current database.
					yield break;
				}

				_browser.LoadHistoryFiles(backup);
			}

			// Both the fallback path and the default path are collected, so versions stored under
			// either layout are found.
			historyFolders.Add(BackupPaths.BuildPathOrFallback(true, _bucket, db.StorageGroupName, db.Name, string.Empty));
			historyFolders.Add(BackupPaths.BuildPathOrDefault(true, _bucket, db.StorageGroupName, db.Name));
		}

		foreach (string historyFolder in historyFolders)
		{
			if (Cancelable.Cancelled)
			{
				yield break;
			}

			int parentId = _browser.GetNodeId(historyFolder);

			// Folders with no node (id zero or below) are skipped.
			if (parentId <= 0)
			{
				continue;
			}

			Dictionary<int, HashSet<int>> dependency = _browser.GetNodeHistory(parentId);

			foreach (File file in _browser.GetFileHistory(parentId))
			{
				if (Cancelable.Cancelled)
				{
					yield break;
				}

				// A file with no dependency entry gets an empty set rather than being dropped.
				foreach (FileVersionItem bf in GetFileVersionsFiltered(file, dependency.ContainsKey(file.DBId) ? dependency[file.DBId] : new HashSet<int>()))
				{
					if (Cancelable.Cancelled)
					{
						yield break;
					}

					yield return bf;
				}
			}
		}
	}
}
