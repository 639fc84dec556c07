using System;

/// <summary>
/// First step of the program: every exception that escapes a thread is written to the log before
/// the process ends.
/// </summary>
internal static class Bootstrapper
{
    public static void Initialize()
    {
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
    }

    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        Diagnostics2.Error(Localization.Messages.UnhandledError(), e.ExceptionObject as Exception);
    }
}
