using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads the program's arguments from the process command line and puts the lines of a
/// parameters file (CommandBase.CreateParametersFileOption) in place of that option and its path.
/// Empty lines of the file are skipped.
/// </summary>
internal static class ArgumentReader
{
    private static string[] lastRead = new string[0];

    public static string[] LastRead()
    {
        return lastRead;
    }

    public static string[] Read()
    {
        string[] commandLine = Environment.GetCommandLineArgs();
        var args = new List<string>();
        CommandOption parametersFile = CommandBase.CreateParametersFileOption();

        for (int i = 1; i < commandLine.Length; i++)
        {
            if (parametersFile.IsParameter(commandLine[i]) && i + 1 < commandLine.Length)
            {
                foreach (string line in File.ReadAllLines(commandLine[++i]))
                {
                    if (line.Trim().Length > 0)
                    {
                        args.Add(line.Trim());
                    }
                }
                continue;
            }
            args.Add(commandLine[i]);
        }

        lastRead = args.ToArray();
        return lastRead;
    }
}
