namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    /// <summary>Public access to a new Azure container: none, its blobs only, or the whole container.</summary>
    public enum ContainerAccess
    {
        Off,
        Container,
        Blob
    }
}
