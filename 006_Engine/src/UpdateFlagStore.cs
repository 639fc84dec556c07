using System;
using System.IO;

using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Utils.AutoUpdate;
using Obfuscated.Strings;

/// <summary>
///     Utilities for auto update
/// </summary>
public class UpdateFlagStore
{
    /// <summary>
    /// File watcher
    /// </summary>
    private static FileChangeWatcher watcher;

    /// <summary>
    /// Occurs when [on update available].
    /// </summary>
    private static EventHandler updateAvailable;

    /// <summary>
    ///     Gets the filename.
    /// </summary>
    /// <returns>Full path to file.</returns>
    public static string GetFlagPath()
    {
        // Both this path and the watcher in StartWatching build the name from the same string
        // table entry, so they must stay in step.
        return Path.Combine(EngineSettings.CommonSettingsFolder, StringTable.kA());
    }

    /// <summary>
    ///   Writes the update request file
    /// </summary>
    /// <param name="flag">update flag</param>
    public static void Save(UpdateFlag flag)
    {
        if (ProductFeatures.IsBasicOnly())
        {
            // Only basic-only products write the flag; in other editions Save does nothing, but
            // Load still reads the file.
            ContentDeserializer<UpdateFlag>.Save(GetFlagPath(), flag, (Type[])null, true);
        }
    }

    /// <summary>
    /// Reads the update request file
    /// </summary>
    public static UpdateFlag Load()
    {
        return ContentDeserializer<UpdateFlag>.Load(GetFlagPath(), null);
    }

    /// <summary>
    /// Removes update request file
    /// </summary>
    public static void Delete()
    {
        // The existence check keeps Delete from failing when the file is absent.
        if (ProductFeatures.IsBasicOnly() && FileHelper.Exists(GetFlagPath()))
        {
            File.Delete(GetFlagPath());
        }
    }

    /// <summary>
    ///   Create watch for update request file
    /// </summary>
    public static void StartWatching()
    {
        if (ProductFeatures.IsBasicOnly())
        {
            // The watcher is created once and later calls only re-enable it, so the change handler
            // is never attached twice.
            if (watcher == null)
            {
                watcher = new FileChangeWatcher(
                    EngineSettings.CommonSettingsFolder,
                    StringTable.kA(),
                    FileChangeWatcher.WatchEvents.Changed);
                watcher.AddChangeHandler(OnFlagChanged);
            }
            else
            {
                watcher.Watching = true;
            }
        }
    }

    /// <summary>
    /// Stop watching
    /// </summary>
    public static void StopWatching()
    {
        if (watcher != null)
        {
            watcher.Watching = false;
        }
    }

    /// <summary>
    ///   Adds a handler called when availability of update is detected
    /// </summary>
    public static void AddChangedHandler(EventHandler value)
    {
        // Lock-free add: retries until no other thread replaced the handler list between the read
        // and the exchange.
        EventHandler eventHandler = updateAvailable;
        EventHandler eventHandler1;
        do
        {
            eventHandler1 = eventHandler;
            EventHandler eventHandler2 = (EventHandler)Delegate.Combine(eventHandler1, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref updateAvailable, eventHandler2, eventHandler1);
        } while (eventHandler != eventHandler1);
    }

    /// <summary>
    ///   Removes a handler called when availability of update is detected
    /// </summary>
    public static void RemoveChangedHandler(EventHandler value)
    {
        EventHandler eventHandler = updateAvailable;
        EventHandler eventHandler1;
        do
        {
            eventHandler1 = eventHandler;
            EventHandler eventHandler2 = (EventHandler)Delegate.Remove(eventHandler1, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref updateAvailable, eventHandler2, eventHandler1);
        } while (eventHandler != eventHandler1);
    }

    /// <summary>
    /// Handle update flag modification event
    /// </summary>
    private static void OnFlagChanged(
        object sender, 
        FileSystemEventArgs e)
    {
        // Watching stops before handlers run, so repeated change notifications for one write raise
        // the event only once until StartWatching is called again.
        StopWatching();
        if (updateAvailable != null)
        {
            updateAvailable(null, EventArgs.Empty);
        }
    }
}
