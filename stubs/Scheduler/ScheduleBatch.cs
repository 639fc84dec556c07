// Stand-in: the licence library's keeper of mapped network drives (it re-assigns the drive letter of
// each account that has one while time interception runs). Drive letters do not exist here and
// interception is never on (LicenseInformation), so it only holds its accounts until Stop.
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Utils.Options;
using TorbeRo.Base;

/// <summary>One mapped-drive account with what the keeper needs to reach it.</summary>
public class PlanRunState
{
    public Proxer ProxyServer { get; private set; }
    public BaseConnection Connection { get; private set; }
    public string DatabaseFilePath { get; private set; }

    public void SetProxyServer(Proxer proxer) { ProxyServer = proxer; }
    public void SetConnection(BaseConnection connection) { Connection = connection; }
    public void SetDatabaseFilePath(string path) { DatabaseFilePath = path; }
}

public class ScheduleBatch
{
    private static readonly TordaFenLogger logger = TordaFenLogger.GetLogger(typeof(ScheduleBatch).Assembly.GetName().Name);
    private List<PlanRunState> _drives;

    public ScheduleBatch(List<PlanRunState> drives)
    {
        _drives = drives;
        foreach (var drive in drives)
            logger.InfoFormat("Mapped drive {0}:\\ of {1} is kept", drive.Connection.MappedDriveLetter, drive.Connection.DisplayName);
    }

    public void Stop()
    {
        _drives.Clear();
    }
}
