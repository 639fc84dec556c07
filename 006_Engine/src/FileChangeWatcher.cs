using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

// ReSharper disable once CheckNamespace
/// <summary>
///     Represents class for monitoring file systems on specified folder.
/// </summary>
public class FileChangeWatcher
{
    public void AddChangeHandler(FileSystemEventHandler value)
    {
        // Lock-free add: the combined delegate is published only if no other thread changed the
        // field since it was read, otherwise the loop retries with the newer value.
        FileSystemEventHandler mFolderChangedEvent1 = mFolderChangedEvent; FileSystemEventHandler folderChangedEventToCompare; do { folderChangedEventToCompare = mFolderChangedEvent1; FileSystemEventHandler mFolderChangedEvent3 = (FileSystemEventHandler) Delegate.Combine(folderChangedEventToCompare, value); mFolderChangedEvent1 = Interlocked.CompareExchange(ref mFolderChangedEvent, mFolderChangedEvent3, folderChangedEventToCompare); } while (mFolderChangedEvent1 != folderChangedEventToCompare);
    }

    public void RemoveChangeHandler(FileSystemEventHandler value)
    {
        // Same compare-and-swap retry as the add, so a concurrent add or remove is never lost.
        FileSystemEventHandler mFolderChangedEvent1 = mFolderChangedEvent; FileSystemEventHandler folderChangedEventToCompare; do { folderChangedEventToCompare = mFolderChangedEvent1; FileSystemEventHandler mFolderChangedEvent3 = (FileSystemEventHandler) Delegate.Remove(folderChangedEventToCompare, value); mFolderChangedEvent1 = Interlocked.CompareExchange(ref mFolderChangedEvent, mFolderChangedEvent3, folderChangedEventToCompare); } while (mFolderChangedEvent1 != folderChangedEventToCompare);
    }

    /// <summary>
    ///     Class constructor.
    /// </summary>
    /// <param name="dir">Name of the directory to watch.</param>
    /// <param name="filter">A filter shell pattern of names to watch.</param>
    /// <param name="watcherChangeType">A filter specifying when the event should occur.</param>
    public FileChangeWatcher(string dir, string filter, WatchEvents watcherChangeType = WatchEvents.Changed)
    {
        WatchPath = dir;
        mWatcherChangeType = watcherChangeType;

        // The filter uses shell wildcards. Only the top-level folder is watched, because
        // subdirectories are switched off below.
        mWatcher = new FileSystemWatcher(dir, filter);

        // Each flag hooks the same handler, so one subscriber sees changes, creations and
        // deletions alike. Renames are never hooked.
        if ((watcherChangeType & WatchEvents.Changed) == WatchEvents.Changed)
            mWatcher.Changed += OnChanged;
        if ((watcherChangeType & WatchEvents.Created) == WatchEvents.Created)
            mWatcher.Created += OnChanged;
        if ((watcherChangeType & WatchEvents.Deleted) == WatchEvents.Deleted)
            mWatcher.Deleted += OnChanged;

        mWatcher.IncludeSubdirectories = false;
        mWatcher.EnableRaisingEvents = true;
    }

    public bool Watching
    {
        get { return mWatcher.EnableRaisingEvents; }
        set { mWatcher.EnableRaisingEvents = value; }
    }

    public string WatchPath
    {
        get { return m_FolderPath; }
        private
            set { m_FolderPath = value; }
    }

    public void Stop()
    {
        // Raising stops before the handlers are unhooked, so no new event arrives halfway through
        // the teardown.
        mWatcher.EnableRaisingEvents = false;
        
        if ((mWatcherChangeType & WatchEvents.Changed) == WatchEvents.Changed)
            mWatcher.Changed -= OnChanged;
        if ((mWatcherChangeType & WatchEvents.Created) == WatchEvents.Created)
            mWatcher.Created -= OnChanged;
        if ((mWatcherChangeType & WatchEvents.Deleted) == WatchEvents.Deleted)
            mWatcher.Deleted -= OnChanged;

        // After Stop the watcher is gone, and reading or setting Watching will then throw a
        // NullReferenceException.
        mWatcher = null;
    }

    /// <summary>
    ///     Called when folder content changes.
    /// </summary>
    /// <param name="source">The object where the handler is attached.</param>
    /// <param name="e">The FileSystemEventArgs that contains the event data.</param>
    private void OnChanged(object source, FileSystemEventArgs e)
    {
        // We should sync with scanner 
        Mutex m = FileLockHelper.GetRepoMutex(e.FullPath);

        try
        {
            // The mutex is only waited on and released straight away. This lets a running scan on
            // the same path finish before the event goes on, but it does not hold the scan off
            // while the event is handled.
            FileLockHelper.WaitMutex(m);
        }
        catch (Exception ex)
        {
            // A wait failure is only logged, and the event is still delivered.
            Log2.Error2(AppResource.GetString("strScanWaitTimeoutException"), ex);
        }
        finally
        {
            FileLockHelper.ReleaseMutex(m);
        }

        // Mono raises the events of one write on several threads at once; they are handled one
        // at a time, as the record of write times is no concurrent collection.
        lock (m_ChangedFiles)
        try
        {
            // Handler exceptions are caught and logged so they never reach the FileSystemWatcher
            // thread.
            if (HandleFileAttributeChange(e) && mFolderChangedEvent != null)
                mFolderChangedEvent(this, e);
        }
        catch (Exception ex)
        {
            Log2.Error2(String.Format(AppResource.GetString("strWatcherEventHandlerException"), e.FullPath),
                ex);
        }
    }

    /// <summary>
    ///     Handles additional attributes of file system event
    /// </summary>
    /// <param name="args">FileSystemEventArgs containing notification data to handle</param>
    /// <returns>True for further propagation of event</returns>
    private bool HandleFileAttributeChange(FileSystemEventArgs args)
    {
        // Paths are lower-cased where the file system ignores case, so that case variants of one
        // file share a single entry.
        string fullFilePath = PathHelper.ToFileSystemCase(args.FullPath);

        // Deletions always pass through and clear the entry, so a file recreated later counts as
        // new.
        if (args.ChangeType == WatcherChangeTypes.Deleted)
        {
            if (m_ChangedFiles.ContainsKey(fullFilePath))
                m_ChangedFiles.Remove(fullFilePath);

            return true;
        }

        // Detect last write time attribute change
        if (FileHelper.Exists(fullFilePath))
        {
            // Repeat notifications with an unchanged write time are suppressed. For example, two
            // Changed events for one save that carry the same timestamp raise only one event. A
            // Created event always passes: Mono may raise it after the Changed event of the same write.
            DateTime currentTime = File.GetLastWriteTime(fullFilePath);

            if (m_ChangedFiles.ContainsKey(fullFilePath))
            {
                if (m_ChangedFiles[fullFilePath] == currentTime && args.ChangeType != WatcherChangeTypes.Created)
                    return false;

                m_ChangedFiles[fullFilePath] = currentTime;
            }
            else
            {
                m_ChangedFiles.Add(fullFilePath, currentTime);
            }
        }

        // A file that no longer exists on a non-delete event still propagates, but it is not
        // recorded.
        return true;
    }

    #region Nested type: WatchEvents

    [Flags]
    public enum WatchEvents
    {
        Changed = 0x00000001,
        Created = 0x00000002,
        Deleted = 0x00000004,
        All = Changed | Created | Deleted
    }

    #endregion

    #region Private variables

    private FileSystemEventHandler mFolderChangedEvent;
    private FileSystemWatcher mWatcher;
    private WatchEvents mWatcherChangeType;
    private readonly Dictionary<string, DateTime> m_ChangedFiles = new Dictionary<string, DateTime>();

    private string m_FolderPath;

    #endregion
}
