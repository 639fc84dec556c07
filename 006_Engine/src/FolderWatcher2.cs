using System;
using System.IO;

using TorbeRo.Backup.Engine;
using Obfuscated.Strings;

/// <summary>
/// Data folder of an installation
/// </summary>
public class FolderWatcher2
{
    /// <summary>
    /// Watches for creation of the data folder
    /// </summary>
    private FileSystemWatcher watcher;

    /// <summary>
    /// Handlers called when the data folder appears
    /// </summary>
    private EventHandler<FolderChangedEventArgs> changed;

    /// <summary>
    /// Whether the folder is the shared one
    /// </summary>
    private bool shared;

    /// <summary>
    /// Name of the folder owner.
    /// </summary>
    private string name;

    /// <summary>
    /// Base folder
    /// </summary>
    private string folder;

    /// <summary>
    /// Path to the data folder.
    /// </summary>
    private string targetPath;

    /// <summary>
    ///     Initializes a new instance of the <see cref="FolderWatcher2" /> class.
    /// </summary>
    /// <param name="name">Name of the folder owner</param>
    /// <param name="folder">Base folder</param>
    /// <param name="shared">Whether the folder is the shared one</param>
    public FolderWatcher2(string name, string folder, bool shared)
    {
        // Leading and trailing backslashes are trimmed so the combined path does not treat the
        // folder name as rooted.
        this.targetPath = Path.Combine(folder, EngineSettings.TordaFenFolder.Trim('\\'));
        this.name = name;
        this.folder = folder;
        this.shared = shared;

        if (this.Exists())
        {
            Log2.InfoFormat4(StringTable.kd(), this.GetTargetPath());
        }
        else
        {
            Log2.InfoFormat4(StringTable.kE(), this.GetTargetPath());

            // A watcher is set up only when the base folder exists and the data folder does not;
            // otherwise no creation is ever reported.
            if (FileSystemHelper2.DirectoryExists(folder))
            {
                this.WatchFolder(folder);
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether the folder is the shared one.
    /// </summary>
    public bool IsShared()
    {
        return this.shared;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string GetName()
    {
        return this.name;
    }

    /// <summary>
    /// Gets the base folder.
    /// </summary>
    public string GetFolder()
    {
        return this.folder;
    }

    /// <summary>
    /// Gets the data folder path.
    /// </summary>
    public string GetTargetPath()
    {
        return this.targetPath;
    }

    /// <summary>
    ///     Check if the folder is used in the current user mode
    /// </summary>
    public bool IsActive()
    {
        // In common user mode only the shared folder counts, existing or not; otherwise only
        // non-shared folders that currently exist.
        if (LicenseData.Instance.CommonUserMode && this.IsShared())
        {
            return true;
        }
        
        if (!LicenseData.Instance.CommonUserMode && !this.IsShared() && this.Exists())
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    ///     Check if the data folder is present
    /// </summary>
    public bool Exists()
    {
        return FileSystemHelper2.DirectoryExists(this.GetTargetPath());
    }

    /// <summary>
    ///     Begin watching for creation of the data folder
    /// </summary>
    /// <param name="folder">Base folder</param>
    private void WatchFolder(string folder)
    {
        // Lower-casing the path (only where the file system ignores case) has no effect on
        // matching and only changes what is logged.
        folder = PathHelper.ToFileSystemCase(folder);
        Log2.DebugFormat5(StringTable.ke(), folder);

        this.watcher = new FileSystemWatcher(
            folder, 
            EngineSettings.TordaFenFolder.Trim('\\'));
        this.watcher.Created += this.OnCreated;
        // Only the base folder is watched; a data folder created deeper is not reported.
        this.watcher.IncludeSubdirectories = false;
        this.watcher.EnableRaisingEvents = true;
    }

    /// <summary>
    ///     Adds a handler called when the data folder appears
    /// </summary>
    public void AddChangedHandler(EventHandler<FolderChangedEventArgs> value)
    {
        EventHandler<FolderChangedEventArgs> eventHandler = this.changed;
        EventHandler<FolderChangedEventArgs> eventHandler1;
        do
        {
            eventHandler1 = eventHandler;
            EventHandler<FolderChangedEventArgs> eventHandler2 = (EventHandler<FolderChangedEventArgs>)Delegate.Combine(eventHandler1, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref this.changed, eventHandler2, eventHandler1);
        } while (eventHandler != eventHandler1);
    }

    /// <summary>
    ///     Removes a handler called when the data folder appears
    /// </summary>
    public void RemoveChangedHandler(EventHandler<FolderChangedEventArgs> value)
    {
        EventHandler<FolderChangedEventArgs> eventHandler = this.changed;
        EventHandler<FolderChangedEventArgs> eventHandler1;
        do
        {
            eventHandler1 = eventHandler;
            EventHandler<FolderChangedEventArgs> eventHandler2 = (EventHandler<FolderChangedEventArgs>)Delegate.Remove(eventHandler1, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref this.changed, eventHandler2, eventHandler1);
        } while (eventHandler != eventHandler1);
    }

    /// <summary>
    ///     Raised when the data folder is created
    /// </summary>
    private void OnCreated(object sender, FileSystemEventArgs e)
    {
        try
        {
            if (this.changed != null)
            {
                // Handlers run on the watcher thread; their exceptions are logged here instead of
                // reaching the watcher.
                this.changed(this, new FolderChangedEventArgs(this));
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.kF(), ex);
        }
    }
}
