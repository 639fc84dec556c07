/*
 * Restores plan and settings files from a zip archive into the default settings folder. It turns
 * plan watching off, saves the current plans as a timestamped archive, and extracts only entries
 * that have one of two accepted file names and resolve inside the folder. It then reloads plans
 * and refreshes the engine settings, and turns watching back on in finally whether or not the
 * restore failed.
 */
using System;
using System.IO;
using TorbeRo.Backup.Engine;
using ICSharpCode.SharpZipLib.Zip;
using Obfuscated.Strings;

/// <summary>
/// Helper for restore global settings from raw zip-archive
/// </summary>
public static class SettingsImporter
{
    /// <summary>
    /// Restores settings from local file
    /// </summary>
    /// <param name="path">Path to file.</param>
    /// <param name="notifyUiLoad">Whether the global settings are reloaded, keeping the current accounts</param>
    /// <exception cref="Exception">
    /// Condition.
    /// </exception>
    public static void RestoreFromArchive(string path, bool notifyUiLoad = false)
    {
        Log2.InfoFormat4(StringTable.kj(), path);

        PlanRepository.SetWatchingEnabled(false);

        try
        {
            // The current settings are saved before any file is written; if saving fails, nothing
            // is extracted and the exception is rethrown.
            SettingsExporter.CreateDefault();

            using (var srcStream = FileHelper.OpenRead(path))
            using (var zr = new ZipInputStream(srcStream))
            {
                ZipEntry entry;
                // read all files
                while ((entry = zr.GetNextEntry()) != null)
                {
                    var name = entry.Name;
                    if (name == string.Empty)
                    {
                        continue;
                    }
                    
                    var file = PathHelper.GetFileName(name);
                    // Only the file name part is compared, ignoring case, with two names from the
                    // string table; any other entry is logged and skipped.
                    if (string.Compare(file, StringTable.kK(), StringComparison.OrdinalIgnoreCase) != 0 &&
                        string.Compare(file, StringTable.kk(), StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        Log2.ErrorFormat5(StringTable.kL(), name);
                        continue;
                    }

                    // The full entry name, folders included, forms the target path, so an entry
                    // with a matching file name can still point elsewhere; the check below skips
                    // entries that resolve outside the folder.
                    var output = Path.Combine(EngineSettings.DefaultSettingsFolder, entry.Name);
                    if (!IsInsideFolder(EngineSettings.DefaultSettingsFolder, output))
                    {
                        Log2.ErrorFormat5(StringTable.kL(), name);
                        continue;
                    }

                    using (var dstStream = FileHelper.CreateForWriting(output))
                    {
                        int iDataSize;
                        var data = new byte[2048];
                        while (true)
                        {
                            // Copies in 2048-byte chunks until Read returns zero at the end of the
                            // entry.
                            iDataSize = zr.Read(data, 0, data.Length);
                            if (iDataSize <= 0)
                            {
                                break;
                            }

                            dstStream.Write(data, 0, iDataSize);
                        }
                    }
                }
            }

            PlanRepository.ReloadPlans();

            if (notifyUiLoad)
            {
                Log2.WarnFormat2(StringTable.kl(), new object[0]);

                // The accounts held in memory replace those loaded from disk, and the result is
                // saved back.
                var save = EngineSettings.Instance.Accounts;
                EngineSettings.Load();
                EngineSettings.Instance.Accounts = save;
                EngineSettings.Instance.SetDefaultLoggingPath();
                EngineSettings.Save();
            }

            // force reload settings
            EngineSettings.RefreshEngineSettings();
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.kM(), ex);
            throw;
        }
        finally
        {
            PlanRepository.SetWatchingEnabled(true);
        }

        Log2.Info3(StringTable.kH());
    }

    /// <summary>
    /// Checks that the path resolves to a location within the folder
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        // An empty folder is taken as the current directory.
        var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        // The trailing separator stops a sibling folder such as Settings2 from matching a root
        // named Settings.
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
        {
            root += Path.DirectorySeparatorChar;
        }

        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Same as RestoreFromArchive, with the flag given explicitly.
    /// </summary>
    public static void ReadFile(string path, bool notifyUiLoad) => RestoreFromArchive(path, notifyUiLoad);
}
