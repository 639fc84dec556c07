using System;
using TorbeRo.Client;

public abstract class BackupItem
{
	private string displayName;

	private string id;

	private string label;

	private string historyPath;

	private DatabaseBase database;

	/// <summary>
	/// The same path is used for both Id and HistoryPath.
	/// </summary>
	protected BackupItem(string historyPath, DatabaseBase provider) : this(historyPath, historyPath, provider)
	{
	}

	/// <summary>
	/// Id takes historyPath and HistoryPath takes fullPath, the reverse of the parameter names.
	/// </summary>
	protected BackupItem(string fullPath, string historyPath, DatabaseBase provider)
	{
		Id = historyPath;
		HistoryPath = fullPath;
		Database = provider;
	}

	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public string DisplayName
	{
		get
		{
			// Without an explicit display name the lower-cased Label is used, which fails when
			// Label is null.
			if (string.IsNullOrEmpty(displayName))
			{
				return Label.ToLowerInvariant();
			}
			return displayName;
		}
		set
		{
			displayName = value;
		}
	}

	public string HistoryPath
	{
		get
		{
			return historyPath;
		}
		set
		{
			historyPath = value;
		}
	}

	public DatabaseBase Database
	{
		get
		{
			return database;
		}
		internal set
		{
			database = value;
		}
	}

	/// <summary>The storage account of the history this item was found in.</summary>
	public TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection GetConnection()
	{
		return Database.GetConnection();
	}

	public override string ToString()
	{
		return Label;
	}

	/// <summary>
	/// The name the console shows for the item: its Label.
	/// </summary>
	public string GetName()
	{
		return Label;
	}

	/// <summary>
	/// The history path the console selects and restores the item by.
	/// </summary>
	public string GetPath()
	{
		return HistoryPath;
	}

	public virtual CloudFile GetRootNode()
	{
		throw new NotSupportedException();
	}

	public virtual void Load()
	{
	}

	/// <summary>The item's folder name in the storage: its Label.</summary>
	public virtual string ArchiveFolder
	{
		get { return Label; }
	}

	/// <summary>The console's name for HistoryPath.</summary>
	public string Path
	{
		get { return HistoryPath; }
	}

	/// <summary>The console's name for Load.</summary>
	public void Refresh()
	{
		Load();
	}
	public string a() => GetName();
	public string A() => GetPath();
	public DatabaseBase Connection => Database;
	public TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection Account => GetConnection();
	public TorbeRo.Backup.Engine.Plan.PlanItem Item => new TorbeRo.Backup.Engine.Plan.PlanItem(GetPath());
	public void SetRestorePath(string path) { Label = path; }
}
