using System;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine;

// The console's side of moving the settings folder (RepositoryOptions "change folder"): wait
// until the engine's settings file is free, then write the new folder, quoted, as the single
// option of the configuration file beside the program.

/// <summary>Names of the engine's files the console writes.</summary>
public static class EngineConstants
{
    /// <summary>The configuration file beside the program that names the settings folder.</summary>
    public static string ConfigFileName
    {
        get { return "ConfigFileName"; }
    }
}

/// <summary>The engine as the console waits for it.</summary>
public static class EngineController
{
    /// <summary>
    /// Waits (at most 10 seconds) until the engine's settings file can be opened exclusively,
    /// i.e. no other process or thread is writing it.
    /// </summary>
    public static void WaitForFileRelease()
    {
        string file = EngineSettings.FileName;
        for (int attempt = 0; attempt < 100; attempt++)
        {
            if (!File.Exists(file))
                return;
            try
            {
                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    return;
            }
            catch (IOException)
            {
                Thread.Sleep(100);
            }
        }
    }
}

/// <summary>Writes one option as the content of a configuration file.</summary>
public class SettingsFileWriter
{
    private string filePath;
    private string option;

    public void SetFilePath(string path)
    {
        filePath = path;
    }

    public void SetOption(string value)
    {
        option = value;
    }

    public void SaveSettings()
    {
        if (string.IsNullOrEmpty(filePath))
            throw new InvalidOperationException("SetFilePath");
        File.WriteAllText(filePath, option ?? string.Empty);
    }
}
