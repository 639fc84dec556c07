/// <summary>
/// Kind of a node in the console's trees: the drives and shares of the local folder browser
/// (BrowserTree) and the backup version of the storage page.
/// </summary>
public enum NodeKind
{
    Fixed,
    Removable,
    Network,
    MappedDrive,
    SharedFolder,
    BackupVersion
}
