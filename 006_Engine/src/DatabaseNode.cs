/*
 * Represents one database under a ServerNode, pathed by the server and database pair, and caches
 * its backup date nodes from the server's history reader until Load drops the cache.
 */
using System.Collections.Generic;

public class DatabaseNode : BackupItem
{
    private List<DateNode> _dates;
    private ServerNode _server;

    public new ServerNode Id
    {
        get { return _server; }
        private set { _server = value; }
    }

    internal DatabaseNode(ServerNode server, string name, BackupTree tree)
        : base(PathBuilder.FormatPair(((BackupItem)server).Label, name), tree)
    {
        Id = server;
        base.Label = name;
    }

    public new List<DateNode> Label
    {
        get
        {
            // Id.Id is the server's reader; the list is read once and reused until Load sets it
            // back to null.
            if (_dates == null)
                _dates = new List<DateNode>(Id.Id.ListBackupInstances(this));
            return _dates;
        }
    }

    public override void Load()
    {
        _dates = null;
    }

    public List<DateNode> Dates { get { return Label; } }
    public List<DateNode> GetBackupSets() { return Label; }
}
