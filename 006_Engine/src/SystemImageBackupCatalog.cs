/*
 * Lazily loads and caches system image backup entries from a source picked at creation: the
 * database source when lite cache is set, the cloud source otherwise. GetConnection loads only
 * while not loaded, and Reset clears the flag so the next call refreshes. The latest-lookup
 * methods copy the cached list, filter it by kind and sort the copy newest first. GetDatabase asks
 * the source for its backups directly, bypassing the cache. The remaining members are aliases for
 * these.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.WindowsServer;

public class SystemImageBackupCatalog : DatabaseBase
{
	private bool _isL;

	private readonly SystemImageSource _imagesEnumerator;

	private readonly List<SystemImageBackupEntry> _backups = new List<SystemImageBackupEntry>();

	private void LoadData()
	{
		try
		{
			_imagesEnumerator.Refresh();
			_backups.Clear();
			_backups.AddRange(_imagesEnumerator.GetEntries());
			foreach (SystemImageBackupEntry backup in _backups)
			{
				// Each entry is pointed back at this catalog.
				backup.Database = this;
			}

			_isL = true;
		}
		catch (Exception e)
		{
			Log2.Error2(LocalizationProvider.Strings.EnumerationError, e);

			// Clearing the flag before rethrowing makes the next GetConnection retry the load.
			_isL = false;
			throw;
		}
	}

	private SystemImageBackupCatalog(SystemImageSource imagesEnumerator, BaseConnection cloudConnection) : base(true, cloudConnection)
	{
		_imagesEnumerator = imagesEnumerator;
	}

	public static SystemImageBackupCatalog Create(BaseConnection cloudConnection, bool isLiteCache)
	{
		SystemImageSource imagesEnumerator = isLiteCache ? (SystemImageSource)new DatabaseSystemImageSource(cloudConnection) : new CloudSystemImageSource(cloudConnection);
		return new SystemImageBackupCatalog(imagesEnumerator, cloudConnection);
	}

	public List<SystemImageBackupEntry> GetConnection()
	{
		if (!_isL)
		{
			LoadData();
		}

		return _backups;
	}

	public IEnumerable<SystemImageBackupData> GetDatabase()
	{
		return _imagesEnumerator.EnumerateBackups();
	}

	public override void Reset()
	{
		_isL = false;
	}

	public bool IsLoaded
	{
		get { return _isL; }
	}

	/// <summary>
	/// Sorts the given list in place, newest first; returns null when it is empty.
	/// </summary>
	private SystemImageBackupEntry SelectNewest(List<SystemImageBackupEntry> backups)
	{
		// Negating the comparison sorts in descending order of creation date, so the newest entry
		// is first.
		backups.Sort((x, y) => -1 * x.CreateDateUTC.CompareTo(y.CreateDateUTC));
		if (backups.Count <= 0)
		{
			return null;
		}

		return backups[0];
	}

	public SystemImageBackupEntry GetLatest()
	{
		// Working on a copy keeps the sort from reordering the cached list.
		List<SystemImageBackupEntry> backups = new List<SystemImageBackupEntry>(GetConnection());
		return SelectNewest(backups);
	}

	public SystemImageBackupEntry FindLatestOfKind(SystemImageBackupKinds kind)
	{
		List<SystemImageBackupEntry> backups = new List<SystemImageBackupEntry>(GetConnection().Where(b => b.Kind == kind));
		return SelectNewest(backups);
	}

	/// <summary>
	/// Returns the newest backup of the kind created at or before the date, or null if none
	/// qualifies.
	/// </summary>
	public SystemImageBackupEntry FindLatestOfKindBefore(SystemImageBackupKinds kind, DateTime date)
	{
		List<SystemImageBackupEntry> backups = new List<SystemImageBackupEntry>(GetConnection().Where(b => b.Kind == kind));
		// Example: entries created on days 10, 5 and 1 sort to 10, 5, 1; with date at day 6, day
		// 10 is skipped and the day-5 entry is returned.
		backups.Sort((x, y) => -1 * x.CreateDateUTC.CompareTo(y.CreateDateUTC));
		foreach (SystemImageBackupEntry backup in backups)
		{
			if (backup.CreateDateUTC <= date)
			{
				return backup;
			}
		}

		return null;
	}

	// The console's names for Create, the list of backups and Reset.
	public static SystemImageBackupCatalog Get(BaseConnection cloudConnection, bool isLiteCache) { return Create(cloudConnection, isLiteCache); }
	/// <summary>
	/// Each of these factory aliases builds a new catalog with its own empty cache.
	/// </summary>
	public static SystemImageBackupCatalog GetInfo(BaseConnection cloudConnection, bool isLiteCache) { return Create(cloudConnection, isLiteCache); }
	public List<SystemImageBackupEntry> ItemList { get { return GetConnection(); } }
	public List<SystemImageBackupEntry> VersionInfos { get { return GetConnection(); } }
	public void ReloadProperties() { Reset(); }
	// The names the console's restore source step calls.
	public static SystemImageBackupCatalog A(BaseConnection cloudConnection, bool isLiteCache) => Create(cloudConnection, isLiteCache);
	/// <summary>
	/// Hides an inherited member a with the cached list.
	/// </summary>
	public new List<SystemImageBackupEntry> a() => GetConnection();
	public SystemImageBackupEntry A(SystemImageBackupKinds kind) => FindLatestOfKind(kind);
	public SystemImageBackupEntry A(SystemImageBackupKinds kind, DateTime date) => FindLatestOfKindBefore(kind, date);
	// The restore worker's names for the members above.
}
