/// <summary>
///     List item of a backed up directory
/// </summary>
internal class DirectoryVersionItem : FileVersionItem
{
    /// <summary>
    /// Directories always use image 0 instead of an icon looked up from the name.
    /// </summary>
    public override int GetImageIndex()
    {
        return 0;
    }

    public DirectoryVersionItem(BackupTreeNode parent, BackupVersionList file)
        : base(parent, file)
    {
    }
}
