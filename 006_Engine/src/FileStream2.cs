using System.IO;

/// <summary>
/// A file stream over a local file as the engine opens it (FileHelper hands these out).
/// </summary>
public class FileStream2 : FileStream
{
    public FileStream2(string path, FileMode mode, FileAccess access)
        : base(path, mode, access)
    {
    }

    public FileStream2(string path, FileMode mode, FileAccess access, FileShare share)
        : base(path, mode, access, share)
    {
    }
}
