using System;

/// <summary>
/// Warnings and errors of a run: printed, written to the log, and the errors counted so that a
/// command can refuse to go on after one.
/// </summary>
public static class ConsoleLog
{
    public static int ErrorCount;

    public static void Warning(string format, string[] args)
    {
        string text = String.Format(format, (object[])args);
        Console.WriteLine(text);
        Diagnostics2.Warn(text);
    }

    public static void Error(string format, string[] args)
    {
        ErrorCount++;
        string text = String.Format(format, (object[])args);
        Console.WriteLine(text);
        Diagnostics2.Error(text, null);
    }
}
