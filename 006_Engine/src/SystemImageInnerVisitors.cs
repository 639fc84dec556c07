/*
 * Two sources of system image descriptions share a base that wraps each description in an entry.
 * The cloud source reads the versions of the marker file from the history and deserializes each
 * version's stream. The database source asks the database utility to enumerate the backups.
 * Refresh does nothing in either source.
 */
using System;
using System.Collections.Generic;

using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Client;
using Obfuscated.Strings;

internal abstract class SystemImageSource
{
    /// <summary>
    /// This is a lazy iterator: entries are built as the caller enumerates them, and each new pass
    /// calls EnumerateBackups again.
    /// </summary>
    public IEnumerable<SystemImageBackupEntry> GetEntries()
    {
        foreach (var item in EnumerateBackups())
        {
            yield return new SystemImageBackupEntry(item);
        }
    }

    abstract public IEnumerable<SystemImageBackupData> EnumerateBackups();
    abstract public void Refresh();
}

internal class CloudSystemImageSource : SystemImageSource
{
    private readonly CloudHistoryDatabase _ComProvider;

    public CloudSystemImageSource(BaseConnection conn)
    {
        _ComProvider = new CloudHistoryDatabase(conn, false, false);
        _ComProvider.IsSystemImageFolderIncluded(true);
    }

    public override IEnumerable<SystemImageBackupData> EnumerateBackups()
    {
        // Looks up the marker file under the system image folder. If it is not found, the
        // enumeration yields nothing.
        var folder = _ComProvider.FindFileByPath(SystemImagePaths.BuildPath(true, SystemImagePaths.GetRootPath()));
        if (folder != null)
        {
            foreach (var item in folder.GetVersions())
            {
                SystemImageBackupData data;

                try
                {
                    using (
                        var stream =
                            ((CloudFile2) item.GetRootNode()).GetStream())
                    {
                        // A version that fails to open or deserialize is logged with its modify
                        // date and skipped, so one bad description does not end the enumeration.
                        // The yield is placed after the try because C# allows no yield return
                        // inside a try block that has a catch.
                        data = ContentDeserializer<SystemImageBackupData>.Deserialize(stream);
                    }
                }
                catch (System.Exception exc)
                {
                    Log2.Error2(string.Format(StringTable.SystemImageParseFailed(), item.ModifyDateUTC), exc);
                    continue;
                }

                yield return data;
            }
        }
    }

    public override void Refresh()
    {
    }
}

internal class DatabaseSystemImageSource : SystemImageSource
{
    private readonly BaseConnection _ConnectionInfo;
    private readonly DatabaseUtil _DatabaseUtil;
    private readonly CloudHistoryDatabase _ComProvider;

    public DatabaseSystemImageSource(BaseConnection conn)
    {
        _ConnectionInfo = conn;
        _DatabaseUtil = SqliteDatabaseAccessor.GetDatabaseUtil(_ConnectionInfo, true);
        _ComProvider = new CloudHistoryDatabase(_ConnectionInfo, true, true);
        _ComProvider.IsSystemImageFolderIncluded(true);
    }

    public override IEnumerable<SystemImageBackupData> EnumerateBackups()
    {
        // The result comes straight from the database utility, so its timing and errors are that
        // utility's.
        return _DatabaseUtil.EnumSystemImageBackups();
    }

    public override void Refresh()
    {
    }
}
