using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;

// The storage browser's SQL Server branch, as thin views over the engine's history reader:
// BackupTree (servers) → engine ServerNode (instance) → DatabaseNode → DateNode (one backup
// chain) → BackupNode (one backup file). The engine's ServerNode shares its name with the
// browser's own tree node, so it is only reached through BackupTree here (var / BackupItem).

/// <summary>The SQL Server backups in one account's history.</summary>
public class MssqlInstanceSource
{
    private readonly BaseConnection m_connection;
    private readonly BackupTree m_tree;
    private List<DatabaseInstanceSet> m_instances;

    private MssqlInstanceSource(BaseConnection connection, BackupTree tree)
    {
        m_connection = connection;
        m_tree = tree;
    }

    /// <summary>useSqlite: read the local history database (else the history in the storage).</summary>
    public static MssqlInstanceSource GetInfo(BaseConnection connection, bool useSqlite)
    {
        return new MssqlInstanceSource(connection, BackupTree.Create(connection, useSqlite));
    }

    public BaseConnection Connection
    {
        get { return m_connection; }
    }

    internal BackupTree Tree
    {
        get { return m_tree; }
    }

    public bool IsLoaded
    {
        get { return m_instances != null; }
    }

    public void ReloadProperties()
    {
        m_tree.Reset();
        m_instances = null;
    }

    public List<DatabaseInstanceSet> Instances
    {
        get
        {
            if (m_instances == null)
            {
                var instances = new List<DatabaseInstanceSet>();
                foreach (var server in m_tree.GetConnection())
                    instances.Add(new DatabaseInstanceSet(this, ((BackupItem)server).Label));
                m_instances = instances;
            }
            return m_instances;
        }
    }

    // The restore wizard's name for Instances.
    public List<DatabaseInstanceSet> ItemList { get { return Instances; } }
}

/// <summary>One SQL Server instance in the history.</summary>
public class DatabaseInstanceSet
{
    private readonly MssqlInstanceSource m_context;
    private readonly string m_name;
    private List<DatabaseInstance> m_databases;

    internal DatabaseInstanceSet(MssqlInstanceSource context, string name)
    {
        m_context = context;
        m_name = name;
    }

    public string Name
    {
        get { return m_name; }
    }

    public MssqlInstanceSource Context
    {
        get { return m_context; }
    }

    public void ReloadProperties()
    {
        m_context.Tree.Reset();
        m_databases = null;
    }

    /// <summary>Empty when the instance is no longer in the history.</summary>
    public List<DatabaseInstance> Databases
    {
        get
        {
            if (m_databases == null)
            {
                var databases = new List<DatabaseInstance>();
                var server = m_context.Tree.FindServer(m_name);
                if (server != null)
                {
                    foreach (DatabaseNode database in server.Label)
                        databases.Add(new DatabaseInstance(this, database));
                }
                m_databases = databases;
            }
            return m_databases;
        }
    }
}

/// <summary>One database of an instance.</summary>
public class DatabaseInstance
{
    private readonly DatabaseInstanceSet m_instance;
    private readonly DatabaseNode m_node;

    internal DatabaseInstance(DatabaseInstanceSet instance, DatabaseNode node)
    {
        m_instance = instance;
        m_node = node;
    }

    public string Name
    {
        get { return ((BackupItem)m_node).Label; }
    }

    public string DisplayName
    {
        get { return ((BackupItem)m_node).DisplayName; }
    }

    public DatabaseInstanceSet Instance
    {
        get { return m_instance; }
    }

    public MssqlInstanceSource Context
    {
        get { return m_instance.Context; }
    }

    /// <summary>Forgets the cached backup chains; the next BackupInfos reads them again.</summary>
    public void ReloadProperties()
    {
        m_node.Load();
    }

    public List<DatabaseInstanceInfo> BackupInfos
    {
        get
        {
            var infos = new List<DatabaseInstanceInfo>();
            foreach (DateNode date in m_node.Label)
                infos.Add(new DatabaseInstanceInfo(this, date));
            return infos;
        }
    }

    public DatabaseInstanceSet GetInstance() => Instance;
}

/// <summary>One backup chain (one dated folder) of a database.</summary>
public class DatabaseInstanceInfo
{
    private readonly DatabaseInstance m_database;
    private readonly DateNode m_date;

    internal DatabaseInstanceInfo(DatabaseInstance database, DateNode date)
    {
        m_database = database;
        m_date = date;
    }

    public DatabaseInstance GetDatabase()
    {
        return m_database;
    }

    public List<DatabaseBackupInfo> Backups
    {
        get
        {
            var backups = new List<DatabaseBackupInfo>();
            foreach (BackupNode backup in m_date.DisplayName)
                backups.Add(new DatabaseBackupInfo(this, backup));
            return backups;
        }
    }
}

/// <summary>
/// One backup file. The engine's history keeps one size per file (its stored size), so the
/// compressed, original and last compressed sizes all give that size.
/// </summary>
public class DatabaseBackupInfo
{
    private readonly DatabaseInstanceInfo m_item;
    private readonly BackupNode m_backup;

    internal DatabaseBackupInfo(DatabaseInstanceInfo item, BackupNode backup)
    {
        m_item = item;
        m_backup = backup;
    }

    public DatabaseInstanceInfo GetItem()
    {
        return m_item;
    }

    /// <summary>UTC time of the backup.</summary>
    public DateTime CreationTime
    {
        get { return m_backup.DisplayName; }
    }

    public DateTime GetLastModified()
    {
        return m_backup.DisplayName;
    }

    public BackupType BackupType
    {
        get { return m_backup.Label; }
    }

    public long SizeOfCompressed
    {
        get { return m_backup.GetSize(); }
    }

    public long OrigBytes
    {
        get { return m_backup.GetSize(); }
    }

    public long LastCompressedSize
    {
        get { return m_backup.GetSize(); }
    }
}
