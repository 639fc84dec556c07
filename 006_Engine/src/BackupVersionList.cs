/*
 * Holds the stored versions of one history item and answers lookups by time. GetVersions calls
 * Load first whenever IsLoaded is false, and each lookup scans the list in its stored order.
 * Derived classes fill the versions list and may override IsLoaded, ExpirationTime and the
 * keep-all flag.
 */
using System;
using System.Collections.Generic;
using Obfuscated.Strings;

public abstract class BackupVersionList : BackupItem
{
	private bool versionsLoaded;

	protected readonly List<StoredVersion> versions = new List<StoredVersion>();

	private bool keepAll;

	public StoredVersion FindVersionAt(DateTime time)
	{
		foreach (StoredVersion item in GetVersions())
		{
			// DateTime equality compares ticks only, so the same instant in a different
			// DateTimeKind still matches.
			if (item.ModifyDateUTC == time)
			{
				return item;
			}
		}
		return null;
	}

	public virtual List<StoredVersion> GetVersions()
	{
		if (!IsLoaded)
		{
			Load();
		}
		return versions;
	}

	public StoredVersion FindVersionOnOrBefore(DateTime time)
	{
		// Returns the first version in list order that is at or before the given time; this is the
		// newest such version only if the list is sorted newest first.
		foreach (StoredVersion item in GetVersions())
		{
			if (item.ModifyDateUTC <= time)
			{
				return item;
			}
		}
		return null;
	}

	public StoredVersion FindVersionOrLatest(DateTime time)
	{
		foreach (StoredVersion item in GetVersions())
		{
			if (item.ModifyDateUTC <= time)
			{
				return item;
			}
		}
		if (GetVersions().Count > 0)
		{
			// When no version is old enough, the last element is returned, and null (with a
			// warning) only when the list is empty.
			return GetVersions()[GetVersions().Count - 1];
		}
		Log2.WarnFormat5(StringTable.m(), time);
		return null;
	}

	public bool VersionsLoaded
	{
		get
		{
			return versionsLoaded;
		}
		protected set
		{
			versionsLoaded = value;
		}
	}

	public virtual bool IsLoaded
	{
		get
		{
			// True in this class, so GetVersions here never calls Load.
			return true;
		}
	}

	public virtual DateTime ExpirationTime
	{
		get
		{
			return DateTime.MaxValue;
		}
	}

	public virtual bool IsKeepAll
	{
		get
		{
			return keepAll;
		}
	}

	public virtual void SetKeepAll(bool value)
	{
		keepAll = value;
	}

	/// <summary>
	/// False: the versions are those of one file (the console's lists ask, since their rows can
	/// also be folders).
	/// </summary>
	public virtual bool IsDirectory()
	{
		return false;
	}

	public virtual StoredVersion LatestVersion
	{
		get
		{
			if (GetVersions().Count < 1)
			{
				return null;
			}
			StoredVersion result = versions[0];
			// Scans the whole list for the greatest ModifyDateUTC, whatever its order; on ties the
			// earliest index wins.
			for (int i = 1; i < GetVersions().Count; i++)
			{
				if (result.ModifyDateUTC < versions[i].ModifyDateUTC)
				{
					result = versions[i];
				}
			}
			return result;
		}
	}

	// The console's name for LatestVersion.
	public StoredVersion GetLastVersion() { return LatestVersion; }

	internal BackupVersionList(string fullPath, string historyPath, DatabaseBase provider)
		: base(fullPath, historyPath, provider)
	{
		// Label is the text after the last backslash. Example: "C:\\a\\b.txt" gives "b.txt"; a
		// path with no backslash gives the whole path, since LastIndexOf returns -1.
		Label = historyPath.Substring(historyPath.LastIndexOf('\\') + 1);
	}

	public List<StoredVersion> ba() => GetVersions();
	public string GetPlanFileName() => Label;
	public StoredVersion GetBackupPlan(DateTime time) => FindVersionOnOrBefore(time);
	public StoredVersion GetVersion() => LatestVersion;

	// The names the console's deleted-files dialog reads.
	public bool IsInBin { get { return IsKeepAll; } set { SetKeepAll(value); } }
	public string Name => GetName();
	public string RemoteFullPath => HistoryPath;
	public DateTime DeletedOn => ExpirationTime;
	public List<StoredVersion> Versions => GetVersions();
	public StoredVersion a() { return LatestVersion; }
}
