/// <summary>
/// A file or folder met while scanning the plan's sources, or a network path whose share is asked for.
/// </summary>
public class LocalFile : FileMetadataBase
{
    public LocalFile(string path)
        : base(path)
    {
    }

    public long GetLength() { return Length; }
}
