/*
 * Tree node for one file in the backup history that exposes its stored versions as entries. The
 * constructor copies display data from the File record and builds the version list. Load removes
 * the record from the history util and rebuilds the list. The keep-all flag and the expiration
 * time map directly onto the File record's DoNotDelete and DeletedDateUTC.
 */
using System.Collections.Generic;
using TorbeRo.Backup.Engine.PlanHistory;
using System;

public class FileNode : BackupVersionList
{
	private readonly DatabaseUtil history;
	private readonly bool showBroken;
	private File file;

	public File Id
	{
		get { return file; }
		private set { file = value; }
	}

	internal FileNode(DatabaseUtil history, File file, bool showBroken, string name, CloudHistoryDatabase database)
		: base(name, name, database)
	{
		this.history = history;
		Id = file;
		this.showBroken = showBroken;
		DisplayName = file.FileName;
		Label = file.FileDisplayName;
		HistoryPath = file.HistoryPath;

		RefreshFileVersions();
	}

	/// <summary>
	/// Builds the list in two passes. The first pass wraps each version that is not broken, or
	/// every version when showBroken is set. The second pass links each wrapped version to its
	/// wrapped differential parent. A version whose parent was filtered out as broken gets no
	/// parent link. Any kept version with a nonzero DBJobID marks the node's versions as loaded.
	/// </summary>
	private void RefreshFileVersions()
	{
		versions.Clear();
		Dictionary<IFileVersion, StoredVersion> fileVersionCache = new Dictionary<IFileVersion, StoredVersion>();

		foreach (FileVersion fileVersion in Id.Versions)
		{
			if (!fileVersion.IsBroken || showBroken)
			{
                StoredVersion ifileVersion = CreateFileVersion(fileVersion);

				fileVersionCache.Add(fileVersion, ifileVersion);
				versions.Add(ifileVersion);

				if (fileVersion.DBJobID != 0)
				{
                    VersionsLoaded = true;
				}
			}
		}

        foreach (FileVersion fileVersion in Id.Versions)
		{
			if (fileVersion.DifferentialParent != null && fileVersionCache.ContainsKey(fileVersion.DifferentialParent) && fileVersionCache.ContainsKey(fileVersion))
			{
				fileVersionCache[fileVersion].SetDifferentialParent((IFileVersion)fileVersionCache[fileVersion.DifferentialParent]);
			}
		}

		versions.Sort();
	}

	public override void Load()
	{
		history.Remove(Id);
		RefreshFileVersions();
	}

	public override bool IsLoaded
	{
		get { return true; }
	}

	public override bool IsKeepAll
	{
		get { return Id.DoNotDelete; }
	}

	public override void SetKeepAll(bool oldValue)
	{
		Id.DoNotDelete = oldValue;
	}

	public override DateTime ExpirationTime
	{
		get { return Id.DeletedDateUTC; }
	}

	private StoredVersion CreateFileVersion(FileVersion fileVersion)
	{
		StoredVersion ifileVersion = new FileVersionNode(this, fileVersion, (CloudHistoryDatabase)Database);
		ifileVersion.IsBroken = fileVersion.IsBroken;
		ifileVersion.IsDifferential = fileVersion.IsDifferential;
		ifileVersion.IsEncrypted = fileVersion.IsEncrypted;
		ifileVersion.IsCompressed = fileVersion.IsCompressed;
		ifileVersion.OriginalSize = fileVersion.OriginalSize;
		ifileVersion.isSimple = fileVersion.isSimple;
		ifileVersion.Attributes = fileVersion.Attributes;
		return ifileVersion;
	}
}
