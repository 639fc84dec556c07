/*
 * Builds a list of FolderWatcher2 entries: one shared entry for the common application data
 * folder, then one per qualifying registry subkey under the local machine hive. Each entry's
 * change notification is forwarded to handlers added here, with the scanner as sender. GetFolders
 * scans on first use, and GetActivePaths returns the target paths of the entries whose IsActive is
 * true.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

using TorbeRo.Backup.Engine.Utils.Schedule;
using Obfuscated.Strings;

/// <summary>
/// Finds the data folders of installations listed in the registry
/// </summary>
public class InstallationScanner
{
    /// <summary>
    /// Found folders
    /// </summary>
    private List<FolderWatcher2> folders;

    /// <summary>
    /// Handlers called when a folder changes
    /// </summary>
    private EventHandler<FolderChangedEventArgs> folderChanged;

    private readonly HashSet<string> scannedPaths = new HashSet<string>();

    /// <summary>
    /// Initializes a new instance of the <see cref="InstallationScanner"/> class.
    /// </summary>
    public InstallationScanner()
    {
    }

    /// <summary>
    ///     Gets target paths of the active folders.
    /// </summary>
    public List<string> GetActivePaths()
    {
        var volumes = new List<string>();
        {
            // Calling GetFolders here runs Scan on first use, so this call can read the registry.
            foreach (var device in this.GetFolders())
            {
                if (device.IsActive())
                {
                    volumes.Add(device.GetTargetPath());
                }
            }

            return volumes;
        }
    }

    /// <summary>
    /// Gets the folders.
    /// </summary>
    public List<FolderWatcher2> GetFolders()
    {
        // The list is null only before the first Scan. Scan assigns it before anything can fail,
        // so a failed scan is not retried here and callers get whatever entries were added before
        // the failure.
        if (folders == null)
        {
            Scan();
        }

        return folders;
    }

    /// <summary>
    /// Adds a handler called when a folder changes
    /// </summary>
    public void AddFolderChangedHandler(EventHandler<FolderChangedEventArgs> value)
    {
        EventHandler<FolderChangedEventArgs> eventHandler = folderChanged;
        EventHandler<FolderChangedEventArgs> eventHandler1;
        do
        {
            eventHandler1 = eventHandler;
            EventHandler<FolderChangedEventArgs> eventHandler2 = (EventHandler<FolderChangedEventArgs>)Delegate.Combine(eventHandler1, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref folderChanged, eventHandler2, eventHandler1);
        } while (eventHandler != eventHandler1);
    }

    /// <summary>
    /// Removes a handler called when a folder changes
    /// </summary>
    public void RemoveFolderChangedHandler(EventHandler<FolderChangedEventArgs> value)
    {
        EventHandler<FolderChangedEventArgs> eventHandler = folderChanged;
        EventHandler<FolderChangedEventArgs> eventHandler1;
        do
        {
            eventHandler1 = eventHandler;
            EventHandler<FolderChangedEventArgs> eventHandler2 = (EventHandler<FolderChangedEventArgs>)Delegate.Remove(eventHandler1, value);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref folderChanged, eventHandler2, eventHandler1);
        } while (eventHandler != eventHandler1);
    }

    /// <summary>
    /// Find installation folders
    /// </summary>
    public void Scan()
    {
        // Each call replaces the list with a new one.
        folders = new List<FolderWatcher2>();

        try
        {
            var installationsKey = Registry.LocalMachine.OpenSubKey(
                StringTable.kB());
            if (installationsKey == null)
            {
                // With the key missing, the list stays empty, without even the shared entry.
                Log2.Error3(StringTable.kb());
                return;
            }
            
            var backupFolderName = ScheduleHelper.GetDataSubFolder();

            var t = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

            // Whenever the key exists, the shared entry is first in the list.
            folders.Add(new FolderWatcher2(StringTable.kC(), t, true));
                
            foreach (var k in installationsKey.GetSubKeyNames())
            {
                // Only subkey names longer than ten characters are read, and a subkey without the
                // value is skipped.
                if (k.Length > 10)
                {
                    var key = installationsKey.OpenSubKey(k);
                    var par = key.GetValue(StringTable.kc());
                    if (par != null)
                    {
                        // The suffix is appended by plain string concatenation, so no separator is
                        // inserted between the registry value and the data subfolder.
                        var i = par.ToString() + backupFolderName;
                        // The entry's name is the last segment of the registry value, while its
                        // base folder has the data subfolder appended.
                        folders.Add(new FolderWatcher2(PathHelper.GetFileName(par.ToString()), i, false));
                    }
                }
            }

            foreach (var d in folders)
            {
                // Handlers are attached only after all entries have been built.
                d.AddChangedHandler(this.OnFolderChanged);
            }

            installationsKey.Close();
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.kD(), ex);
        }
    }

    /// <summary>
    /// Forward folder change notification
    /// </summary>
    private void OnFolderChanged(object sender, FolderChangedEventArgs e)
    {
        if (folderChanged != null)
        {
            // The original event arguments pass through unchanged, so receivers find the changed
            // folder with GetOwner.
            folderChanged(this, e);
        }
    }
}
