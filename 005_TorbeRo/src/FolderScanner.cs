using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine;

/// <summary>A settings folder the scanner found plans in.</summary>
internal class ScannedFolder
{
    public ScannedFolder(string folderPath, bool isPlanFile)
    {
        FolderPath = folderPath;
        IsPlanFile = isPlanFile;
    }

    public string FolderPath { get; private set; }

    /// <summary>The folder holds plan files.</summary>
    public bool IsPlanFile { get; private set; }
}

internal class RescanEventArgs : EventArgs
{
    public RescanEventArgs(ScannedFolder scannedFolder)
    {
        Object = scannedFolder;
    }

    public ScannedFolder Object { get; private set; }
}

/// <summary>
/// Finds the settings folders the service schedules: the machine-wide one, and each user's own
/// (the product's folder under the user's local application data) that holds plan files. Users'
/// folders are looked at again every minute; one that has got plans since is reported through
/// Rescan, so its plans get scheduled.
/// </summary>
internal class FolderScanner
{
    private readonly List<string> _folders = new List<string>();
    private EventHandler<RescanEventArgs> _rescan;
    private Timer _timer;

    public void AddRescanHandler(EventHandler<RescanEventArgs> handler)
    {
        _rescan += handler;
    }

    public void Start()
    {
        lock (_folders)
        {
            _folders.Add(EngineSettings.DefaultSettingsFolder);
            _folders.AddRange(FindUserFolders());
        }
        _timer = new Timer(OnTimer, null, 60000, 60000);
    }

    public string[] GetSettingsFolders()
    {
        lock (_folders)
        {
            return _folders.ToArray();
        }
    }

    private void OnTimer(object state)
    {
        try
        {
            foreach (var folder in FindUserFolders())
            {
                lock (_folders)
                {
                    if (_folders.Exists(f => string.Compare(f, folder, StringComparison.OrdinalIgnoreCase) == 0))
                        continue;
                    _folders.Add(folder);
                }
                if (_rescan != null)
                    _rescan(this, new RescanEventArgs(new ScannedFolder(folder, true)));
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to scan settings folders", ex);
        }
    }

    /// <summary>
    /// Every user's product folder that holds plans: the current user's local application data
    /// path, taken relative to the user's profile, under each profile beside it.
    /// </summary>
    private static List<string> FindUserFolders()
    {
        var folders = new List<string>();
        string profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        string localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        string profilesRoot = Path.GetDirectoryName(profile.TrimEnd(Path.DirectorySeparatorChar));
        if (string.IsNullOrEmpty(profilesRoot) || !localData.StartsWith(profile, StringComparison.OrdinalIgnoreCase) || !Directory.Exists(profilesRoot))
            return folders;

        string relative = localData.Substring(profile.Length).TrimStart(Path.DirectorySeparatorChar);
        foreach (var userProfile in Directory.GetDirectories(profilesRoot))
        {
            string folder = Path.Combine(Path.Combine(userProfile, relative), EngineSettings.TordaFenFolder);
            try
            {
                if (Directory.Exists(folder) && Directory.GetFiles(folder, "*." + EngineSettings.ProjectFileExtension).Length > 0)
                    folders.Add(folder);
            }
            catch (Exception)
            {
                // A profile the service may not read is passed over.
            }
        }
        return folders;
    }
}
