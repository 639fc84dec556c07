/*
 * Defines the three item levels of the browsable backup tree. A root corresponds to one computer
 * folder, a folder is a backed-up directory under a root, and a file is one stored version of a
 * folder. Each level hides the base members Id, Label, DisplayName and Database with methods
 * returning its own data. Casting to BackupItem reaches the base Label property, which holds the
 * display text. Folders get their children through the root's BackupSource and cache the resulting
 * file list until Load is called.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine;

public class BackupFile : BackupItem
{
    private BackupFolder _parentFolder;
    private DateTime _modifyDateTime;
    private bool? _isCompressed;
    private bool? _isEncrypted;
    private long _sizeBytes;

    /// <summary>
    /// Hides the base Id and returns the owning folder. Callers that need the base member must cast
    /// to BackupItem.
    /// </summary>
    public new BackupFolder Id()
    {
        return _parentFolder;
    }

    private void SetParentFolder(BackupFolder value)
    {
        _parentFolder = value;
    }


    /// <summary>
    /// Returns the modification time exactly as passed to the constructor; only the display label
    /// converts it to local time.
    /// </summary>
    public new DateTime Label()
    {
        return _modifyDateTime;
    }

    private void SetModifyDateTime(DateTime value)
    {
        _modifyDateTime = value;
    }


    public new bool? DisplayName()
    {
        return _isCompressed;
    }

    public void SetIsCompressed(bool? value)
    {
        _isCompressed = value;
    }


    public new bool? Database()
    {
        return _isEncrypted;
    }

    public void SetIsEncrypted(bool? value)
    {
        _isEncrypted = value;
    }


    public long GetCompressedSize()
    {
        return this._sizeBytes;
    }

    public void SetCompressedSize(long value)
    {
        this._sizeBytes = value;
    }


    /// <summary>
    /// The item path is built from the unconverted time, while the display label uses the
    /// local-time short format, so the two can show different clock times.
    /// </summary>
    internal BackupFile(BackupFolder parentFolder, DateTime modifyDateTime, ConnectionBackupCatalog catalog)
        : base(BackupPaths.BuildVersionPath(parentFolder, modifyDateTime), (DatabaseBase)catalog)
    {
        SetParentFolder(parentFolder);
        SetModifyDateTime(modifyDateTime);

        base.Label = BackupConvert.FormatShortDateTime(Label().ToLocalTime());
    }
}

public class BackupFolder : BackupItem
{
    /// <summary>
    /// Null means not loaded yet; GetFiles fills it and Load resets it.
    /// </summary>
    private List<BackupFile> _historyFiles;
    private BackupRoot _parentRoot;
    private string _dirName;
    private string _name;
    private FolderNode _dataNode;
    private FolderNode _metadataNode;
    private FolderNode _historyNode;

    /// <summary>
    /// Root item this folder belongs to
    /// </summary>
    public new BackupRoot Id()
    {
        return _parentRoot;
    }

    private void SetParentRoot(BackupRoot value)
    {
        _parentRoot = value;
    }

    public new string Label()
    {
        return this._dirName;
    }

    public new void Id(string value)
    {
        this._dirName = value;
    }

    public new string DisplayName()
    {
        return _name;
    }

    public new void Label(string value)
    {
        _name = value;
    }

    public new FolderNode Database()
    {
        return _dataNode;
    }

    public void SetDataNode(FolderNode value)
    {
        _dataNode = value;
    }

    public FolderNode GetMetadataNode()
    {
        return _metadataNode;
    }

    public void SetMetadataNode(FolderNode value)
    {
        _metadataNode = value;
    }

    public FolderNode GetHistoryNode()
    {
        return this._historyNode;
    }

    public void SetHistoryNode(FolderNode value)
    {
        this._historyNode = value;
    }

    /// <summary>
    /// Constructor for a plain folder: _dirName stays null and the display label is just the name.
    /// </summary>
    internal BackupFolder(BackupRoot parentRoot, string name, ConnectionBackupCatalog catalog)
        : base(BackupPaths.BuildNamedPath(false, ((BackupItem)parentRoot).Label, name), (DatabaseBase)catalog)
    {
        SetParentRoot(parentRoot);
        Label(name);
        base.Label = DisplayName();
    }

    /// <summary>
    /// Constructor for a versioned folder under the cloud prefix. Its path is the data path of
    /// dirName followed by name.
    /// </summary>
    internal BackupFolder(BackupRoot parentRoot, string dirName, string name, ConnectionBackupCatalog catalog)
        : base(BackupPaths.BuildFormattedPath(false, ((BackupItem)parentRoot).Label, dirName, name), (DatabaseBase)catalog)
    {
        SetParentRoot(parentRoot);
        Id(dirName);
        Label(name);

        // An empty dirName falls back to the bare name; otherwise the resource template combines
        // name and dirName.
        if (String.IsNullOrEmpty(dirName))
        {
            base.Label = name;
        }
        else
        {
            base.Label = String.Format(UIResources.DirfullNameTemplate, name, dirName);
        }
    }

    public List<BackupFile> GetFiles()
    {
        if (_historyFiles == null)
        {
            // Goes from the root to its BackupSource, then copies the lazy child-file sequence
            // into a list, so the storage lookups run once until Load clears the cache.
            _historyFiles = new List<BackupFile>(Id().Id().GetChildFiles(this));
        }

        return _historyFiles;
    }

    public override void Load()
    {
        _historyFiles = null;
    }
}

public class BackupRoot : BackupItem
{
    private BackupSource _source;
    private FolderNode _node;

    /// <summary>
    /// Returns the source that enumerates this root's folders and files.
    /// </summary>
    internal new BackupSource Id()
    {
        return _source;
    }

    private void SetSource(BackupSource value)
    {
        _source = value;
    }

    public new FolderNode Label()
    {
        return _node;
    }

    public void SetNode(FolderNode value)
    {
        _node = value;
    }

    /// <summary>
    /// The name is used both as the item path and as the display label.
    /// </summary>
    internal BackupRoot(BackupSource source, string name, BackupTree tree)
        : base(name, name, (DatabaseBase)tree)
    {
        SetSource(source);
        base.Label = name;
    }

    /// <summary>
    /// Not cached: each call re-enumerates the source, which queries storage again for every
    /// folder.
    /// </summary>
    public new IEnumerable<BackupFolder> DisplayName()
    {
        return Id().GetChildFolders(this);
    }

    /// <summary>
    /// Folder with given name, returns null if nothing found
    /// </summary>
    /// <param name="name">Folder name</param>
    /// <returns></returns>
    public new BackupFolder Id(string name)
    {
        foreach (BackupFolder folder in DisplayName())
        {
            // Matches the base display label with an ordinal, case-sensitive comparison and
            // returns the first hit. For versioned folders that label is the template text, not
            // the plain name.
            if (string.CompareOrdinal(((BackupItem)folder).Label, name) == 0)
            {
                return folder;
            }
        }
        return null;
    }
}
