// The storage group of an Exchange 2007 database, which the Exchange steps read from an entry when
// it has one. TorbeRo.Backup.Exchange reads Exchange 2010 and 2013 servers, whose databases stand in
// no storage group, so none of its entries implements IExchangeStorageGroupItem.

/// <summary>An Exchange database entry that belongs to a storage group.</summary>
public interface IExchangeStorageGroupItem
{
    StorageGroupInfo GetExName(QueryOptions options);
}

/// <summary>Name and log folder of an Exchange storage group.</summary>
public class StorageGroupInfo
{
    public StorageGroupInfo(string name, string logPath)
    {
        Name = name;
        LogPath = logPath;
    }

    public string Name { get; private set; }

    public string LogPath { get; private set; }
}
