using System;
using TorbeRo.Backup.Engine;

/// <summary>
/// Checks the arguments that ArgumentReader read. A quoted path that ends with a backslash
/// ("C:\Folder\") swallows the closing quote on Windows and leaves a quote inside the argument;
/// such an argument is refused.
/// </summary>
internal static class ArgumentParser
{
    /// <param name="executionType">The command word (first argument), empty when there is none;
    /// filled on failure too.</param>
    /// <param name="usePreviousVersion">True when the settings were written by another engine
    /// version.</param>
    public static bool Validate(out string executionType, out bool usePreviousVersion)
    {
        string[] args = ArgumentReader.LastRead();
        executionType = args.Length > 0 ? args[0] : String.Empty;
        usePreviousVersion = !String.Equals(EngineSettings.Instance.EngineVersion, EngineSettings.GetEngineVersion());

        foreach (string arg in args)
        {
            if (arg.IndexOf('"') >= 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>The arguments the check refuses.</summary>
    public static bool IsInvalid(string arg)
    {
        return arg.IndexOf('"') >= 0;
    }
}
