/*
 * A named backup folder that asks its source for its files on every read, and can find one file by
 * exact name.
 */
using System.Collections.Generic;

public class BackupFolder3 : BackupItem
{
    internal BackupSourceBase Source { get; private set; }
    public FolderNode CloudItem { get; set; }
    
    internal BackupFolder3(BackupSourceBase source, string name, BackupTree tree)
        : base(name, name, tree)
    {
        Source = source;
        Label = name;
    }

    public IEnumerable<BackupFileNode> Files
    {
        // Nothing is cached here, so each read, and each FindFile call, enumerates the source
        // again.
        get { return Source.EnumerateFiles(this); }
    }

    public BackupFileNode FindFile(string name)
    {
        foreach (var file in Files)
        {
            // Ordinal, case-sensitive match on Label. The first match wins, and null means no file
            // matched.
            if (string.CompareOrdinal(file.Label, name) == 0)
            {
                return file;
            }
        }
        return null;
    }

    /// <summary>The console's name for Files.</summary>
    public IEnumerable<BackupFileNode> GetRestorePoints() { return Files; }

    /// <summary>The console's name for DisplayName.</summary>
    public string GetDisplayName() { return DisplayName; }
}
