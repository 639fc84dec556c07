/*
 * Static entry point for two settings stores: the console settings held by a Serializer, and the
 * service settings held by ServiceSettings. Each is loaded from disk on first use and cached in a
 * static field. The Settings getter sets Serializer.FileName before loading, and StartWatching
 * reads that name, so settings must be read before watching starts. A FileChangeWatcher on the
 * console settings file drops the cached Serializer whenever the file changes, so the next access
 * reloads it. SaveSettings pauses that watcher around its own write.
 */
using System.IO;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Options;
using Obfuscated.Strings;

public static class SettingsManager
{
    /// <summary>
    /// Cached console settings. Null means the next Settings access loads them from disk;
    /// ClearSerializerCache sets it back to null.
    /// </summary>
    private static TorbeRo.Backup.Engine.Options.Serializer m_Settings;

    private static Serializer Settings
    {
        get
        {
            if ( m_Settings == null)
            {
                // FileName is static on Serializer, so this assignment also decides which file
                // Serializer.Save writes to.
                Serializer.FileName = Path.Combine(GetSettingsFolder(), GetSettingsFileName());
                m_Settings = Serializer.Load();
            }
            return m_Settings;
        }
    }

    public static string GetSettingsFileName()
    {
        return(StringTable.JP());
    }

    public static bool SettingsFileExists()
    {
        return File.Exists(Path.Combine(GetSettingsFolder(), GetSettingsFileName()));
    }

    public static GeneralOptions GetGeneralOptions()
    {
        return Settings.GeneralOptions;
    }

    public static ConsoleOptions GetConsoleOptions()
    {
        return Settings.ConsoleOptions;
    }

    public static string GetSettingsFolder()
    {
        return EngineSettings.DefaultSettingsFolder;
    }

    public static string GetSupportEmail()
    {
        return TorbeRo.Backup.Product.Resources.SupportEmail;
    }

    public static string GetServiceSettingsPath()
    {
        return Path.Combine(EngineSettings.CommonSettingsFolder, StringTable.Jp());
    }

    /// <summary>
    /// Cached service settings. Null until GetServiceSettings or ReloadServiceSettings loads them;
    /// ReloadServiceSettings replaces them even when already loaded.
    /// </summary>
    private static ServiceSettings m_ServiceSettings;

    public static ServiceSettings GetServiceSettings()
    {
        if (m_ServiceSettings == null)
        {
            m_ServiceSettings = ServiceSettings.Load(GetServiceSettingsPath());
        }
        return m_ServiceSettings;
    }

    /// <summary>
    /// ReLoads service settings.
    /// </summary>
    public static void ReloadServiceSettings()
    {
        m_ServiceSettings = ServiceSettings.Load(GetServiceSettingsPath());
    }

    public static void SaveServiceSettings()
    {
        ServiceSettings.Save(m_ServiceSettings, GetServiceSettingsPath());
    }

    private static FileChangeWatcher m_fileWatcher;

    /// <summary>
    /// Starts monitoring settings file for changes
    /// </summary>
    public static void StartWatching()
    {
        if (m_fileWatcher == null)
        {
            // The watcher is created once and afterwards only toggled through its Watching flag,
            // which keeps IsWatching true for the rest of the application's life.
            m_fileWatcher = new FileChangeWatcher(GetSettingsFolder(), PathHelper.GetFileName(Serializer.FileName), FileChangeWatcher.WatchEvents.Changed);

            m_fileWatcher.AddChangeHandler(new System.IO.FileSystemEventHandler(m_fileWatcher_Changed));

            return;
        }

        m_fileWatcher.Watching = true;
    }

    /// <summary>
    /// Stops monitoring settings file for changes
    /// </summary>
    public static void StopWatching()
    {
        if (m_fileWatcher != null)
            m_fileWatcher.Watching = false;
    }

    /// <summary>
    /// Checks if FileWatcher object was created
    /// </summary>
    /// <remarks>
    /// FileWatcher object is not created until StartWatching method is called
    /// and remains created for the whole live of application
    /// even if monitoring was stopped using StopWatching method
    /// </remarks>
    /// <returns>True if FileWatcher object was created, otherwise returns false</returns>
    public static bool IsWatching()
    {
        return (m_fileWatcher != null);
    }

    static void m_fileWatcher_Changed(object sender, System.IO.FileSystemEventArgs e)
    {
        ClearSerializerCache();
    }

    public static void ApplyProxySettings()
    {
        EngineSettings.Instance.Proxer.ApplySystemProxy();
    }

    public static void ClearSerializerCache()
    {
        m_Settings = null;
    }

    public static void SaveSettings()
    {
        StopWatching();

        // If the cache was cleared, reading Settings here reloads the file first, and that
        // reloaded content is what gets written.
        Serializer.Save(Settings);

        // IsWatching is true whenever a watcher exists, so watching resumes after the save even if
        // it was stopped before SaveSettings was called.
        if (IsWatching())
            StartWatching();
    }
}
