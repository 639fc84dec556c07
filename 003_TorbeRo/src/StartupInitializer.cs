using System;

/// <summary>
/// Prepares the process and the calling thread for work with storage and web services: the
/// console calls it once after logging is set up (Launcher.Main) and at the start of each
/// background worker before its first request. It puts the proxy of the settings in force.
/// The console's files call it under several names; they all do the same.
/// </summary>
public static class StartupInitializer
{
    public static void A()
    {
        AppSettingsStore.ApplyProxySettings();
    }

    public static void Initialize()
    {
        A();
    }

    public static void Init()
    {
        A();
    }

    public static void EnsureInitialized()
    {
        A();
    }

    public static void PrepareEnvironment()
    {
        A();
    }

    public static void LogBusinessPage()
    {
        A();
    }
}
