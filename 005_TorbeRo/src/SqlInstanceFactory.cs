using TorbeRo.Backup.Engine.Remote;

/// <summary>
/// Creates remote SQL server instances
/// </summary>
internal static class SqlInstanceFactory
{
    /// <summary>
    /// Every call builds a new remote instance; nothing is cached or shared.
    /// </summary>
    public static ISQLInstanceBase Create(string name)
    {
        return new SQLInstanceRemote(name);
    }
}
