/*
 * Represents one server in the history tree, named and pathed by its server name, and lists its
 * databases through the history reader it was built with.
 */
using System.Collections.Generic;

public class ServerNode : BackupItem
{
    private DatabaseHistoryReaderBase _reader;

    internal new DatabaseHistoryReaderBase Id
    {
        get { return _reader; }
        private set { _reader = value; }
    }

    internal ServerNode(DatabaseHistoryReaderBase reader, string name, BackupTree tree)
        : base(name, name, tree)
    {
        Id = reader;
        base.Label = name;
    }

    public new IEnumerable<DatabaseNode> Label
    {
        // Not cached: each read asks the reader again, so FindDatabase queries it on every call.
        get { return Id.ListDatabaseEntries(this); }
    }

    public DatabaseNode FindDatabase(string name)
    {
        foreach (var database in Label)
        {
            // Matches the inherited string name exactly and with case, unlike the case-insensitive
            // FindServer in BackupTree.
            if (string.CompareOrdinal(((BackupItem)database).Label, name) == 0)
                return database;
        }
        return null;
    }

    public DatabaseNode GetDatabase(string name) { return FindDatabase(name); }
}
