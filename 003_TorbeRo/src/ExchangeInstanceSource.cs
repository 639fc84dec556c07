using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.BackupBrowser.Exchange;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;

// The storage browser's Exchange branch, as thin views over the engine's history: the hosts,
// storage groups/databases and backup versions that DatabaseUtil reads under the Exchange folder.

/// <summary>The Exchange backups in one account's history.</summary>
public class ExchangeInstanceSource
{
    private readonly BaseConnection m_connection;
    private readonly CloudHistoryDatabase m_history;
    private List<ExchangeServer> m_servers;

    private ExchangeInstanceSource(BaseConnection connection)
    {
        m_connection = connection;
        m_history = new CloudHistoryDatabase(connection);
        m_history.IsExchangeFolderIncluded(true);
    }

    public static ExchangeInstanceSource GetInfo(BaseConnection connection)
    {
        return new ExchangeInstanceSource(connection);
    }

    public BaseConnection Connection
    {
        get { return m_connection; }
    }

    internal CloudHistoryDatabase History
    {
        get { return m_history; }
    }

    /// <summary>The history's database access (CloudHistoryDatabase hides GetDatabase with a flag).</summary>
    internal DatabaseUtil Database
    {
        get { return ((DatabaseBase)m_history).GetDatabase(); }
    }

    public bool IsLoaded
    {
        get { return m_servers != null; }
    }

    public void ReloadProperties()
    {
        m_history.Reset();
        m_servers = null;
    }

    public List<ExchangeServer> Servers
    {
        get
        {
            if (m_servers == null)
            {
                var servers = new List<ExchangeServer>();
                foreach (string host in Database.GetRegisteredAccounts())
                    servers.Add(new ExchangeServer(this, host));
                m_servers = servers;
            }
            return m_servers;
        }
    }
}

/// <summary>One Exchange host in the history.</summary>
public class ExchangeServer : BackupItem
{
    private readonly ExchangeInstanceSource m_context;
    private readonly string m_name;
    private List<ExchangeStorageGroup> m_storageGroups;

    internal ExchangeServer(ExchangeInstanceSource context, string name)
        : base(HistoryPathHelper.ExchangeFolderName + "\\" + name, context.History)
    {
        m_context = context;
        m_name = name;
        Label = name;
        DisplayName = name;
    }

    public string Name
    {
        get { return m_name; }
    }

    /// <summary>The host's folder name under the Exchange folder.</summary>
    public override string ArchiveFolder
    {
        get { return m_name; }
    }

    public ExchangeInstanceSource Context
    {
        get { return m_context; }
    }

    /// <summary>The host's folder in the history; null when it is not there.</summary>
    public FolderNode HistoryInfo
    {
        get { return m_context.History.FindFolderByPath(HistoryPath); }
    }

    public void ReloadProperties()
    {
        m_context.History.Reset();
        m_storageGroups = null;
    }

    /// <summary>The storage groups of the host, each with its databases.</summary>
    public List<ExchangeStorageGroup> StorageGroups
    {
        get
        {
            if (m_storageGroups == null)
            {
                var groups = new List<ExchangeStorageGroup>();
                var byName = new Dictionary<string, ExchangeStorageGroup>(StringComparer.OrdinalIgnoreCase);
                foreach (Tuple<string, string> names in m_context.Database.GetDatabaseNames(m_name))
                {
                    ExchangeStorageGroup group;
                    if (!byName.TryGetValue(names.Item1, out group))
                    {
                        group = new ExchangeStorageGroup(this, names.Item1);
                        byName.Add(names.Item1, group);
                        groups.Add(group);
                    }
                    group.AddDatabase(names.Item2);
                }
                m_storageGroups = groups;
            }
            return m_storageGroups;
        }
    }
}

/// <summary>One storage group of a host; its backups are those of all its databases.</summary>
public class ExchangeStorageGroup : BackupItem
{
    private readonly ExchangeServer m_server;
    private readonly string m_name;
    private readonly List<ExchangeDatabaseItem> m_databases = new List<ExchangeDatabaseItem>();

    internal ExchangeStorageGroup(ExchangeServer server, string name)
        : base(server.HistoryPath + "\\" + name, server.Context.History)
    {
        m_server = server;
        m_name = name;
        Label = name;
        DisplayName = name;
    }

    internal void AddDatabase(string name)
    {
        m_databases.Add(new ExchangeDatabaseItem(this, name));
    }

    public string Name
    {
        get { return m_name; }
    }

    public ExchangeInstanceSource Context
    {
        get { return m_server.Context; }
    }

    /// <summary>The storage group's folder in the history; null when it is not there.</summary>
    public FolderNode HistoryInfo
    {
        get { return Context.History.FindFolderByPath(HistoryPath); }
    }

    public void ReloadProperties()
    {
        Context.History.Reset();
    }

    /// <summary>Every stored version of every database of the group, read on each call.</summary>
    public List<ExchangeBackupInfo> Backups
    {
        get
        {
            var backups = new List<ExchangeBackupInfo>();
            foreach (ExchangeDatabaseItem database in m_databases)
            {
                foreach (ExchangeBackupData data in Context.Database.GetVersions(m_server.Name, m_name, database.Label))
                    backups.Add(new ExchangeBackupInfo(database, data));
            }
            return backups;
        }
    }
}

/// <summary>One database of a storage group, as the entity of its backup rows.</summary>
public class ExchangeDatabaseItem : BackupItem
{
    internal ExchangeDatabaseItem(ExchangeStorageGroup group, string name)
        : base(group.HistoryPath + "\\" + name, group.Context.History)
    {
        Label = name;
        DisplayName = name;
    }
}

/// <summary>One backup version of an Exchange database.</summary>
public class ExchangeBackupInfo
{
    private readonly ExchangeDatabaseItem m_entity;
    private readonly ExchangeBackupData m_data;

    internal ExchangeBackupInfo(ExchangeDatabaseItem entity, ExchangeBackupData data)
    {
        m_entity = entity;
        m_data = data;
    }

    public object Entity
    {
        get { return m_entity; }
    }

    /// <summary>UTC time of the backup.</summary>
    public DateTime CreationTime
    {
        get { return m_data.CreateDateUTC; }
    }

    /// <summary>The original size where the history has it, else the stored size.</summary>
    public long Size
    {
        get { return m_data.OriginalSize ?? m_data.CompressedSize; }
    }

    public long CompressedSize
    {
        get { return m_data.CompressedSize; }
    }

    /// <summary>The history keeps one stored size per version, so this equals CompressedSize.</summary>
    public long LastCompressedSize
    {
        get { return m_data.CompressedSize; }
    }
}
