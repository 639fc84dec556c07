using System;

/// <summary>
/// Prepares the process and the calling thread for work with storage and web services: the
/// console calls it once after logging is set up (Launcher.Main) and at the start of each
/// background worker before its first request. It puts the proxy of the settings in force.
/// The console's files call it under several names; they all do the same.
/// </summary>
public static class StartupInitializer
{
    public static void ApplyProxySettings()
    {
        AppSettingsStore.ApplyProxySettings();
    }

    public static void Initialize()
    {
        ApplyProxySettings();
    }

    public static void Init()
    {
        ApplyProxySettings();
    }

    public static void EnsureInitialized()
    {
        ApplyProxySettings();
    }

    public static void PrepareEnvironment()
    {
        ApplyProxySettings();
    }

    public static void LogBusinessPage()
    {
        ApplyProxySettings();
    }
}
