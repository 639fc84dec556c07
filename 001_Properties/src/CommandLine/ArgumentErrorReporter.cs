using System;
using M = Localization.Messages;

/// <summary>
/// Tells which arguments ArgumentParser refused, for the command given, and shows the command line.
/// </summary>
internal static class ArgumentErrorReporter
{
    public static void Report(string executionType, string[] args)
    {
        foreach (string arg in args)
        {
            if (ArgumentParser.IsInvalid(arg))
            {
                ConsoleLog.Error(M.InvalidArgument(), new string[] { executionType, arg });
            }
        }
        ConsoleLog.Warning(M.CommandLineWas(), new string[] { Environment.CommandLine });
    }
}
