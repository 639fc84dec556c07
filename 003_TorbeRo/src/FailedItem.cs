using System;

/// <summary>
/// A file a download could not restore (RestoreDownloader): its storage path and the error.
/// </summary>
public class FailedItem
{
    private readonly string path;
    private readonly Exception error;

    public FailedItem(string path, Exception error)
    {
        this.path = path;
        this.error = error;
    }

    /// <summary>
    /// The storage path of the file, shown in the list of failed files.
    /// </summary>
    public string GetFileType()
    {
        return path;
    }

    public Exception GetError()
    {
        return error;
    }
}
