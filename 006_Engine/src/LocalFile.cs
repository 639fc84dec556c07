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
    public static System.DateTime GetLastWriteTimeUtc(string path) { return new LocalFile(path).LastWriteTimeUtc; }
    public void SetDateUTC(System.DateTime date) { System.IO.File.SetLastWriteTimeUtc(FullName, date); }
    /// <summary>Sets the file's creation and last write times.</summary>
    public void PreserveDates(System.DateTime date) { System.IO.File.SetCreationTimeUtc(FullName, date); SetDateUTC(date); }
}
